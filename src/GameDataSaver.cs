using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Stores arrays and vectors as one PlayerPrefs string under the given key. A string array is each
/// element as "length:text" run together ("5:Alice3:Bob"; an empty array is "", a null element is
/// written as ""), so any text reads back exactly. An int array is "1,2,3" and a Vector3 "x,y,z",
/// both in the invariant culture. Reading a missing key or "" gives an empty string array but a
/// null int array (SaveInventory stores "" for an empty inventory; the callers check for null).
/// </summary>
public static class GameDataSaver
{
	public static void WriteStringArray(string key, string[] values)
	{
		StringBuilder sb = new StringBuilder();
		if(values != null)
		{
			foreach(string v in values)
			{
				string s = v ?? string.Empty;
				sb.Append(s.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(s);
			}
		}
		PlayerPrefs.SetString(key, sb.ToString());
	}

	public static string[] ReadStringArray(string key)
	{
		string s = PlayerPrefs.GetString(key, string.Empty);
		List<string> values = new List<string>();
		int pos = 0;
		while(pos < s.Length)
		{
			int colon = s.IndexOf(':', pos);
			int length;
			if(colon < 0 || !int.TryParse(s.Substring(pos, colon - pos), NumberStyles.None, CultureInfo.InvariantCulture, out length) || colon + 1 + length > s.Length)
				throw new FormatException("Bad string array under PlayerPrefs key " + key);
			values.Add(s.Substring(colon + 1, length));
			pos = colon + 1 + length;
		}
		return values.ToArray();
	}

	public static void WriteIntArray(string key, int[] values)
	{
		StringBuilder sb = new StringBuilder();
		if(values != null)
		{
			for(int i = 0; i < values.Length; i++)
			{
				if(i > 0)
					sb.Append(',');
				sb.Append(values[i].ToString(CultureInfo.InvariantCulture));
			}
		}
		PlayerPrefs.SetString(key, sb.ToString());
	}

	public static int[] ReadIntArray(string key)
	{
		string s = PlayerPrefs.GetString(key, string.Empty);
		if(s == null || s.Length == 0)
			return null;
		string[] parts = s.Split(',');
		int[] values = new int[parts.Length];
		for(int i = 0; i < parts.Length; i++)
			values[i] = int.Parse(parts[i], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
		return values;
	}

	public static void WriteVector3(string key, Vector3 v)
	{
		PlayerPrefs.SetString(key, v.x.ToString("R", CultureInfo.InvariantCulture) + "," +
			v.y.ToString("R", CultureInfo.InvariantCulture) + "," +
			v.z.ToString("R", CultureInfo.InvariantCulture));
	}

	public static Vector3 ParseVector3(string s)
	{
		string[] parts = s.Split(',');
		if(parts.Length != 3)
			throw new FormatException("Bad Vector3: " + s);
		return new Vector3(float.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture),
			float.Parse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture),
			float.Parse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture));
	}
}
