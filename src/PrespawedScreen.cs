/*
 * Holds a scene GameObject with a screen flag; screenName reads and renames that object directly.
 */
using UnityEngine;


[System.Serializable]
public class PrespawedScreen
{
    public GameObject screenObject;
    public bool isScreen = true;

    public string screenName
    {
        get
        {
            return screenObject.name;
        }
        set { screenObject.name = value; }
    }
}
