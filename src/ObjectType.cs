/// <summary>
/// What stands in a board cell. The values are saved as numbers in PlayerPrefs, so NONE, the value
/// of a missing cell, is 0 and the order must not change.
/// </summary>
public enum ObjectType
{
    NONE,
    ENEMY,
    ENEMY_CUT,
    ENEMY_TRIAN,
    ENEMY_TRIANINVERS,
    BALL,
    BOSS,
    SECOND_HERO,
    BONUS_ADD,
    BONUS_RANDOMAIZER,
    BONUS_HORIZONTAL,
    BONUS_VERTICAL,
    BONUS_BOMB,
    BONUS_LINEUP,
    BONUS_DOWNSIDE,
    BONUS_COLLECTOR,
    BONUS_BLACKHOLE,
    BONUS_COIN,
    BONUS_DROPDOWN
}
