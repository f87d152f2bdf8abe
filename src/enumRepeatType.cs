/*
 * The repetition levels a child can pick in the settings (RepeatationNumber 1 to 3).
 */
public enum enumRepeatType
{
    Repeatation_1 = 1,
    Repeatation_2,
    Repeatation_3
}
