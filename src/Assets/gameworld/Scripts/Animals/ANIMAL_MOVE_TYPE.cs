namespace game
{
    /// <summary>
    /// Two movement modes for animals, PING_PONG and CONVEYOR.
    /// </summary>
    public enum ANIMAL_MOVE_TYPE
    {
        PING_PONG,
        CONVEYOR
    }
}
