/*
 * Base for character states: Tick ends at once, and enter and exit do nothing unless overridden.
 */
using System.Collections;

namespace game
{
    public abstract class BaseState
    {
        public virtual IEnumerator Tick()
        {
            yield break;
        }

        public virtual void OnStateEnter()
        {
        }

        public virtual void OnStateExit()
        {
        }
    }
}
