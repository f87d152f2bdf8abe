/*
 * Serializable pairing of a screen button with the panel it holds.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CallingScreen_Selection
{
    public Button btn_Screen;
    public GameObject PanelContain;
}
