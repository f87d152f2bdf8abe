/*
 * A serializable pairing of a language name with a font.
 */
using System;
using UnityEngine;


[Serializable]
public class InGameFont
{

    public string languageName;
    public Font font;
}
