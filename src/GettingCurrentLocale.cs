/*
 * Always returns the same fixed language code, whatever the device setting.
 */
using UnityEngine;

public class GettingCurrentLocale
{
    public GettingCurrentLocale() { }

    public static string _GetLocale() {
        return "en";
    }
}
