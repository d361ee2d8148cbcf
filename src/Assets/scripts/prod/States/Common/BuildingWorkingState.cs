/*
 * Hides a worker while it works inside a building. Entering stops movement and makes it invisible,
 * exiting shows it again, and this class adds no Tick.
 */
namespace game
{
    public class BuildingWorkingState : BaseState
    {
        private IWorker _worker;

        public BuildingWorkingState(IWorker worker)
        {
            _worker = worker;
        }

        public override void OnStateEnter()
        {
            _worker.CharacterController.StopMoving();
            _worker.CharacterController.IsVisible = false;
        }

        public override void OnStateExit()
        {
            _worker.CharacterController.IsVisible = true;
        }
    }
}
