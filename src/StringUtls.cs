using UnityEngine;
using System.Globalization;
using System.Text.RegularExpressions;

public class StringUtls {

	public static string getStat(ref string sourceString, string statName) {
		string str = string.Empty;
		string searchedString = "\"" + statName + "\" data-chembot-base=\"";
		str = sourceString.Substring(sourceString.IndexOf(searchedString) + searchedString.Length, 2);
		string str2 = string.Empty;
		char[] array = str.ToCharArray();
		for (int i = 0; i < array.Length; i++) {
			char c = array[i];
			if (char.IsDigit(c)) {
				str2 += c;
			}
		}
		return str2;
	}

	public static string searchValueAfterString(ref string sourceString, string substring) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 8);
		string str2 = string.Empty;
		foreach (char c in str.ToCharArray()) {
			if (char.IsDigit(c)) {
				str2 += c;
			}
		}
		return str2;
	}

	public static string searchValueAfterString(ref string sourceString, string substring, int startingIndex) {
		string str = sourceString.Substring(sourceString.IndexOf(substring, startingIndex) + substring.Length, 6);
		string str2 = string.Empty;
		foreach (char c in str.ToCharArray()) {
			if (char.IsDigit(c)) {
				str2 += c;
			}
		}
		return str2;
	}

	public static string searchWordAfterString(ref string sourceString, string substring) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 50);
		int num = 0;
		for (char[] array = str.ToCharArray(); char.IsLetter(array[num]); num++) {
		}
		return str.Substring(0, num);
	}

	public static string searchUntilClosingChar(ref string sourceString, string substring) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 150);
		int num = 0;
		for (char[] array = str.ToCharArray(); array[num] != "<".ToCharArray()[0]; num++) {
		}
		return str.Substring(0, num);
	}

	public static string searchUntilClosingChar(ref string sourceString, string substring, char closingChar) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 1000);
		int num = 0;
		for (char[] array = str.ToCharArray(); num < array.Length && array[num] != closingChar; num++) {
		}
		return str.Substring(0, num);
	}

	public static string searchValueUntilClosingChar(ref string sourceString, string substring) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 20);
		int num = 0;
		char[] array;
		for (array = str.ToCharArray(); array[num] != "<".ToCharArray()[0]; num++) {
		}
		str = str.Substring(0, num);
		array = str.ToCharArray();
		str = string.Empty;
		foreach (char c in array) {
			if (char.IsDigit(c) && str.Length < 2) {
				str += c;
			}
		}
		return str;
	}

	public static string searchWordBeforeString(ref string sourceString, string substring, string beforeOf) {
		int num = sourceString.IndexOf(substring) + substring.Length;
		int num2 = sourceString.IndexOf(beforeOf, num);
		string result = sourceString.Substring(num, num2 - num);
		return result;
	}

	public static string onlyDigits(string substring) {
		string text = string.Empty;
		char[] array = substring.ToCharArray();
		for (int i = 0; i < array.Length; i++) {
			char c = array[i];
			if (char.IsDigit(c)) {
				text += c;
			}
		}
		return text;
	}

	public static string toCorrectedThousands(int intToConvert) {
		return intToConvert.ToString("#,##0", new CultureInfo("it-IT"));
	}

	public static string toCorrectedThousands(string stringToConvert) {
		return System.Convert.ToInt32(stringToConvert).ToString("#,##0", new CultureInfo("it-IT"));
	}

	public static string toUpperUnidecode(string stringToConvert) {
		string text = stringToConvert.ToUpper();
		text = Regex.Replace(text, "[ÉÈËÊ]", "E");
		text = Regex.Replace(text, "[ÀÁÂÃÄÅ]", "A");
		text = Regex.Replace(text, "[ÙÚÛÜ]", "U");
		text = Regex.Replace(text, "[ÒÓÔÕÖØ]", "O");
		text = Regex.Replace(text, "[ÌÍÎÏ]", "I");
		text = Regex.Replace(text, "[Š]", "S");
		text = Regex.Replace(text, "[Ñ]", "N");
		text = Regex.Replace(text, "[Ç]", "C");
		text = Regex.Replace(text, "[Ÿ]", "Y");
		text = Regex.Replace(text, "[Ž]", "Z");
		text = Regex.Replace(text, "[Ð]", "D");
		text = Regex.Replace(text, "[Œ]", "OE");
		return text;
	}

	public static string c(string stringToConvert) {
		string result = stringToConvert.Replace("<", "&lt;").Replace(">", "&gt;");
		return result;
	}

}
