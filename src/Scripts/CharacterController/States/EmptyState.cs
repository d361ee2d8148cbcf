/*
 * Adds nothing to BaseState; characters set it as an idle starting state.
 */
namespace game
{
    public class EmptyState : BaseState
    {
    }
}
