/*
 * Succubus enemy that runs its own behaviour state and keeps a list of charmed workers, which
 * Reset empties.
 */
using System.Collections.Generic;

namespace game
{
    public class Succubus : CEnemy
    {
        public float CharmCastingTime = 10.0f;
        public readonly List<IWorker> CharmedWorkers = new List<IWorker>();

        public override void GoToMainState()
        {
            StateMachine.SetState(new SuccubusBehaviorState(this));
        }

        public override void Reset()
        {
            base.Reset();
            CharmedWorkers.Clear();
        }
    }
}
