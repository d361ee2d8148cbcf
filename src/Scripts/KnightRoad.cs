/*
 * Runs a knight that travels a road from a start point to an endpoint, both snapped to the nearest
 * road points, and that a worker can stop. Interaction is allowed only while the knight is in
 * MoveToPointState and a free worker of the required type exists; handling it freezes the knight
 * in EmptyState, and cancelling resumes the trip to the endpoint. Each time the knight enters
 * InvisibleDisabledState with resets left, ResetCarawan puts it back at the start and starts a
 * timeout, after which Update sends it off again.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game {
    public class KnightRoad : CharacterController {
        public Point CaravanEndpoint {
            get; private set;
        }
        public Point CaravanStartPoint {
            get; private set;
        }

        [SerializeField] private UnityEvent onCaravanReset = new UnityEvent();
        [SerializeField] private UnityEvent onKnightDefeat = new UnityEvent();
        
        /// <summary>
        /// Seconds to wait after a reset before the knight sets off again.
        /// </summary>
        [SerializeField] private float _caravanTimeout;
        /// <summary>
        /// Remaining resets: with 2, the knight is reset after its first and second trips and stays
        /// disabled after the third.
        /// </summary>
        [SerializeField] private int _caravansCount;
        [SerializeField] private Transform _caravanEndpoint;
        
        /// <summary>
        /// When set, each departure goes to the endpoint only if the road from start to endpoint
        /// has no dangerous point, and otherwise targets the start point itself.
        /// </summary>
        [SerializeField] private bool checkEndpointAccessablility = false;

        private InteractableObject _interactableObject;
        
        private float _timePassed;
        private bool _isTimeoutActive;

        private void Start() {
            CaravanEndpoint = CWaypoints.Instance.GetNearPoint(_caravanEndpoint.position);
            CaravanStartPoint = CWaypoints.Instance.GetNearPoint(transform.position); 
            
            _interactableObject = GetComponent<InteractableObject>();
            _interactableObject.InteractionAllowedChecks.Add(() =>
                CLevelController.Instance
                                .GetUnitController()
                                .GetFreeWorkerByType(_interactableObject.RequiredWorkerType) != null &&
                StateMachine.CurrentState.GetType() == typeof(MoveToPointState));
            _interactableObject.HandleInteractionDelegates.Add(() => {
                StateMachine.SetState(new EmptyState());
            });
            _interactableObject.CancelInteractionDelegates.Add(() => {
                StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0f, true));
            });
            _interactableObject.WorkerArrivedDelegates.Add(w => {
                SetDirection(w.transform.position, false);
                PlayAnimation("attack");
            });

            if (checkEndpointAccessablility) {
                if (CWaypoints.Instance.GetRoadDangerousPoint(CaravanStartPoint, CaravanEndpoint, false) == null) {
                    StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0f, true));
                } else {
                    StateMachine.SetState(new MoveToPointState(this, CaravanStartPoint, 0f, true));
                }
            } else {
                StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0f, true));
            }
            
            StateMachine.OnStateChanged.AddListener(() => {
                // A reset switches to EmptyState, which fires this listener again but does not
                // match, so one reset never chains into another.
                if (StateMachine.CurrentState.GetType() == typeof(InvisibleDisabledState) && _caravansCount > 0) {
                    ResetCarawan();
                }
            });
        }

        public void ResetCarawan() {
            SetCurrentPosition(CaravanStartPoint.Position);
            _interactableObject.ResetMe();
            StateMachine.SetState(new EmptyState());
            _isTimeoutActive = true;
            _caravansCount -= 1;
            onCaravanReset.Invoke();
        }

        private void Update() {
            if (_isTimeoutActive) {
                // Time builds up only while a timeout is active and drops to zero when it fires,
                // so each reset waits a full timeout, for example 5 seconds for a value of 5.
                _timePassed += Time.deltaTime;
            }

            if (_isTimeoutActive && _timePassed >= _caravanTimeout) {
                _isTimeoutActive = false;
                _timePassed = 0;
                
                if (checkEndpointAccessablility) {
                    if (CWaypoints.Instance.GetRoadDangerousPoint(CaravanStartPoint, CaravanEndpoint, false) == null) {
                        StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0f, true));
                    } else {
                        StateMachine.SetState(new MoveToPointState(this, CaravanStartPoint, 0f, true));
                    }
                } else {
                    StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0f, true));
                }
            }
        }
        
        public void SetRemCount(int value) {
            _caravansCount = value;
        }

        public void KnightDefeat() {
            onKnightDefeat.Invoke();
            StartCoroutine(DefeatCoroutine());
        }

        private IEnumerator DefeatCoroutine() {
            PlayAnimation("die");
            yield return new WaitForSeconds(1);
            // Fades all child mesh materials to transparent over one second while the coroutine
            // waits that same second.
            GetComponentsInChildren<MeshRenderer>().ToList().ForEach(r => { r.material.DOFade(0, 1f); });
            yield return new WaitForSeconds(1);
            StateMachine.SetState(new InvisibleDisabledState(this));
            // Once the knight is disabled, a zero-length fade snaps the materials back to full
            // alpha and undoes the earlier fade.
            GetComponentsInChildren<MeshRenderer>().ToList().ForEach(r => { r.material.DOFade(1f, 0); });
        }
    }
}
