/*
 * Movement modes; IDLE has value zero, so it is the default for an unset field.
 */
namespace game
{
    public enum NpcMoveType
    {
        IDLE,
        PING_PONG,
        CIRCLE
    }
}
