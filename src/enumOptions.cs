/*
 * The options of a settings row (Option_1 to Option_3).
 */
public enum enumOptions
{
    Option_1 = 1,
    Option_2,
    Option_3
}
