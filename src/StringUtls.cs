/*
 * Pulls short values out of raw page text: each search finds a marker string, takes a fixed-width
 * window after it, and then keeps only digits, keeps leading letters, or stops at a closing
 * character. It also formats numbers with period thousands separators and maps accented capitals
 * to plain ones. The searches read the source passed by ref but never assign to it. If the marker
 * is absent, IndexOf returns -1, so reading starts at marker length minus one. A window that runs
 * past the end of the source throws ArgumentOutOfRangeException.
 */
using UnityEngine;
using System.Globalization;
using System.Text.RegularExpressions;

public class StringUtls {

	/// <summary>
	/// Finds the attribute marker built from statName and keeps the digits among the next two
	/// characters, so "87" yields "87" and "7\"" yields "7".
	/// </summary>
	public static string getStat(ref string sourceString, string statName) {
		string str = string.Empty;
		string searchedString = "\"" + statName + "\" data-chembot-base=\"";
		str = sourceString.Substring(sourceString.IndexOf(searchedString) + searchedString.Length, 2);
		string digits = string.Empty;
		char[] array = str.ToCharArray();
		for (int i = 0; i < array.Length; i++) {
			char c = array[i];
			if (char.IsDigit(c)) {
				digits += c;
			}
		}
		return digits;
	}

	public static string searchValueAfterString(ref string sourceString, string substring) {
		// Uses an eight-character window and joins the digits found anywhere in it, so "12,345 c"
		// gives "12345".
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 8);
		string digits = string.Empty;
		foreach (char c in str.ToCharArray()) {
			if (char.IsDigit(c)) {
				digits += c;
			}
		}
		return digits;
	}

	public static string searchValueAfterString(ref string sourceString, string substring, int startingIndex) {
		// Starts the search at startingIndex and uses a six-character window, which lets callers
		// skip earlier occurrences of a repeated marker.
		string str = sourceString.Substring(sourceString.IndexOf(substring, startingIndex) + substring.Length, 6);
		string digits = string.Empty;
		foreach (char c in str.ToCharArray()) {
			if (char.IsDigit(c)) {
				digits += c;
			}
		}
		return digits;
	}

	public static string searchWordAfterString(ref string sourceString, string substring) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 50);
		int length = 0;
		// Counts leading letters. If all 50 characters are letters, the index reaches 50 and
		// throws.
		for (char[] array = str.ToCharArray(); char.IsLetter(array[length]); length++) {
		}
		return str.Substring(0, length);
	}

	public static string searchUntilClosingChar(ref string sourceString, string substring) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 150);
		int length = 0;
		for (char[] array = str.ToCharArray(); array[length] != "<".ToCharArray()[0]; length++) {
		}
		return str.Substring(0, length);
	}

	public static string searchUntilClosingChar(ref string sourceString, string substring, char closingChar) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 1000);
		int length = 0;
		// The length check ends the loop at the end of the 1000-character window, so the whole
		// window is returned when closingChar does not occur.
		for (char[] array = str.ToCharArray(); length < array.Length && array[length] != closingChar; length++) {
		}
		return str.Substring(0, length);
	}

	public static string searchValueUntilClosingChar(ref string sourceString, string substring) {
		string str = sourceString.Substring(sourceString.IndexOf(substring) + substring.Length, 20);
		int length = 0;
		char[] array;
		for (array = str.ToCharArray(); array[length] != "<".ToCharArray()[0]; length++) {
		}
		str = str.Substring(0, length);
		array = str.ToCharArray();
		str = string.Empty;
		foreach (char c in array) {
			// Keeps only the first two digits before the '<', so "1234<" gives "12".
			if (char.IsDigit(c) && str.Length < 2) {
				str += c;
			}
		}
		return str;
	}

	public static string searchWordBeforeString(ref string sourceString, string substring, string beforeOf) {
		int start = sourceString.IndexOf(substring) + substring.Length;
		// If beforeOf is absent, end is -1 and Substring throws.
		int end = sourceString.IndexOf(beforeOf, start);
		return sourceString.Substring(start, end - start);
	}

	public static string onlyDigits(string text) {
		string digits = string.Empty;
		char[] array = text.ToCharArray();
		for (int i = 0; i < array.Length; i++) {
			char c = array[i];
			if (char.IsDigit(c)) {
				digits += c;
			}
		}
		return digits;
	}

	public static string toCorrectedThousands(int intToConvert) {
		// Italian culture groups digits with periods: 1234567 becomes "1.234.567".
		return intToConvert.ToString("#,##0", new CultureInfo("it-IT"));
	}

	public static string toCorrectedThousands(string stringToConvert) {
		// Non-numeric text throws FormatException, and null converts to 0, giving "0".
		return System.Convert.ToInt32(stringToConvert).ToString("#,##0", new CultureInfo("it-IT"));
	}

	public static string toUpperUnidecode(string stringToConvert) {
		// Uppercasing first means only capital accented forms need mapping. Œ expands to two
		// letters, so the result can be longer than the input.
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

	public static string escapeAngleBrackets(string stringToConvert) {
		return stringToConvert.Replace("<", "&lt;").Replace(">", "&gt;");
	}

}
