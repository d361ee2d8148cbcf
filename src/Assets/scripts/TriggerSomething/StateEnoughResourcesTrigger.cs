/*
 * Fires TriggerOn when the object is in the target state and the level has enough resources for
 * that state's price. Fires TriggerOff when either condition stops holding. It checks again on
 * every change in resource count and on every new current state. An event is invoked only when the
 * combined result flips.
 */
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class StateEnoughResourcesTrigger : MonoBehaviour
    {
        public Interactable.InteractableObject InteractableObject;
        public string TargetStateName;
        public UnityEvent TriggerOn;
        public UnityEvent TriggerOff;
        
        private CLevelController _levelController;
        private Interactable.StateData _targetState;
        /// <summary>
        /// Starts false, so nothing fires until a later check finds the condition met; Start does
        /// not run the check itself.
        /// </summary>
        private bool _currentState;
        
        void Start()
        {
            _levelController = CLevelController.Instance;
            _targetState = InteractableObject.StatesApi.GetStateByName(TargetStateName);
            if (_targetState == null)
            {
                Debug.LogError("Target state not found!");
                // Disables the component when the state name is not found, so no listeners are
                // added.
                enabled = false;
                return;
            }
            _levelController.OnResourceCountChange.AddListener(OnResourceCountChange);
            InteractableObject.StatesApi.OnNewCurrentState.AddListener(stateData => OnResourceCountChange());
        }

        public void OnResourceCountChange()
        {
            if (InteractableObject.StatesApi.CurrentStateData != _targetState || !_levelController.EnoughResources(_targetState.Price.Resources))
            {
                if (_currentState)
                {
                    _currentState = false;
                    TriggerOff.Invoke();
                }
                return;
            }

            if (!_currentState)
            {
                _currentState = true;
                TriggerOn.Invoke();
            }
        }

    }
}
