/*
 * Sets the contents of Text and TextMesh components either directly or from a string ID looked up
 * in the locale XML that LocaleManager has loaded. Each ID setter keeps the current text when the
 * lookup comes back empty. On a hit, it stores the ID on the object's LocaleText_uGUI so that
 * component can reapply the text when the language changes. The formatted variants also replace
 * one placeholder with a supplied value; the Text one stores that value too, so it is reapplied.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using UnityEngine.UI;
using System;

public static class LocalizationExtention
{
    public static void setText(this Text _txt, string _text)
    {
        _txt.text = _text;
    }
    public static void setText(this TextMesh _txt, string _text)
    {
        _txt.text = _text;
    }
    public static void setTextWithID(this Text _txt, string _txtID)
    {
        string txt_From_ID = GetTextFromID(_txtID);
        if (!txt_From_ID.Equals(string.Empty))
        {
            LocaleText_uGUI locale_text = _txt.GetComponent<LocaleText_uGUI>();
            if (locale_text != null)
            {
                locale_text.txtID = _txtID;
                locale_text.formation = null;
            }
        }

        // A value of "@" marks a deliberately blank text, because an empty value counts as
        // missing; only this Text overload handles it, so a TextMesh would show "@".
        _txt.text = !txt_From_ID.Equals(string.Empty) ? (txt_From_ID.Equals("@") ? string.Empty : txt_From_ID) : _txt.text;
    }

    public static void setFormattedTextWithID(this Text _txt, string _txtID, TextFormation formation)
    {
        string txt_From_ID = GetTextFromID(_txtID);
        if (!txt_From_ID.Equals(string.Empty))
        {
            LocaleText_uGUI locale_text = _txt.GetComponent<LocaleText_uGUI>();
            if (locale_text != null)
            {
                locale_text.txtID = _txtID;
                locale_text.formation = formation;
            }

            // Replaces every occurrence of the key; for example, "Level {0}" with key {0} and
            // value 5 becomes "Level 5".
            if (txt_From_ID.Contains(formation.Key))
                txt_From_ID = txt_From_ID.Replace(formation.Key, formation.Value);
        }

        _txt.text = !txt_From_ID.Equals(string.Empty) ? txt_From_ID : _txt.text;
    }

    public static void setTextWithID(this TextMesh _txt, string _txtID)
    {
        string txt_From_ID = GetTextFromID(_txtID);
        if (!txt_From_ID.Equals(string.Empty))
        {
            LocaleText_uGUI locale_text = _txt.GetComponent<LocaleText_uGUI>();
            if (locale_text != null)
                locale_text.txtID = _txtID;
        }

        _txt.text = !txt_From_ID.Equals(string.Empty) ? txt_From_ID : _txt.text;
    }

    public static void setFormattedTextWithID(this TextMesh _txt, string _txtID, TextFormation formation)
    {
        string txt_From_ID = GetTextFromID(_txtID);
        if (!txt_From_ID.Equals(string.Empty))
        {
            LocaleText_uGUI locale_text = _txt.GetComponent<LocaleText_uGUI>();
            if (locale_text != null)
                locale_text.txtID = _txtID;

            if (txt_From_ID.Contains(formation.Key))
                txt_From_ID = txt_From_ID.Replace(formation.Key, formation.Value);
        }

        _txt.text = !txt_From_ID.Equals(string.Empty) ? txt_From_ID : _txt.text;
    }

    public static string GetTextFromID(string _txtID)
    {
        if (_txtID != string.Empty && Singleton<LocaleManager>.Instance)
        {
            if (Singleton<LocaleManager>.Instance.xDocLocale != null)
            {
                // Scans every string element on each call and takes the first one whose name
                // attribute matches; a string element without a name attribute makes the lookup
                // throw.
                XElement text = Singleton<LocaleManager>.Instance.xDocLocale.Descendants("string").Where(txt => txt.Attribute("name").Value == _txtID).FirstOrDefault();
                // An empty value is reported as not found, so callers fall back to their current
                // text.
                if (text != null && text.Value != string.Empty)
                    return text.Value;
            }
            return string.Empty;
        }
        else
        {
            return string.Empty;
        }
    }

    public static string GetTextID(this Text _txt)
    {
        if (_txt.GetComponent<LocaleText_uGUI>() != null)
            return _txt.GetComponent<LocaleText_uGUI>().txtID;

        // Null means no LocaleText_uGUI is attached, while an empty string means one is attached
        // but has no ID yet.
        return null;
    }
}
