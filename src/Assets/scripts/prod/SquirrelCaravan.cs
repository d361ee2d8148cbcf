/*
 * Runs a repeating squirrel caravan that walks from its start waypoint to an endpoint and, when it
 * goes idle there, turns around and walks home. While it walks and a free worker of the required
 * type exists, interacting halts it, and cancelling resumes the same trip. When it enters the
 * invisible-disabled state and caravans remain, it is reset to the start and hidden. Update then
 * waits _caravanTimeout seconds before sending it out again.
 */
using Interactable;
using UnityEngine;
using UnityEngine.TextCore;

namespace game
{
    public class SquirrelCaravan : CharacterController
    {
        public Point CaravanEndpoint { get; private set; }
        public Point CaravanStartPoint { get; private set; }
        [SerializeField] private float _caravanTimeout;
        [SerializeField] private int _caravansCount = 0;
        [SerializeField] private Transform _caravanEndpoint;
        
        private InteractableObject _interactableObject;
        private InteractionController interactionController;
        private CharacterController characterController;
        private GameObject mainImage;
        
        private float _timePassed;
        private bool _isTimeoutActive;
        private bool _isGoingHome;
        
        void Start()
        {
            CaravanEndpoint = CWaypoints.Instance.GetNearPoint(_caravanEndpoint.position);
            CaravanStartPoint = CWaypoints.Instance.GetNearPoint(transform.position);
            characterController = GetComponent<CharacterController>();
            interactionController = GetComponent<InteractionController>();
            mainImage = transform.Find("image").gameObject;
            _interactableObject = GetComponent<InteractableObject>();
            _interactableObject.InteractionAllowedChecks.Add(() => {
                var allowedToInteract = CLevelController.Instance.GetUnitController().GetFreeWorkerByType(_interactableObject.RequiredWorkerType) != null;
                // Interaction is allowed only while walking, so a halted, idle or hidden caravan
                // cannot be interacted with.
                return StateMachine.CurrentState.GetType() == typeof(MoveToPointState) && allowedToInteract;
            });
            _interactableObject.HandleInteractionDelegates.Add(() => {
                StateMachine.SetState(new EmptyState());
                Animator.Play("idle");
            });
            _interactableObject.CancelInteractionDelegates.Add(() => {
                // Reuses the current endpoint and _isGoingHome, so an interrupted trip home
                // carries on toward home.
                StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0, _isGoingHome));;
            });
            StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0, _isGoingHome));
            StateMachine.OnStateChanged.AddListener(() =>
            {
                // At a count of 0 the reset is skipped and the caravan stays disabled; a count of
                // 2 allows two restarts.
                if (StateMachine.CurrentState.GetType() == typeof(InvisibleDisabledState) && _caravansCount > 0)
                {
                    SetCurrentPosition(CaravanStartPoint.Position);
                    _interactableObject.ResetMe();
                    interactionController.IsInteractionDisabled = true;
                    _isGoingHome = false;
                    // Restores the outward endpoint, which the homeward leg had replaced with the
                    // start point.
                    CaravanEndpoint = CWaypoints.Instance.GetNearPoint(_caravanEndpoint.position);
                    // Keeps the character doing nothing while it is hidden and waiting.
                    StateMachine.SetState(new EmptyState());
                    _isTimeoutActive = true;
                    _caravansCount--;
                    mainImage.SetActive(false);
                }

                // Reaching StandIdleState counts as arrival: the start point becomes the endpoint
                // and the walk home begins.
                if (StateMachine.CurrentState.GetType() == typeof(StandIdleState))
                {
                    _isGoingHome = true;
                    CaravanEndpoint = CaravanStartPoint;
                    StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0, _isGoingHome));
                }
            });
        }
        
        private void Update()
        {
            if (_isTimeoutActive)
            {
                _timePassed += Time.deltaTime;
            }
            
            // The timer only runs while active and goes back to 0 when it expires, so each hide
            // waits the full timeout; at 60 fps a timeout of 5 takes about 300 frames.
            if (_isTimeoutActive && (_timePassed >= _caravanTimeout))
            {
                mainImage.SetActive(true);
                interactionController.IsInteractionDisabled = false;
                _isTimeoutActive = false;
                _timePassed = 0;
                StateMachine.SetState(new MoveToPointState(this, CaravanEndpoint, 0, _isGoingHome));
                // Sets the animator speed so the walk animation plays again after the hide.
                Animator.SetFloat("Speed", Speed);
            }
        }

        public void SetSquirelCaravanRobbedState()
        {
            StateMachine.SetState(new SquirrelCaravanRobbedState(this));
        }

        public void FaceToWorker()
        {
            var listWorkers = GetComponent<WorkerController>().GetCurrentWorkers();
            // With no current workers it only plays the attack animation, without turning.
            if (listWorkers.Count != 0)
            {
                characterController.SetDirection(listWorkers[0].transform.position, false);
            }
            Animator.Play("attack");
        }
    }
}
