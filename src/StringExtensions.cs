/*
 * Treats a string as a key and returns its localized text from the language manager.
 */
using UnityEngine;
using SmartLocalization;

public static class StringExtensions
{
	public static string Localize(this string key)
	{
		return LanguageManager.Instance.GetTextValue (key); 
	}

}
