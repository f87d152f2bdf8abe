/*
 * Holds the current language and its texts. Texts are read from Resources/Locale/<code>.xml as
 * <string name="ID">text</string> elements; a language whose file the project does not ship keeps
 * the English texts. The chosen language is remembered in PlayerPrefs (CurrentLocale) and comes back
 * at the next launch; the first launch takes the device's. Every change is announced through
 * OnLocaleChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LocaleManager : Singleton<LocaleManager>
{
    /// <summary>
    /// Static, so subscriptions are kept independently of any one manager instance.
    /// </summary>
    public static event Action<Locale> OnLocaleChangedEvent;

    [HideInInspector]
    public Locale currentLocale;
    public XDocument xDocLocale;

    /// <summary>
    /// Parsed once in Awake. It serves as the fallback texts and as the lookup table for
    /// GetIDFromText.
    /// </summary>
    XDocument xDocEnglish;

    /// <summary>
    /// The first entry, English, is taken for any unknown code. Each code also names the text file
    /// and the font file, so Hindi loads Locale/HI and Fonts/HI.
    /// </summary>
    List<Locale> lstLocale = new List<Locale>()
    {
        new Locale("English", "English", "EN", FontType.DefaultFont),
        new Locale("Bengali", "Bengali", "BN", FontType.RequiredFont),
        new Locale("German", "German", "DE", FontType.DefaultFont),
        new Locale("Spanish", "Spanish", "ES", FontType.DefaultFont),
        new Locale("French", "French", "FR", FontType.DefaultFont),
        new Locale("Indonesian", "Indonesian", "ID", FontType.DefaultFont),
        new Locale("Hindi", "Hindi", "HI", FontType.RequiredFont),
        new Locale("Italian", "Italian", "IT", FontType.DefaultFont),
        new Locale("Japanese", "Japanese", "JP", FontType.RequiredFont),
        new Locale("Korean", "Korean", "KO", FontType.RequiredFont),
        new Locale("Marathi", "Marathi", "MR", FontType.RequiredFont),
        new Locale("Punjabi", "Punjabi", "PA", FontType.RequiredFont),
        new Locale("Portuguese", "Portuguese", "PT", FontType.DefaultFont),
        new Locale("Russian", "Russian", "RU", FontType.DefaultFont),
        new Locale("Tamil", "Tamil", "TA", FontType.RequiredFont),
        new Locale("Telugu", "Telugu", "TE", FontType.RequiredFont),
        new Locale("Turkish", "Turkish", "TR", FontType.DefaultFont),
        new Locale("Swahili", "Swahili", "ZA", FontType.DefaultFont)
    };

    void Awake()
    {
        // English is parsed before ChangeLocale runs, because ChangeLocale falls back to it.
        xDocEnglish = XMLParser.ParseXML("Locale/EN");
        // A saved code wins. The device's locale is used only when nothing is saved yet.
        ChangeLocale(PlayerPrefs.GetString("CurrentLocale", GettingCurrentLocale._GetLocale()));
    }

    public void ChangeLocale(string localeCode)
    {
        // Only the argument is uppercased, so "hi" matches HI. An unmatched code such as "XX"
        // resolves to English, and English is then saved.
        Locale locale = lstLocale.Find(l => l.languageLocale == localeCode.ToUpper()) ?? lstLocale[0];
        if (locale.fontType != FontType.DefaultFont && locale.requiredFont == null)
        {
            // The font is loaded only while requiredFont is still null.
            locale.requiredFont = Resources.Load<Font>("Fonts/" + locale.languageLocale);
        }
        currentLocale = locale;
        // The resolved code is saved rather than the argument, so an unknown code is stored as EN.
        PlayerPrefs.SetString("CurrentLocale", locale.languageLocale);
        xDocLocale = XMLParser.ParseXML("Locale/" + locale.languageLocale) ?? xDocEnglish;
        if (OnLocaleChangedEvent != null)
        {
            OnLocaleChangedEvent(currentLocale);
        }
    }

    public string GetTextFromID(string textID)
    {
        return LocalizationExtention.GetTextFromID(textID);
    }

    public string GetIDFromText(string text)
    {
        // Searches only the English texts for an exact match of the whole value and takes the
        // first hit. It returns an empty string when nothing matches.
        XElement element = xDocEnglish.Descendants("string").FirstOrDefault(s => s.Value == text);
        return element != null ? element.Attribute("name").Value : string.Empty;
    }

    public void ChangeFontForText(Text text)
    {
        // With DefaultFont the Text keeps its own font. Otherwise it takes the cached
        // requiredFont, which is null when no Fonts/<code> file loaded.
        if (currentLocale.fontType != FontType.DefaultFont)
        {
            text.font = currentLocale.requiredFont;
        }
    }
}
