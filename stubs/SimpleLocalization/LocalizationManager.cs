// Stand-in for Simple Localization (Assets.SimpleLocalization): reads CSV tables (Key,Language1,Language2,...) from Resources and looks texts up for the current language.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.SimpleLocalization
{
	public static class LocalizationManager
	{
		/// <summary>What Localize gives for a key the current language has no text for (callers compare with it).</summary>
		public const string TranslationNotFound = "TRANSLATION NOT FOUND!";

		/// <summary>Language name → key → text.</summary>
		public static readonly Dictionary<string, Dictionary<string, string>> Dictionary = new Dictionary<string, Dictionary<string, string>>();

		public static event Action LocalizationChanged = () => { };

		static string _language = "English";

		/// <summary>Setting it raises LocalizationChanged.</summary>
		public static string Language
		{
			get { return _language; }
			set
			{
				_language = value;
				LocalizationChanged();
			}
		}

		/// <summary>
		/// Reads every CSV text asset in the Resources folder at path: the first row names the languages after
		/// the key column, each further row is a key and its texts. Tables already read are kept.
		/// With autoLanguage the system language is chosen when a table has it.
		/// </summary>
		public static void Read(string path = "Localization", bool autoLanguage = true)
		{
			if (Dictionary.Count > 0)
			{
				return;
			}
			TextAsset[] textAssets = Resources.LoadAll<TextAsset>(path);
			if (textAssets != null)
			{
				foreach (TextAsset textAsset in textAssets)
				{
					if (textAsset != null)
					{
						ReadTable(textAsset.text);
					}
				}
			}
			if (autoLanguage)
			{
				AutoLanguage();
			}
		}

		/// <summary>Adds one CSV table to Dictionary. Quoted cells may hold commas, quotes ("") and line breaks.</summary>
		public static void ReadTable(string csv)
		{
			List<List<string>> rows = ParseCsv(csv);
			if (rows.Count == 0)
			{
				return;
			}
			List<string> languages = rows[0];
			for (int i = 1; i < languages.Count; i++)
			{
				languages[i] = languages[i].Trim();
				if (!Dictionary.ContainsKey(languages[i]))
				{
					Dictionary.Add(languages[i], new Dictionary<string, string>());
				}
			}
			for (int r = 1; r < rows.Count; r++)
			{
				List<string> columns = rows[r];
				string key = columns[0].Trim();
				if (key.Length == 0)
				{
					continue;
				}
				for (int j = 1; j < languages.Count && j < columns.Count; j++)
				{
					Dictionary[languages[j]][key] = columns[j].Trim();
				}
			}
		}

		public static void AutoLanguage()
		{
			string system = Application.systemLanguage.ToString();
			Language = Dictionary.ContainsKey(system) ? system : "English";
		}

		/// <summary>The current language's text for the key, or TranslationNotFound.</summary>
		public static string Localize(string localizationKey)
		{
			Dictionary<string, string> table;
			string text;
			if (localizationKey != null && Dictionary.TryGetValue(Language, out table) && table.TryGetValue(localizationKey, out text))
			{
				return text;
			}
			return TranslationNotFound;
		}

		/// <summary>The localized text with {0}, {1}... replaced by args.</summary>
		public static string Localize(string localizationKey, params object[] args)
		{
			string pattern = Localize(localizationKey);
			if (args == null || args.Length == 0 || pattern == TranslationNotFound)
			{
				return pattern;
			}
			return string.Format(pattern, args);
		}

		static List<List<string>> ParseCsv(string csv)
		{
			List<List<string>> rows = new List<List<string>>();
			if (string.IsNullOrEmpty(csv))
			{
				return rows;
			}
			List<string> row = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < csv.Length; i++)
			{
				char c = csv[i];
				if (quoted)
				{
					if (c == '"')
					{
						if (i + 1 < csv.Length && csv[i + 1] == '"')
						{
							cell.Append('"');
							i++;
						}
						else
						{
							quoted = false;
						}
					}
					else
					{
						cell.Append(c);
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					row.Add(cell.ToString());
					cell.Length = 0;
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
					{
						i++;
					}
					row.Add(cell.ToString());
					cell.Length = 0;
					if (row.Count > 1 || row[0].Length > 0)
					{
						rows.Add(row);
					}
					row = new List<string>();
				}
				else
				{
					cell.Append(c);
				}
			}
			row.Add(cell.ToString());
			if (row.Count > 1 || row[0].Length > 0)
			{
				rows.Add(row);
			}
			return rows;
		}
	}
}
