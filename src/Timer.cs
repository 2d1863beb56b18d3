/*
 * Holds a time as six integers (year, month, day, hour, minute, second), read from and written as
 * two-digit-padded strings joined by a separator, "|" by default. It can fill itself from a server
 * date endpoint, move forward by an amount, compare itself with another Timer, and describe the
 * difference between two Timers. Differences and additions go through System.DateTime, so the six
 * values must form a valid DateTime. compare works on the digit strings alone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class Timer {

	public enum Precision { Year, Month, Day, Hour, Minute, Second }

	/// <summary>
	/// The list is empty until a string is parsed, so reading a Timer built with the parameterless
	/// constructor before then throws.
	/// </summary>
	List<int> values = new List<int>(6);
	public List<int> Values { get { return values; } }
	/// <summary>
	/// Each field is padded to at least two digits: month 3 gives "03", and a four-digit year stays
	/// four digits.
	/// </summary>
	List<string> VStrings { get { return new List<string>(new string[] { values[0].ToString("00"), values[1].ToString("00"), values[2].ToString("00"), values[3].ToString("00"), values[4].ToString("00"), values[5].ToString("00") }); } }
	/// <summary>
	/// refreshing stays true while getCurrentTime waits on the server. error records whether the
	/// last fetch failed.
	/// </summary>
	public bool refreshing;
	public bool error;

	public Timer() { }

	public Timer(string timeString) {
		setTimerFromString(timeString);
	}

	public Timer(Timer timer) {
		setTimerFromString(timer.getTimerString());
	}

	public Timer(string timeString, Precision precision, int timeToAdd) {
		setTimerFromString(timeString);
		addTime(precision, timeToAdd);
	}

	public Timer(Timer timer, Precision precision, int timeToAdd) {
		setTimerFromString(timer.getTimerString());
		addTime(precision, timeToAdd);
	}

	public Timer(string timeString, int secondsToAdd) {
		setTimerFromString(timeString);
		addTime(Precision.Second, secondsToAdd);
	}

	public Timer(Timer timer, int secondsToAdd) {
		setTimerFromString(timer.getTimerString());
		addTime(Precision.Second, secondsToAdd);
	}

	public IEnumerator getCurrentTime() {
		refreshing = true; yield return null;
		using WWW www = new WWW(ServerData.mainUrl + "Date.php"); yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			// The response body is parsed in the same pipe-separated format.
			setTimerFromString(www.text);
			error = false; yield return null;
		} else {
			error = true; yield return null;
		}
		refreshing = false; yield return null;
	}

	/// <summary>
	/// A non-numeric part throws FormatException. Parts beyond the sixth are kept but never read.
	/// </summary>
	private void setValuesFromVStrings(List<string> vStrings) {
		values = new List<int>();
		foreach (string vStr in vStrings) {
			values.Add(System.Convert.ToInt32(vStr));
		}
		while (values.Count < 6) values.Add(0);
	}

	public void setTimerFromString(string timeString) {
		List<string> vStrings = timeString.Split(new char[1] { '|' }).ToList();
		while (vStrings.Count < 6) vStrings.Add("00");
		setValuesFromVStrings(vStrings);
	}

	public string getTimerString() {
		return getTimerString(Precision.Second);
	}

	public string getTimerString(Precision precision) {
		return getTimerString(precision, "|");
	}

	/// <summary>
	/// Returns the fields from year down to the given precision, so Day precision joins three
	/// fields.
	/// </summary>
	public string getTimerString(Precision precision, string separator) {
		string builder = string.Empty;
		List<string> vStrings = VStrings;
		switch (precision) {
			case Precision.Year: builder = vStrings[0];  break;
			case Precision.Month: builder = vStrings[0] + separator + vStrings[1]; break;
			case Precision.Day: builder = vStrings[0] + separator + vStrings[1] + separator + vStrings[2]; break;
			case Precision.Hour: builder = vStrings[0] + separator + vStrings[1] + separator + vStrings[2] + separator + vStrings[3]; break;
			case Precision.Minute: builder = vStrings[0] + separator + vStrings[1] + separator + vStrings[2] + separator + vStrings[3] + separator + vStrings[4]; break;
			case Precision.Second: builder = vStrings[0] + separator + vStrings[1] + separator + vStrings[2] + separator + vStrings[3] + separator + vStrings[4] + separator + vStrings[5]; break;
		}
		return builder;
	}

	/// <summary>
	/// The result is positive when this Timer is later than the argument.
	/// </summary>
	public double timeDifferenceInSeconds(Timer timer) {
		List<int> t1 = values; List<int> t2 = timer.values;
		System.DateTime time1 = new System.DateTime(t1[0], t1[1], t1[2], t1[3], t1[4], t1[5]);
		System.DateTime time2 = new System.DateTime(t2[0], t2[1], t2[2], t2[3], t2[4], t2[5]);
		return (time1.Subtract(time2)).TotalSeconds;
	}

	/// <summary>
	/// Reports only the largest non-zero unit, truncated: 1 day 5 hours gives "1 Days". A
	/// difference of -90 seconds falls through to "-30 Sec".
	/// </summary>
	public string roundedTimeDiffernceString(Timer timer) {
		List<int> t1 = values; List<int> t2 = timer.values;
		System.DateTime time1 = new System.DateTime(t1[0], t1[1], t1[2], t1[3], t1[4], t1[5]);
		System.DateTime time2 = new System.DateTime(t2[0], t2[1], t2[2], t2[3], t2[4], t2[5]);
		System.TimeSpan difference = time1.Subtract(time2);
		if (difference.Days > 0) { return difference.Days.ToString() + " Days";
		} else if (difference.Hours > 0) { return difference.Hours.ToString() + " Hours";
		} else if (difference.Minutes > 0) { return difference.Minutes.ToString() + " Min";
		} else return difference.Seconds.ToString() + " Sec";
	}

	/// <summary>
	/// Reports the two largest units: 2 days 3 hours 40 minutes gives "2 Days 3 Hours". A zero or
	/// negative difference gives "0 Seconds".
	/// </summary>
	public string roundedTimeDifferenceDoubleString(Timer timer) {
		List<int> t1 = values; List<int> t2 = timer.values;
		System.DateTime time1 = new System.DateTime(t1[0], t1[1], t1[2], t1[3], t1[4], t1[5]);
		System.DateTime time2 = new System.DateTime(t2[0], t2[1], t2[2], t2[3], t2[4], t2[5]);
		System.TimeSpan difference = time1.Subtract(time2);
		if (difference.Days > 0) { return difference.Days.ToString() + " Days " + difference.Hours.ToString() + " Hours";
		} else if (difference.Hours > 0) { return difference.Hours.ToString() + " Hours " + difference.Minutes.ToString() + " Minutes";
		} else if (difference.Minutes > 0) { return difference.Minutes.ToString() + " Minutes " + difference.Seconds.ToString() + " Seconds";
		} else if (difference.Seconds > 0) { return difference.Seconds.ToString() + " Seconds";
		} else return "0 Seconds";
	}

	/// <summary>
	/// Uses the same choice of units as the long form, with one-letter suffixes.
	/// </summary>
	public string roundedTimeDifferenceDoubleShortString(Timer timer) {
		List<int> t1 = values; List<int> t2 = timer.values;
		System.DateTime time1 = new System.DateTime(t1[0], t1[1], t1[2], t1[3], t1[4], t1[5]);
		System.DateTime time2 = new System.DateTime(t2[0], t2[1], t2[2], t2[3], t2[4], t2[5]);
		System.TimeSpan difference = time1.Subtract(time2);
		if (difference.Days > 0) { return difference.Days.ToString() + "d " + difference.Hours.ToString() + "h";
		} else if (difference.Hours > 0) { return difference.Hours.ToString() + "h " + difference.Minutes.ToString() + "m";
		} else if (difference.Minutes > 0) { return difference.Minutes.ToString() + "m " + difference.Seconds.ToString() + "s";
		} else if (difference.Seconds > 0) { return difference.Seconds.ToString() + "s";
		} else return "0s";
	}

	public int compare(Timer timer, Precision precision) {
		// Joining without a separator turns each Timer into a digit string. String order matches
		// time order while both years have the same number of digits, and a positive result means
		// this Timer is later.
		return getTimerString(precision, string.Empty).CompareTo(timer.getTimerString(precision, string.Empty));
	}

	public int compare(Timer timer) {
		return getTimerString(Precision.Second, string.Empty).CompareTo(timer.getTimerString(Precision.Second, string.Empty));
	}

	public int compare(string timeString, Precision precision) {
		return this.compare(new Timer(timeString), precision);
	}

	public int compare(string timeString) {
		return this.compare(new Timer(timeString), Precision.Second);
	}

	/// <summary>
	/// Year and Month precisions match no case and leave the time unchanged. DateTime carries
	/// overflow, so adding 90 minutes at 23:00 gives 00:30 of the next day.
	/// </summary>
	public void addTime(Precision precision, int quantity) {
		List<int> t1 = values;
		System.DateTime time1 = new System.DateTime(t1[0], t1[1], t1[2], t1[3], t1[4], t1[5]);
		switch (precision) {
			case Precision.Day: time1 = time1.Add(new System.TimeSpan(quantity, 0, 0, 0)); break;
			case Precision.Hour: time1 = time1.Add(new System.TimeSpan(0, quantity, 0, 0)); break;
			case Precision.Minute: time1 = time1.Add(new System.TimeSpan(0, 0, quantity, 0)); break;
			case Precision.Second: time1 = time1.Add(new System.TimeSpan(0, 0, 0, quantity)); break;
		}
		// Replaces the list rather than editing it, so a list obtained earlier from Values no
		// longer tracks this Timer.
		values = new List<int>(new int[6] { time1.Year, time1.Month, time1.Day, time1.Hour, time1.Minute, time1.Second });
	}

}
