/*
 * The screen shapes the layout adapts to, from the width over height of the screen: Tall (4:3 and
 * the like), NormalTall (16:10), Normal (16:9) and Wide (longer phones).
 */
public enum ScreenType
{
    Tall,
    Wide,
    Normal,
    NormalTall
}
