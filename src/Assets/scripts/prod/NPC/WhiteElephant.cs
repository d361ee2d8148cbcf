/*
 * A character that tries to run to a set point but waits while a dangerous point lies on its road.
 * In that case it subscribes to that object's all-states-finished event and tries again later.
 * Otherwise it raises OnActivate and walks to the waypoint nearest the target, stopping on
 * arrival.
 */
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class WhiteElephant : CharacterController
    {
        [SerializeField] private Transform pointToRun;

        public UnityEvent OnActivate = new UnityEvent();

        void Start()
        {
            // Faces the look direction set on its InteractableObject at startup.
            SetDirection(GetComponent<InteractableObject>().LookDirection, true);
        }

        public void TryToRunAway()
        {
            var point = CWaypoints.Instance.GetRoadDangerousPoint(CurrentRoadPoint, CWaypoints.Instance.GetNearPoint(pointToRun.position));
            if (point != null)
            {
                var interactable = point.Objects.ToList().Find(obj => obj.DangerWeight > 0);
                interactable.StatesApi.OnAllStatesFinished.AddListener(TryToRunAway);
                return;
            }
            
            OnActivate.Invoke();
            StartCoroutine(MoveToPoint(CWaypoints.Instance.GetNearPoint(pointToRun.position)));
            onTargetReached.AddListener(StopMoving);
        }
    }
}
