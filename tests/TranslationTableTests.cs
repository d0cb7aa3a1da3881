/*
 * Checks that Localization round-trips its table through a CSV file in Resources, that CSVReader
 * unpacks quoted fields, and that MultiKeyDictionary's indexer creates entries while ContainsKey
 * does not.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Localization.SaveToCSV and LoadFromCSV through CSVReader; MultiKeyDictionary.
public class TranslationTableTests
{
	[Fact]
	public void ExportThenImportGivesTheSameTranslations()
	{
		TestHost.FirstLaunch();
		Localization table = new GameObject("LocalizationContainer").AddComponent<Localization>();
		table.translationItem = new Localization.Translation[]
		{
			new Localization.Translation { trKey = "txt_score", enTranslation = "Score, total", cnTranslation = "分数", rsTranslation = "Rezultat" },
			new Localization.Translation { trKey = "txt_level", enTranslation = "Level", cnTranslation = "关卡", rsTranslation = "Nivo" },
		};

		// The file SaveToCSV writes and LoadFromCSV reads back; its folder is created first
		// because a first launch may have no Resources folder under dataPath.
		string file = Application.dataPath + "/Resources/a_gents_localization.csv";
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		table.SaveToCSV();
		// "Score, total" holds a comma, so the round trip only passes if that field is quoted on
		// save and unquoted on load.
		Assert.StartsWith("Key, English,", File.ReadAllText(file));

		// Clearing the array first means the asserts below can only pass on values read back from
		// the file.
		table.translationItem = null;
		table.LoadFromCSV();

		Assert.Equal(2, table.translationItem.Length);
		Assert.Equal("Score, total", table.GetString("en", "txt_score"));
		Assert.Equal("关卡", table.GetString("cn", "txt_level"));
		Assert.Equal("Nivo", table.GetString("rs", "txt_level"));
		// An unknown language code gives an empty string, not an exception.
		Assert.Equal("", table.GetString("xx", "txt_level"));
		File.Delete(file);
	}

	[Fact]
	public void CsvReaderKeepsCommasAndDoubledQuotesInsideQuotes()
	{
		List<List<string>> rows = new List<List<string>>();
		// The header counts as row 0, so there are 3 rows; "He said ""go, now""" must come back as
		// He said "go, now".
		CSVReader.LoadFromString("Key,English\r\ntxt_say,\"He said \"\"go, now\"\"\"\r\ntxt_end,\"End\"", (i, line) => rows.Add(new List<string>(line)));

		Assert.Equal(3, rows.Count);
		Assert.Equal(new[] { "txt_say", "He said \"go, now\"" }, rows[1]);
		Assert.Equal(new[] { "txt_end", "End" }, rows[2]);
	}

	[Fact]
	public void MultiKeyDictionaryAddsOnReadButContainsKeyNeverAdds()
	{
		MultiKeyDictionary<string, int, string> table = new MultiKeyDictionary<string, int, string>();
		Assert.False(table.ContainsKey("en", 1));
		Assert.False(table.ContainsKey("en"));

		table["en"][1] = "one";
		Assert.True(table.ContainsKey("en", 1));
		Assert.False(table.ContainsKey("en", 2));
		// Reading table["cn"] adds an empty inner table, which the next assert then finds.
		Assert.Empty(table["cn"]);
		Assert.True(table.ContainsKey("cn"));
	}
}
