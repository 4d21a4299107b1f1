/*
 * Small helpers: a colour from "rrggbb", and the word form that goes with a count.
 */
using System.Globalization;
using UnityEngine;

public static class MyUtils
{
	public static Color HexToColor(this string hex)
	{
		int value = int.Parse(hex, NumberStyles.HexNumber);
		return new Color(((value >> 16) & 255) / 255f, ((value >> 8) & 255) / 255f, (value & 255) / 255f);
	}

	/// <summary>
	/// Picks the form for a count: one for 1, 21, 31 …; two for 2–4, 22–24 …; five for the rest,
	/// 11–14 included.
	/// </summary>
	public static string GetNumericEnding(int number, string one, string two, string five)
	{
		int n = number % 100;
		if (n >= 11 && n <= 19)
		{
			return five;
		}
		switch (n % 10)
		{
			case 1:
				return one;
			case 2:
			case 3:
			case 4:
				return two;
			default:
				return five;
		}
	}
}
