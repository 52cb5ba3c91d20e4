using System;
using UnityEngine;

class LanguageChecker
{
	public enum ChineseLanguageType
	{
		Unknown,
		Traditional,
		Simplified
	}
	
	public static string GetCurrentLanguage()
	{
		string language =
			#if UNITY_WEBGL && !UNITY_EDITOR
				WebglCheckerAndroid.GetDeviceLanguage();
			#else
				string.Empty;
			#endif
		
		return language;
	}
	
	public static ChineseLanguageType GetChineseLanguageType()
	{
		string language = GetCurrentLanguage();

		if(language == null)
			return ChineseLanguageType.Unknown;
		
		if(language.Contains("Hant"))
			return ChineseLanguageType.Traditional;
		
		if(language.Contains("Hans"))
			return ChineseLanguageType.Simplified;
		
		if(language.Contains("zh-HK") || language.Contains("zh-TW") || language.Contains("zh-MO"))
			return ChineseLanguageType.Traditional;
		
		if(language.Contains("zh-CN"))
			return ChineseLanguageType.Simplified;
		
		return ChineseLanguageType.Unknown;
	}
}
