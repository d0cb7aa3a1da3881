/*
 * Keeps a table of keyed text entries, each holding one string per language, and looks them up by
 * key and language code. The table can be written to a CSV file under the project's Resources
 * folder and read back. LoadFromCSV passes each parsed line to MyReader, which collects the
 * entries in a temporary list that then replaces translationItem. SaveToCSV writes the columns in
 * the same order as the field indexes MyReader reads, so a saved file loads back into the same
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Localization : MonoBehaviour
{
	/// <summary>
	/// Filled in the Unity inspector or replaced entirely by LoadFromCSV.
	/// </summary>
	public Translation[] translationItem;
	/// <summary>
	/// Used only during LoadFromCSV, where MyReader appends to it.
	/// </summary>
	private List<Translation> _tmpTranslationList;

	/// <summary>
	/// Scans every entry without stopping early, so if a key appears twice the last match wins.
	/// Returns an empty string when the key is missing, when the language is null, or when the code
	/// matches none of the branches, e.g. ("de", "x") with no entry "x" gives "".
	/// </summary>
	public string GetString(string _gameLanguage, string _localizationKey)
	{
		string str = string.Empty;
		for (int i = 0; i < translationItem.Length; i++)
		{
			if (translationItem[i].trKey == _localizationKey)
			{
				if (_gameLanguage != null)
				{
					if (_gameLanguage == "en")
					{
						str = translationItem[i].enTranslation;
					}
					else if (_gameLanguage == "de")
					{
						str = translationItem[i].deTranslation;
					}
					else if (_gameLanguage == "es")
					{
						str = translationItem[i].esTranslation;
					}
					else if (_gameLanguage == "pt")
					{
						str = translationItem[i].ptTranslation;
					}
					else if (_gameLanguage == "it")
					{
						str = translationItem[i].itTranslation;
					}
					else if (_gameLanguage == "fr")
					{
						str = translationItem[i].frTranslation;
					}
					else if (_gameLanguage == "ru")
					{
						str = translationItem[i].ruTranslation;
					}
					else if (_gameLanguage == "pl")
					{
						str = translationItem[i].plTranslation;
					}
					else if (_gameLanguage == "jp")
					{
						str = translationItem[i].jpTranslation;
					}
					else if (_gameLanguage == "cn")
					{
						str = translationItem[i].cnTranslation;
					}
					else if (_gameLanguage == "rs")
					{
						str = translationItem[i].rsTranslation;
					}
					else if (_gameLanguage == "kr")
					{
						str = translationItem[i].krTranslation;
					}
				}
			}
		}
		return str;
	}

	public void SaveToCSV()
	{
		string text = string.Empty;
		// LoadFromCSV drops this header row because it is the first line of the file.
		text = "Key, English, German, Spanish, Portugese, Italian, French, Russian, Polish, Japanese, Chinese, Serbian, Korean \n";
		for (int i = 0; i < translationItem.Length; i++)
		{
			// The key is written bare, while each translation is wrapped in double quotes.
			text += translationItem[i].trKey + "," + "\"" + translationItem[i].enTranslation + "\"" + "," + "\"" + translationItem[i].deTranslation + "\"" + "," + "\"" + translationItem[i].esTranslation + "\"" + "," + "\"" + translationItem[i].ptTranslation + "\"" + "," + "\"" + translationItem[i].itTranslation + "\"" + "," + "\"" + translationItem[i].frTranslation + "\"" + "," + "\"" + translationItem[i].ruTranslation + "\"" + "," + "\"" + translationItem[i].plTranslation + "\"" + "," + "\"" + translationItem[i].jpTranslation + "\"" + "," + "\"" + translationItem[i].cnTranslation + "\"" + "," + "\"" + translationItem[i].rsTranslation + "\"" + "," + "\"" + translationItem[i].krTranslation + "\"" + "\n";
		}
		// Overwrites any existing file and encodes it as UTF-8.
		System.IO.File.WriteAllText(Application.dataPath + "/Resources/a_gents_localization.csv", text, Encoding.UTF8);
	}

	public void LoadFromCSV()
	{
		// Must exist before the reader runs, because MyReader adds to it.
		_tmpTranslationList = new List<Translation>();
		CSVReader.LoadFromFile(Application.dataPath + "/Resources/a_gents_localization.csv", MyReader);
		// Drops the header row; if the file yields no lines, this call throws.
		_tmpTranslationList.RemoveAt(0);
		translationItem = _tmpTranslationList.ToArray();
	}

	/// <summary>
	/// Called once per parsed line; a line with fewer than 13 fields throws when indexed.
	/// </summary>
	private void MyReader(int line_index, List<string> line)
	{
		Translation translation = new Translation();
		translation.trKey = line[0];
		translation.enTranslation = line[1];
		translation.deTranslation = line[2];
		translation.esTranslation = line[3];
		translation.ptTranslation = line[4];
		translation.itTranslation = line[5];
		translation.frTranslation = line[6];
		translation.ruTranslation = line[7];
		translation.plTranslation = line[8];
		translation.jpTranslation = line[9];
		translation.cnTranslation = line[10];
		translation.rsTranslation = line[11];
		translation.krTranslation = line[12];
		_tmpTranslationList.Add(translation);
	}

	/// <summary>
	/// Marked Serializable so Unity can store the array in the component and show it in the
	/// inspector.
	/// </summary>
	[Serializable]
	public class Translation
	{
		public string trKey;

		public string enTranslation;

		public string deTranslation;

		public string esTranslation;

		public string ptTranslation;

		public string itTranslation;

		public string frTranslation;

		public string ruTranslation;

		public string plTranslation;

		public string jpTranslation;

		public string cnTranslation;

		public string rsTranslation;

		public string krTranslation;
	}
}
