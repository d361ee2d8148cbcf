/*
 * Pairs a state with its index for OnNewCurrentState listeners.
 */
namespace Interactable
{
    public class StateInfo
    {
        public StateData State;
        public int StateIndex;
    }
}
