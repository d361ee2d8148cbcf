/*
 * Calls Activate through ExecAfterDelay when Delay is positive, and again each time TargetObject
 * enters the state whose name equals TargetState; Activate raises OnTriggerActivated, and
 * CheckIfTriggered reports whether it has run at least once.
 */
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class GameEventTrigger : MonoBehaviour
    {
        public float Delay;
        public InteractableObject TargetObject;
        public string TargetState;
        public UnityEvent OnTriggerActivated = new UnityEvent();

        private bool _initialized;
        private bool _triggered;

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Init may be called before Start; the _initialized flag makes every later call, Start's
        /// included, return at once, so the delay and the listener are set up only once.
        /// </summary>
        public void Init()
        {
            if (_initialized)
            {
                return;
            }

            _initialized = true;
            if (Delay > 0f)
            {
                this.ExecAfterDelay(Activate, Delay);
            }

            if (TargetObject != null)
            {
                TargetObject.StatesApi.OnNewCurrentState.AddListener(info =>
                {
                    // this != null is Unity's destroyed check: the listener stays on the target
                    // after this trigger is destroyed.
                    if (this != null && info.State.StateName == TargetState)
                    {
                        Activate();
                    }
                });
            }
        }

        public bool CheckIfTriggered()
        {
            return _triggered;
        }

        public void Activate()
        {
            _triggered = true;
            OnTriggerActivated.Invoke();
        }
    }
}
