/*
 * Pegasus NPC that patrols a waypoint loop, keeps workers away from its feeder until it has been
 * fed enough times, and then hunts enemies. Start snaps the attached Graph's points onto the
 * shared waypoint grid, hooks the feeder's "full" state so the pegasus switches to eating, and
 * starts the patrol. Update acts only while the patrol state is current: before feeding it scares
 * nearby workers, and afterwards it starts a fight with the first suitable enemy. The FeededTimes
 * setter pays the one-time reward, and the interaction methods pause and resume the patrol.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class Pegasus : CharacterController
    {
        /// <summary>
        /// Filled once in Start with world-space waypoints, each snapped to its nearest grid point,
        /// in the Graph's point order.
        /// </summary>
        public readonly List<Point> MoveWaypoints = new List<Point>();
        public Interactable.InteractableObject Feeder;
        public int TimesToFeed = 3;
        public float FeedTime = 30f;
        public Sprite ResSprite;
        public float PatrolSpeed = 2f;
        public float RunSpeed = 4f;
        public Transform QuestPoint;
        public Transform QuestRotateTo;
        public int CurrentMoveIndex { get; set; }
        public bool InverseMoveDirection { get; set; }
        public bool IsFeeded { get; set; }
        public UnityEvent OnFeeded = new UnityEvent();

        private int _feededTimes;
        private CUnitController _uc;
        
        /// <summary>
        /// Reaching TimesToFeed pays out once. With TimesToFeed 3, setting 1 and then 2 only stores
        /// the count. Setting 3 marks the pegasus fed, adds one ResSprite resource, fires OnFeeded
        /// and disables the feeder. Later sets still store the count, but IsFeeded blocks a second
        /// reward.
        /// </summary>
        public int FeededTimes
        {
            get => _feededTimes;
            set
            {
                _feededTimes = value;

                if (_feededTimes >= TimesToFeed && !IsFeeded)
                {
                    IsFeeded = true;

                    CLevelController ctr = CLevelController.Instance;
                    var reward = new ResourceList();

                    reward.Add(ResSprite, 1);
                    ctr.AddResources(reward);

                    OnFeeded.Invoke();
                    Feeder.DisableInteracation();
                }
            }
        }

        /// <summary>
        /// Does nothing without a QuestPoint; otherwise it walks to the waypoint nearest that point
        /// and turns toward QuestRotateTo.
        /// </summary>
        public void MoveToQuestPoint()
        {
            if (QuestPoint != null)
            {
                Point point = CWaypoints.Instance.GetNearPoint(QuestPoint.position);
                StateMachine.SetState(new UnicornCoachState(this, point, QuestRotateTo));
            }
        }

        /// <summary>
        /// Halts, turns to face, and parks in an empty state, so Update's patrol-only checks stop
        /// until OnInteractionCompleted restores the patrol.
        /// </summary>
        public void StopForInteraction()
        {
            StopMoving();
            RotateFace();
            StateMachine.SetState(new EmptyState());
        }

        public void OnInteractionCompleted()
        {
            StateMachine.SetState(new PegasusPatrolState(this));
        }

        private void Start()
        {
            _uc = CLevelController.Instance.GetUnitController();
            // Graph points are local to this object, so they are transformed to world space before
            // snapping.
            MoveWaypoints.AddRange(GetComponent<Graph>().Points.Select(p => CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))).ToList());
            // Each time the feeder enters its "full" state the pegasus starts eating, unless it is
            // already fed.
            Feeder.StatesApi.OnNewCurrentState.AddListener(state => {
                if (state.State.StateName == "full" && !IsFeeded)
                {
                    StateMachine.SetState(new PegasusEatState(this));
                }
            });
            // The feeder's "full" state lasts FeedTime seconds, 30 by default.
            Feeder.StatesApi.GetStateByName("full").WorkTime = FeedTime;
            StateMachine.SetState(new PegasusPatrolState(this));
        }

        private void Update()
        {
            if (StateMachine.CurrentState.GetType() == typeof(PegasusPatrolState) && !IsFeeded)
            {
                // Scares every scareable worker inside the collider radius except those whose
                // current target is the feeder; each one is cast to IWorker to read that target.
                UnitController.GetWorkersInZoneWithInterface<IScare>(transform.position, Collider.radius).ForEach(
                    worker =>
                    {
                        if (((IWorker)worker).CurrentTarget != Feeder)
                        {
                            worker.ScareMe();
                        }
                    });
                return;
            }

            if (StateMachine.CurrentState.GetType() == typeof(PegasusPatrolState) && IsFeeded)
            {
                // Picks the first active enemy that can be targeted and is not immune to damage;
                // if none is found, the patrol keeps running.
                IEnemy target = _uc.GetActiveEnemies().Find(e =>
                {
                    return e.CanBeTarget() && !e.Config.IsImmuneToDamage;
                });
                if (target != null)
                {
                    StateMachine.SetState(new PegasusFightState(this, target));
                }
            }
        }
    }
}
