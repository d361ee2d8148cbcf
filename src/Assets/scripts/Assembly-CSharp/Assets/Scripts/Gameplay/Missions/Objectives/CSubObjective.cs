/*
 * Base class for one part of an objective. Init links it to its CObjective, and Complete marks it
 * done once and tells that objective. Counter is a plain integer moved up or down by one.
 */
using UnityEngine;

namespace game
{
    public abstract class CSubObjective : MonoBehaviour
    {
        private CObjective _objective;

        public abstract int InEditorCounter { get; }
        public int Counter { get; set; }
        public bool IsCompleted { get; private set; }

        public virtual void Init(CObjective cObjective)
        {
            _objective = cObjective;
        }

        public void Complete()
        {
            // Repeated calls do nothing, so the objective is told only once.
            if (IsCompleted)
            {
                return;
            }

            IsCompleted = true;
            // Without Init the flag is still set, but no objective is told.
            _objective?.OnSubObjectiveCompleted();
        }

        public void IncreaseCounter()
        {
            Counter++;
        }

        public void DecreaseCounter()
        {
            Counter--;
        }
    }
}
