/*
 * Picks the interface language on Awake and keeps the settings toggle in step. A stored Lang of 2
 * means Russian, and any other stored value means English. With nothing stored, a Russian,
 * Belarusian or Ukrainian system language gets Russian and every other one gets English.
 */
using CyneVik.Utils;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : SimpleSingleton<LocalizationManager>
{
	public const string LANGUAGE_KEY = "Lang";
	
	protected void Awake()
	{
		if (PlayerPrefsX.HasKey(LANGUAGE_KEY))
		{
			if (PlayerPrefsX.GetInt(LANGUAGE_KEY) == 2)
			{
				LangRu();
				// The toggle is off for Russian and on for English.
				langToggle.SetToggleValue(false);
			}
			else
			{
				LangEn();
				langToggle.SetToggleValue(true);
			}
		}
		else
		{
			if (Application.systemLanguage == SystemLanguage.Russian ||
			    Application.systemLanguage == SystemLanguage.Belarusian ||
			    Application.systemLanguage == SystemLanguage.Ukrainian)
			{
				LangRu();
				langToggle.SetToggleValue(false);
			}
			else
			{
				LangEn();
				langToggle.SetToggleValue(true);
			}
		}
	}

	public void LangRu()
	{
		LanguageManager.Instance.ChangeLanguage("ru");
		PlayerPrefsX.SetInt(LANGUAGE_KEY, 2);
	}

	public void LangEn()
	{
		LanguageManager.Instance.ChangeLanguage("en");
		PlayerPrefsX.SetInt(LANGUAGE_KEY, 1);
	}
	
	public SettingsMenuToggle langToggle;
}
