/*
 * Adds no members or overrides, so it behaves exactly as BaseState does.
 */
namespace game
{
    public class WaitForWampireState : BaseState
    {
    }
}
