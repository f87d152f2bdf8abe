/*
 * Keeps one UI Text in step with the chosen language. While enabled, it listens to
 * LocaleManager.OnLocaleChangedEvent and, on each change and once on enable, swaps the font and
 * reapplies the string for txtID, with its placeholder value when one was given. An empty txtID is
 * first filled by asking LocaleManager for the ID of the current text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

[RequireComponent(typeof(Text))]
public class LocaleText_uGUI : MonoBehaviour {

    private Font defaultFont;
    private Text thisText;

    public string txtID = string.Empty;
    /// <summary>
    /// Placeholder and value given with txtID by setFormattedTextWithID; null for a plain text.
    /// </summary>
    public TextFormation formation;

    // Use this for initialization
    void Awake () {


        thisText = GetComponent<Text>();
        // This is captured before any locale is applied, so it is the font set on the Text itself
        // and is used for every DefaultFont locale.
        defaultFont = thisText.font;
    }

    void OnEnable()
    {
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;

        if(txtID == string.Empty)
            txtID = Singleton<LocaleManager>.Instance.GetIDFromText(thisText.text);
        

        if (Singleton<LocaleManager>.Instance != null)
        {
            OnLocaleChanged(Singleton<LocaleManager>.Instance.currentLocale);
        }
    }

    void OnDisable()
    {
        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
    }


    void OnLocaleChanged(Locale locale)
    {
        thisText.font = (locale.fontType == FontType.DefaultFont) ? defaultFont : locale.requiredFont;

        if (txtID != string.Empty && formation != null)
            thisText.setFormattedTextWithID(txtID, formation);
        else if (txtID != string.Empty)
            thisText.setTextWithID(txtID);

        // For HI and MR, an Outline in the text's own colour at zero offset is added once and
        // re-enabled on later calls.
        if ((locale.languageLocale == "HI") || (locale.languageLocale == "MR"))
        {
            Outline outline = GetComponent<Outline>();
            if (outline == null)
            {
                outline = gameObject.AddComponent<Outline>();
                outline.effectColor = thisText.color;
                outline.effectDistance = Vector2.zero;
            }
            else
            {
                outline.enabled = true;
            }
        }
    }
}
