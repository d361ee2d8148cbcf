/*
 * Makes a mummy look for a building to take over. Each loop asks for a building target; if one is
 * found, it walks to the building's resources drop point and switches to MummyBuildingState.
 * Otherwise it wanders to a random free road point and stops before asking again.
 */
using System.Collections;

namespace game
{
    public class MummyBehaviorState : BaseState
    {
        private readonly Mummy _mummy;
        private YankeeBuilding _targetBuilding;

        public MummyBehaviorState(Mummy mummy)
        {
            _mummy = mummy;
        }

        public override IEnumerator Tick()
        {
            while (true)
            {
                // The latest result, possibly null, stays in _targetBuilding so OnStateExit can
                // pass it to ReleaseBuildingTarget.
                _targetBuilding = _mummy.SetBuildingTarget();

                if (_targetBuilding != null)
                {
                    yield return _mummy.CharacterController.MoveToPoint(_targetBuilding.ResourcesDropPoint.Point, true);
                    _mummy.StateMachine.SetState(new MummyBuildingState(_mummy, _targetBuilding));
                    yield break;
                }

                yield return _mummy.CharacterController.MoveToPoint(CWaypoints.Instance.GetRandomFreePoint(_mummy.CharacterController.CurrentRoadPoint, true), true);
                _mummy.CharacterController.StopMoving();
                yield return null;
            }
        }

        public override void OnStateExit()
        {
            _mummy.ReleaseBuildingTarget(_targetBuilding);
        }
    }
}
