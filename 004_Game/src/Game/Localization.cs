using App.Data;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The game's texts, over the localisation storage: the language in use and the text of a key in
	/// it. LocalizedStrings derives from it and names each key.
	/// </summary>
	public class Localization
	{
		/// <summary>
		/// Selects the language. With onlyAllowed, a language the storage does not allow gives way to
		/// the default one; a language the storage does not hold always does.
		/// </summary>
		public static void SelectLanguage(string language, bool onlyAllowed)
		{
			if (onlyAllowed && !LocalizationManager.IsAllowed(language))
			{
				language = null;
			}
			LocalizationManager.ApplyLanguage(language);
			Debug.Log("Language: " + LocalizationManager.GetCurrentLanguage());
		}

		/// <summary>
		/// The text of the key in the current language; a missing text reads as "[key]".
		/// </summary>
		public static string Translate(string key)
		{
			return LocalizationManager.Translate(key);
		}
	}
}
