/*
 * Three options; NONE has value zero, so it is the default for an unset field.
 */
namespace game
{
    public enum PumpkinHeadAdditionalEffect
    {
        NONE,
        POISON,
        STUN
    }
}
