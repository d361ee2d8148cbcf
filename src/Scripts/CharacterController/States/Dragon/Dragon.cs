/*
 * A dragon that waits in EmptyState from Start until Fly is called. Fly hands DragonFlyState the
 * world positions of the two serialized transforms as they are at the moment of the call.
 */
using UnityEngine;

namespace game
{
    public class Dragon : CharacterController
    {
        public enum DragonType
        {
            DEFAULT,
            DROP_BOXES
        }

        public DragonType Type;
        public bool SleepOnArrived;
        public Transform BoxesHolder;

        [SerializeField] private Transform _startPoint;
        [SerializeField] private Transform _destinationPoint;

        private void Start()
        {
            StateMachine.SetState(new EmptyState());
        }

        public void Fly()
        {
            StateMachine.SetState(new DragonFlyState(this, _startPoint.position, _destinationPoint.position));
        }
    }
}
