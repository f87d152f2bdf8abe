/*
 * How a language's texts get their font: the Text's own font, or the locale's requiredFont.
 */
public enum FontType
{
    DefaultFont,
    RequiredFont
}
