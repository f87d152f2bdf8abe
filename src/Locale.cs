/*
 * A serializable description of one language: its display names, a locale code such as the HI or
 * MR that LocaleText_uGUI checks, and a font mode.
 */
using System;
using UnityEngine;

[Serializable]
public class Locale
{
    public string languageName;
    public string languageTitle;
    public string languageLocale;
    public FontType fontType;

    /// <summary>
    /// The constructor does not set this font; it is used whenever fontType is not DefaultFont.
    /// </summary>
    [HideInInspector]
    public Font requiredFont;

    public Locale(string _languageName, string _languageTitle, string _languageLocale, FontType _fontType)
    {
        languageName = _languageName;
        languageTitle = _languageTitle;
        languageLocale = _languageLocale;
        fontType = _fontType;
    }
}
