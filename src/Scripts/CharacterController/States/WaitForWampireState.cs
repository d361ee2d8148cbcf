namespace game
{
    /// <summary>The worker stands still, held, until the vampire that caught it carries it away.</summary>
    public class WaitForWampireState : BaseState
    {
    }
}
