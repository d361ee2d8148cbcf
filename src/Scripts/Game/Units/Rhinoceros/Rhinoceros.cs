/*
 * Rhinoceros that charges off once a gong has rung it three times: from the third GongActivated
 * call on, it moves to the waypoint nearest pointToRun, fires OnActivate, and stops on reaching
 * it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace game 
{
    public class Rhinoceros : CharacterController
    {
        [SerializeField] private Transform pointToRun;
        public UnityEvent OnActivate = new UnityEvent();
        private int ringCounter = 0;
        
        public void GongActivated()
        {
            ringCounter += 1;
            if (ringCounter >= 3)
            {
                StartCoroutine(MoveToPoint(CWaypoints.Instance.GetNearPoint(pointToRun.position), true));
                OnActivate.Invoke();
                onTargetReached.AddListener(StopMoving);
            }
        }
    }
}
