// Stand-in for Lean Localization (Lean.Localization): keeps the current language and the translated objects registered per language.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Localization
{
	public class LeanLocalization : MonoBehaviour
	{
		static string _currentLanguage;

		/// <summary>Language → phrase name → translated object (fonts and the like).</summary>
		public static readonly Dictionary<string, Dictionary<string, Object>> Translations = new Dictionary<string, Dictionary<string, Object>>();

		public static string CurrentLanguage
		{
			get { return _currentLanguage; }
			set { _currentLanguage = value; }
		}

		public static void AddTranslationObject(string language, string phraseName, Object translation)
		{
			Dictionary<string, Object> phrases;
			if (!Translations.TryGetValue(language, out phrases))
			{
				phrases = new Dictionary<string, Object>();
				Translations.Add(language, phrases);
			}
			phrases[phraseName] = translation;
		}

		/// <summary>The current language's object for the phrase, or fallback when there is none.</summary>
		public static T GetTranslationObject<T>(string phraseName, T fallback = null) where T : Object
		{
			Dictionary<string, Object> phrases;
			Object translation;
			if (_currentLanguage != null && Translations.TryGetValue(_currentLanguage, out phrases)
				&& phrases.TryGetValue(phraseName, out translation) && translation is T)
			{
				return (T)translation;
			}
			return fallback;
		}
	}
}
