/*
 * A character that, at Start, resolves its serialized endpoint to the nearest waypoint and enters
 * CamelCaravanState; SetCamelCaravanRobbedState switches it to the robbed state.
 */
using UnityEngine;

namespace game
{
    public class CamelCaravan : CharacterController
    {
        [SerializeField] private Transform _caravanEndpoint;

        public Point CaravanEndpoint { get; private set; }

        private void Start()
        {
            CaravanEndpoint = CWaypoints.Instance.GetNearPoint(_caravanEndpoint.position);
            StateMachine.SetState(new CamelCaravanState(this));
        }

        public void SetCamelCaravanRobbedState()
        {
            StateMachine.SetState(new CamelCaravanRobbedState(this));
        }
    }
}
