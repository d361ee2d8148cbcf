/*
 * The base monster component: it owns hit points, worker targeting and the death sequence, and it
 * leaves movement and behaviour to states on the CharacterController's state machine. An enemy
 * placed in the scene sets itself up in Start: it reads patrol waypoints from an optional Graph
 * and registers as active. A pooled enemy gets its waypoints and position from Spawn and begins in
 * EnemySpawnState. A paid left click marks the enemy as a worker target, and OnWorkerArrived
 * starts a fight. DealDamage drives hit points to zero and enters EnemyDieState. DeathProcessor
 * plays the death animation, then returns the enemy to its pool or destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Awake fetches both components without a null check, so Unity adds them when this component
    /// is attached.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    [RequireComponent(typeof(MouseEvents))]
    public class CEnemy : MonoBehaviour, IEnemy, IWorkerTarget
    {
        [SerializeField] protected EnemyConfig _config = new EnemyConfig();

        private float _currentHp;

        public EnemyConfig Config => _config;
        public CharacterController CharacterController { get; private set; }
        /// <summary>
        /// Valid only after Awake has cached CharacterController; reading it earlier dereferences
        /// null.
        /// </summary>
        public CharacterStateMachine StateMachine => CharacterController.StateMachine;
        public MouseEvents MouseEvents { get; private set; }
        /// <summary>
        /// Looked up through the level controller singleton on every read; nothing is cached.
        /// </summary>
        public CUnitController UnitController => CLevelController.Instance.GetUnitController();
        public GameObject CheckMarker { get; private set; }
        public EnemyEvent OnDefeated { get; } = new EnemyEvent();
        public EnemySpawnPoint SpawnPoint { get; private set; }
        public List<Point> PatrolWaypoints { get; private set; } = new List<Point>();
        public int PatrolIndex { get; set; }
        public bool IsSummoned { get; set; }
        public float CurrentHp => _currentHp;
        public Point RoadPoint => CharacterController.CurrentRoadPoint;
        public Vector3 OffsetPoint => transform.position;
        /// <summary>
        /// CancelInteraction runs these after removing the target. It loops over a copy, so a
        /// callback may add or remove entries.
        /// </summary>
        public List<Action> CancelInteractionDelegates { get; } = new List<Action>();

        private void Awake()
        {
            CharacterController = GetComponent<CharacterController>();
            MouseEvents = GetComponent<MouseEvents>();
            // Reuses a child named check_marker if one exists, otherwise creates an empty object.
            // SetParent with false keeps local values, so a new marker sits at this object's
            // origin. The marker starts hidden.
            CheckMarker = transform.Find("check_marker")?.gameObject ?? new GameObject("check_marker");
            CheckMarker.transform.SetParent(transform, false);
            CheckMarker.SetActive(false);
            _currentHp = _config.MaxHp;
            MouseEvents.OnMouseLeftDownInteraction.AddListener(HandleInteraction);
        }

        protected void Start()
        {
            Init();
        }

        protected virtual void Init()
        {
            // Spawn sets SpawnPoint before it activates the object, so pooled enemies skip this
            // self-setup.
            if (SpawnPoint == null)
            {
                // Each local Graph point is moved to world space and snapped to its nearest road
                // point. Two graph points near the same road point therefore add that point twice.
                GetComponent<Graph>()?.Points.ForEach(p =>
                    PatrolWaypoints.Add(CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))));
                UnitController.AddActiveEnemy(this);
                GoToMainState();
            }
        }

        protected virtual void Update()
        {
        }

        public virtual void GoToMainState()
        {
            StateMachine.SetState(new EnemyPatrolState(this));
        }

        /// <summary>
        /// Returns a pooled enemy to its defaults: health, patrol index, summon flag, marker, speed
        /// and visibility. The current state and PatrolWaypoints are left unchanged.
        /// </summary>
        public virtual void Reset()
        {
            _currentHp = _config.MaxHp;
            PatrolIndex = 0;
            IsSummoned = false;
            CheckMarker.SetActive(false);
            CharacterController.ResetSpeed();
            CharacterController.IsVisible = true;
        }

        /// <summary>
        /// The order matters. SpawnPoint is set before SetActive, so a first Start finds it and
        /// skips self-setup. The position is placed before EnemySpawnState is entered.
        /// </summary>
        public void Spawn(EnemySpawnPoint spawnPoint)
        {
            SpawnPoint = spawnPoint;
            gameObject.SetActive(true);
            PatrolWaypoints = spawnPoint.MovingGraphWaypoints;
            CharacterController.SetCurrentPosition(spawnPoint.SpawnPoint);
            StateMachine.SetState(new EnemySpawnState(this));
        }

        public void MoveBackToSpawnPoint()
        {
            StateMachine.SetState(new EnemyMoveBackState(this));
        }

        protected virtual void HandleInteraction()
        {
            // The click is dropped silently if the enemy cannot be targeted, is already marked,
            // has no worker of the required type, or lacks the special resource. Because && binds
            // tighter than ||, the resource test applies only when a sprite is configured.
            // PayPrice is the last test, so payment is attempted only after every other test
            // passes.
            if (!CanBeTarget() || CheckMarker.activeSelf ||
                UnitController.GetWorkerByType(Config.CanBeTargetedBy) == null ||
                Config.SpecialRequirementsSprite != null &&
                !CLevelController.Instance.EnoughResource(Config.SpecialRequirementsSprite) ||
                !CLevelController.Instance.PayPrice(Config.SetTargetPrice))
            {
                return;
            }

            // CheckMarker.activeSelf then acts as the flag that a worker is already assigned.
            UnitController.AddWorkerTarget(this);
            CheckMarker.SetActive(true);
        }

        public virtual void OnWorkerArrived(IWorker hero)
        {
            // The marker is hidden in every case. A worker that reaches an already dead enemy goes
            // back to its default state instead of fighting.
            CheckMarker.SetActive(false);
            if (_currentHp <= 0f)
            {
                hero.ToDefaultState();
                return;
            }

            hero.StateMachine.SetState(new FightingState(hero, this));
        }

        public void CancelInteraction()
        {
            CheckMarker.SetActive(false);
            UnitController.RemoveWorkerTarget(this);
            foreach (var cancel in CancelInteractionDelegates.ToList())
            {
                cancel();
            }
        }

        public void FightWith(CharacterController character)
        {
            StateMachine.SetState(new EnemyFightState(this, character));
        }

        public void DealDamage(float damage)
        {
            // Immune or already dead enemies ignore damage, so EnemyDieState is entered only once.
            if (Config.IsImmuneToDamage || _currentHp <= 0f)
            {
                return;
            }

            // Health is clamped at zero: an enemy with 3 hp that takes 5 damage drops to 0 and
            // dies.
            _currentHp = Mathf.Max(0f, _currentHp - damage);
            if (_currentHp <= 0f)
            {
                StateMachine.SetState(new EnemyDieState(this));
            }
        }

        public virtual IEnumerator DeathProcessor()
        {
            // The bookkeeping runs before the animation: the enemy stops moving, the defeat sound
            // plays, it leaves the active list, the level event fires and any award is granted.
            CharacterController.StopMoving();
            GameController.Instance.GetSoundManager().PlayOneShotSound(Config.DefeatSound);
            UnitController.RemoveActiveEnemy(this);
            CLevelController.Instance.OnEnemyDefeated.Invoke(this);
            ApplyCollectableAward();
            Config.OnDeathAnimationStarted.Invoke();
            CharacterController.PlayAnimation("die");
            // One frame is yielded so the die clip becomes the current animator state. The loop
            // then waits until its normalizedTime reaches 1, and it skips the wait when there is
            // no Animator.
            yield return null;
            while (CharacterController.Animator != null &&
                   CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }

            Config.OnDeathAnimationFinished.Invoke();
            // Pooled enemies return to their spawn point; enemies placed in the scene are
            // destroyed.
            if (SpawnPoint != null)
            {
                SpawnPoint.PutEnemyBackToPool(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public bool CanBeTarget()
        {
            var state = StateMachine.CurrentState?.GetType();
            // The enemy is targetable only when alive, visible, and not spawning, dying, frozen or
            // walking back. A null current state passes all four type checks.
            return _currentHp > 0f && CharacterController.IsVisible && state != typeof(EnemySpawnState) &&
                   state != typeof(EnemyDieState) && state != typeof(EnemyFrozenState) &&
                   state != typeof(EnemyMoveBackState);
        }

        public void Freeze(float time)
        {
            StateMachine.SetState(new EnemyFrozenState(this, time));
        }

        public void ScareWorkers()
        {
            foreach (var worker in GetVisibleWorkersWithInterface<IScare>())
            {
                var scare = (IScare) worker;
                if (scare.CanBeScared)
                {
                    scare.ScareMe();
                }
            }
        }

        public void ApplyCollectableAward()
        {
            if (Config.CollectableAward != AwardCollectableType.NONE)
            {
                GameController.Instance.GetAwardsController().AddAwardCollectableProgress(Config.CollectableAward);
            }
        }

        public List<IWorker> GetVisibleWorkersWithInterface<T>()
        {
            // Returns an empty list when no threat-zone collider is configured.
            var zone = Config.ThreatZoneCollider;
            if (zone == null)
            {
                return new List<IWorker>();
            }

            // The sphere centre is moved into world space, but the radius is used unscaled. Hidden
            // workers are dropped.
            return UnitController.GetWorkersInZoneWithInterface<T>(zone.transform.TransformPoint(zone.center), zone.radius)
                .OfType<IWorker>().Where(w => w.CharacterController.IsVisible).ToList();
        }
    }
}
