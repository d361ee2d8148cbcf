/*
 * Character that stays idle in an empty state until it is told to walk or fly to a Transform;
 * InvertStartRotation picks the mirrored start pose. Walking snaps to the nearest waypoint, while
 * flying uses the exact position.
 */
using UnityEngine;

namespace game
{
    public class SimpleCharacter : CharacterController
    {
        public bool InvertStartRotation;

        private void Start()
        {
            StateMachine.SetState(new EmptyState());
            StartRotation = InvertStartRotation ? Quaternion.Euler(0f, -90f, 35.7f) : Quaternion.Euler(0f, 90f, -35.7f);
        }

        public void MoveToPoint(Transform p)
        {
            StateMachine.SetState(new MoveToPointState(this, CWaypoints.Instance.GetNearPoint(p.position)));
        }

        public void FlyToPoint(Transform p)
        {
            StateMachine.SetState(new FlyToPointState(this, p.position));
        }
    }
}
