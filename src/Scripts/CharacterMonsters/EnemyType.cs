/*
 * The kinds of enemy, stored in EnemyConfig.Type.
 */
namespace game
{
    public enum EnemyType
    {
        SKELETON,
        SPIRIT,
        TIGER,
        TIGER_BOSS,
        WOLF,
        APOLLO_WOLF
    }
}
