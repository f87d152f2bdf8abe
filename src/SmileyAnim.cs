/*
 * The smiley faces a smiley balloon can show, in the order of SmileyballoonSpawner's sprites.
 */
public enum SmileyAnim
{
    CoolSmiley,
    CheekySmiley,
    SmileSmiley,
    LaughSmiley
}
