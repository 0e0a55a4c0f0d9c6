using System;
using System.Collections.Generic;
using System.IO;

namespace Obvaza
{
	/// <summary>
	/// One INI file of [section] headers and key=value lines. Sections and keys match without
	/// regard to case; writing keeps every other section, key and line of the file.
	/// </summary>
	internal class IniFile
	{
		private readonly string path;

		public IniFile(string in_path)
		{
			this.path = in_path;
		}

		/// <summary>
		/// Writes the value, replacing the key's line or adding it at the end of its section; a
		/// missing section is added at the end of the file.
		/// </summary>
		public void WriteValue(string section, string key, string value)
		{
			List<string> lines = File.Exists(this.path) ? new List<string>(File.ReadAllLines(this.path)) : new List<string>();
			int index = lines.FindIndex(line => IniFile.SectionOf(line) == section.ToLowerInvariant());
			if (index < 0)
			{
				lines.Add("[" + section + "]");
				lines.Add(key + "=" + value);
			}
			else
			{
				int insertAt = index + 1;
				for (index++; index < lines.Count && IniFile.SectionOf(lines[index]) == null; index++)
				{
					if (IniFile.KeyOf(lines[index]) == key.ToLowerInvariant())
					{
						lines[index] = key + "=" + value;
						insertAt = -1;
						break;
					}
					if (lines[index].Trim().Length > 0)
					{
						insertAt = index + 1;
					}
				}
				if (insertAt >= 0)
				{
					lines.Insert(insertAt, key + "=" + value);
				}
			}
			File.WriteAllLines(this.path, lines.ToArray());
		}

		/// <summary>
		/// Reads the value of the key in the section, trimmed, or the default when either is missing.
		/// </summary>
		public string ReadValue(string section, string key, string defaultValue)
		{
			if (!File.Exists(this.path))
			{
				return defaultValue;
			}
			string current = null;
			foreach (string line in File.ReadAllLines(this.path))
			{
				current = IniFile.SectionOf(line) ?? current;
				if (current == section.ToLowerInvariant() && IniFile.KeyOf(line) == key.ToLowerInvariant())
				{
					return line.Substring(line.IndexOf('=') + 1).Trim();
				}
			}
			return defaultValue;
		}

		private static string SectionOf(string line)
		{
			string text = line.Trim();
			if (text.StartsWith("[") && text.EndsWith("]"))
			{
				return text.Substring(1, text.Length - 2).Trim().ToLowerInvariant();
			}
			return null;
		}

		private static string KeyOf(string line)
		{
			int index = line.IndexOf('=');
			if (index < 0 || line.TrimStart().StartsWith(";"))
			{
				return null;
			}
			return line.Substring(0, index).Trim().ToLowerInvariant();
		}
	}
}
