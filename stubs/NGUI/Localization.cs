// Stand-in for NGUI (Tasharen UI library): Localization, the key/language table read from Resources/Localization.csv.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Texts by key and language. The table's first row is "KEY,&lt;language&gt;,..."; every other row is a
/// key and its text in each language. The current language is kept in memory (first one by default).
/// </summary>
public static class Localization
{
	static Dictionary<string, string[]> mDictionary;
	static string[] mLanguages;
	static int mIndex;

	/// <summary>The table's languages; null without a table.</summary>
	public static string[] knownLanguages
	{
		get
		{
			Load();
			return mLanguages;
		}
	}

	/// <summary>Setting a known language switches to it and sends OnLocalize to the whole UI.</summary>
	public static string language
	{
		get
		{
			Load();
			return mLanguages == null ? null : mLanguages[mIndex];
		}
		set
		{
			Load();
			int i = mLanguages == null ? -1 : Array.IndexOf(mLanguages, value);
			if (i < 0 || i == mIndex) return;
			mIndex = i;
			UIRoot.Broadcast("OnLocalize");
		}
	}

	/// <summary>The key's text in the current language, or the key itself when it has none.</summary>
	public static string Get(string key)
	{
		Load();
		string[] row;
		if (key != null && mDictionary.TryGetValue(key, out row) && mIndex < row.Length && row[mIndex].Length > 0)
			return row[mIndex];
		return key;
	}

	static void Load()
	{
		if (mDictionary != null) return;
		mDictionary = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		List<List<string>> rows = ReadCSV(asset.text);
		if (rows.Count == 0 || rows[0].Count < 2) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int r = 1; r < rows.Count; r++)
			if (rows[r][0].Length > 0)
				mDictionary[rows[r][0]] = rows[r].GetRange(1, rows[r].Count - 1).ToArray();
	}

	/// <summary>Rows of fields; quoted fields may hold commas, newlines and doubled quotes; "\n" in a field is a newline.</summary>
	static List<List<string>> ReadCSV(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++)
		{
			char c = i < text.Length ? text[i] : '\n';
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(field.ToString().Replace("\\n", "\n"));
				field.Clear();
				if (c == '\n')
				{
					if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
					row = new List<string>();
				}
			}
			else if (c != '\r') field.Append(c);
		}
		return rows;
	}
}
