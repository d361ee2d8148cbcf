/*
 * Base component for a worker unit, built on the sibling CharacterController and driven through
 * state objects on its StateMachine. Awake caches the controller. Start then resolves the
 * stay-idle and home road points and enters AwakeAnimationState. AddTarget first checks the road
 * to the target for danger, then picks MovingToWorkState for InteractableObject targets or
 * FollowEnemyState for the rest. Subclasses decide what ToDefaultState means, and StopWorking
 * relies on it.
 */
using Interactable;
using UnityEngine;

namespace game
{
    [RequireComponent(typeof(CharacterController))]
    public abstract class AbstractWorker : MonoBehaviour, IWorker
    {
        [SerializeField] private Transform _stayIdleCustomPoint;
        private ResourceList _bag;
        [SerializeField] private WorkerConfig _config;
        [SerializeField] private E_PEOPLE_TYPE _workerType = default;
        private CharacterController _characterController;
        public float RunSpeed = 4f;
        public float IdleMoveSpeed = 0.5f;

        /// <summary>
        /// The hash is computed once per class, so each Bag assignment reuses the int instead of
        /// hashing the string again.
        /// </summary>
        private static readonly int BoolIsBag = Animator.StringToHash("IsBag");

        public abstract void ToDefaultState();

        public ResourceList Bag
        {
            get { return _bag;}
            // Any non-null list sets the IsBag animator flag, and null clears it. This reads
            // _characterController, so it must not run before Awake.
            set {
                _bag = value;
                _characterController.Animator.SetBool(BoolIsBag, _bag != null);
            }
        }

        public WorkerConfig Config => _config;
        public E_PEOPLE_TYPE WorkerType { get => _workerType; set => _workerType = value; }
        public CharacterController CharacterController=> _characterController;
        
        Transform IWorker.transform => transform;
        public CharacterStateMachine StateMachine => _characterController.StateMachine;
        public IWorkerTarget CurrentTarget {get; set;}

        public Point HomePoint { get; set; }
        
        public Point StayIdlePoint { get; set; }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// This compares exact runtime types, so a subclass of HomeIdleState or IdleState does not
        /// count as free.
        /// </summary>
        public virtual bool IsFree()
        {
            return CharacterController.StateMachine.CurrentState.GetType() == typeof(HomeIdleState) ||
                   CharacterController.StateMachine.CurrentState.GetType() == typeof(IdleState);
        }


        public virtual void AddTarget(IWorkerTarget target)
        {
            CurrentTarget = target;
            // A non-null danger point aborts the order. The danger is shown and the target's
            // interaction is cancelled, but CurrentTarget keeps the target.
            var dangerPoint = CharacterController.Waypoints.GetRoadDangerousPoint(
                CharacterController.CurrentRoadPoint,
                CurrentTarget.RoadPoint);
            if (dangerPoint != null)
            {
                CLevelController.Instance.ShowDanger(dangerPoint);
                CurrentTarget.CancelInteraction();
                return;
            }

            if (target is InteractableObject)
            {
                CharacterController.StateMachine.SetState(new MovingToWorkState(this, CurrentTarget as InteractableObject));
                return;
            }

            // Anything that is not an InteractableObject goes through an 'as' cast to IEnemy. A
            // target that is neither reaches FollowEnemyState as null.
            CharacterController.StateMachine.SetState(new FollowEnemyState(this, CurrentTarget as IEnemy));
        }


        public void RemoveTarget(IWorkerTarget target)
        {
            // A removal for a target other than the current one is ignored, so an older target
            // cannot clear a newer order.
            if (CurrentTarget == null || CurrentTarget != target)
            {
                return;
            }
            CurrentTarget = null;
           
            // Only travel toward work is cut short. A worker in any other state keeps that state,
            // and only its target reference is cleared.
            if (_characterController.StateMachine.CurrentState.GetType() == typeof(MovingToWorkState) ||
                _characterController.StateMachine.CurrentState.GetType() == typeof(FlyingToWork) )
            {
                StateMachine.SetState(new IdleState(this));
            }
        }

        public virtual void StopWorking()
        {
            CurrentTarget = null;
            ToDefaultState();
        }

        /// <summary>
        /// WALK uses IdleMoveSpeed (0.5 by default) and RUN uses RunSpeed (4 by default). Any other
        /// mode leaves Speed unchanged.
        /// </summary>
        public void SetSpeedMode(WorkerSpeedMode mode)
        {
            switch (mode)
            {
                case WorkerSpeedMode.RUN:
                    CharacterController.Speed = RunSpeed;
                    break;
                case WorkerSpeedMode.WALK:
                    CharacterController.Speed = IdleMoveSpeed;
                    break;
            }
        }

        protected virtual void Init()
        {
            SetHomeAndIdlePoints();
            CharacterController.StateMachine.SetState(new AwakeAnimationState(this));
        }

      

        /// <summary>
        /// Awake runs before Start, so Init and the Bag setter can rely on the cached controller.
        /// </summary>
        private void Awake()
        {
            _characterController = GetComponent<CharacterController>();
            
        }

        private void Start()
        {
            Init();
        }
        
        private void SetHomeAndIdlePoints()
        {
            // The custom point is snapped to the nearest waypoint. If it is unset, or the lookup
            // gives null, the worker idles at its current road point.
            if (_stayIdleCustomPoint != null)
            {
                StayIdlePoint = CWaypoints.Instance.GetNearPoint(_stayIdleCustomPoint.position);
            }
            if (StayIdlePoint == null)
            {
                StayIdlePoint = CharacterController.CurrentRoadPoint;
            }

            // HomePoint is set only while it is still null, so a value assigned before Start
            // survives. The listed types get their current road point, and every other type gets
            // the unit controller's DoorPoint.
            switch (WorkerType) {
                //military workers have a custom HomePoint placement
                case E_PEOPLE_TYPE.E_MERCENARY:
                case E_PEOPLE_TYPE.E_DOG:
                case E_PEOPLE_TYPE.E_MILITIA:
                case E_PEOPLE_TYPE.E_RAVEN:
                case E_PEOPLE_TYPE.E_MAGIC_BOOK:
                    if (HomePoint == null)
                    {
                        HomePoint = CharacterController.CurrentRoadPoint;
                    }
                    break;
                default:
                    if (HomePoint == null)
                    {
                        HomePoint = CLevelController.Instance.GetUnitController().DoorPoint;
                    }
                    break;
            }
        }
    }
}
