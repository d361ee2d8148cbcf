/*
 * Keeps a mummy inside a building it has taken. Entering hides the mummy, disables its
 * interaction, blocks the building and shows and resets an interactable found by name next to the
 * building. It then listens for that object's states to finish and starts its manual time state.
 * When all states finish the mummy switches to EnemyDieState, and exiting reverses each entry
 * step.
 */
using Interactable;

namespace game
{
    public class MummyBuildingState : BaseState
    {
        private readonly Mummy _mummy;
        private YankeeBuilding _targetBuilding;
        private InteractableObject _buildingCapturedInterface;

        public MummyBuildingState(Mummy mummy, YankeeBuilding building)
        {
            _mummy = mummy;
            _targetBuilding = building;
        }

        public override void OnStateEnter()
        {
            _mummy.CharacterController.IsVisible = false;
            _mummy.MouseEvents.IsInteractionDisabled = true;
            _mummy.CancelInteraction();
            _targetBuilding.BlockBuilding();
            // The interactable is looked up by the mummy's IntercatableObjectName among the direct
            // children of the building's parent.
            _buildingCapturedInterface = _targetBuilding.transform.parent.Find(_mummy.IntercatableObjectName)
                .GetComponent<InteractableObject>();
            _buildingCapturedInterface.gameObject.SetActive(true);
            _buildingCapturedInterface.ResetMe();
            // The listener is added before ActivateManualTimeState, so it is already in place when
            // the time state starts.
            _buildingCapturedInterface.StatesApi.OnAllStatesFinished.AddListener(OnAllStatesFinished);
            _buildingCapturedInterface.ActivateManualTimeState();
        }

        public override void OnStateExit()
        {
            // Removing the listener on exit keeps a later finish of this object from setting state
            // on the mummy again.
            _buildingCapturedInterface.StatesApi.OnAllStatesFinished.RemoveListener(OnAllStatesFinished);
            _mummy.CharacterController.IsVisible = true;
            _targetBuilding.FreeBuilding();
            _buildingCapturedInterface.gameObject.SetActive(false);
            _mummy.MouseEvents.IsInteractionDisabled = false;
        }

        private void OnAllStatesFinished()
        {
            _mummy.StateMachine.SetState(new EnemyDieState(_mummy));
            _buildingCapturedInterface.gameObject.SetActive(false);
        }
    }
}
