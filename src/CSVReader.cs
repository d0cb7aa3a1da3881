using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CSVReader : MonoBehaviour
{
	public delegate void ReadLineDelegate(int line_index, List<string> line);

	public static void LoadFromFile(string file_name, ReadLineDelegate line_reader)
	{
		LoadFromString(File.ReadAllText(file_name), line_reader);
	}

	public static void LoadFromString(string file_contents, ReadLineDelegate line_reader)
	{
		// The same list instance is passed to every callback and cleared right after, so a reader
		// that keeps it must copy it first.
		int length = file_contents.Length;
		int i = 0;
		List<string> fields = new List<string>();
		int line_index = 0;
		System.Text.StringBuilder field_builder = new System.Text.StringBuilder(string.Empty);
		bool quoting = false;
		while (i < length) {
			char c = file_contents[i++];
			switch (c) {
				case '"':
					if (!quoting) {
						quoting = true;
					} else {
						if (i == length) {
							quoting = false;
							// A closing quote as the last character still ends the quoted field
							// and emits the line.
							goto case '\n'; // fix double quote not being closed at end of file
						}
						// Two quotes in a row inside a quoted field yield one literal quote; both
						// are consumed.
						if (file_contents[i] == '"') {
							field_builder.Append("\"");
							++i;
						} else {
							quoting = false;
						}
					}
					break;
				case '\r': break; // dump CRs
				case ',':
				case '\n':
					if (quoting) {
						field_builder.Append(c);
					} else {
						fields.Add(field_builder.ToString());
						field_builder.Length = 0;
						// A newline, or a closing quote at end of input, ends the line; a trailing
						// comma at end of input leaves it to the flush after the loop, which adds
						// the empty last field.
						if (c != ',') {
							line_reader(line_index++, fields);
							fields.Clear();
						} 
					}
					break;
				default:
					field_builder.Append(c);
					break;
			}
		}
		// Emits a last line with no trailing newline; empty input produces no callback.
		if (field_builder.Length > 0 || fields.Count > 0) {
			fields.Add(field_builder.ToString());
			line_reader(line_index++, fields);
			fields.Clear();
		}
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

}
