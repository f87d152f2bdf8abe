/*
 * One placeholder and the value that replaces it in a localized text, e.g. "###" and a name.
 */
public class TextFormation
{
    public string Key;
    public string Value;

    public TextFormation(string key, string value)
    {
        Key = key;
        Value = value;
    }
}
