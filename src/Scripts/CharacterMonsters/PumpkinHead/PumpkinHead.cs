/*
 * Enemy that can lie dormant until a scene trigger fires. While activated and visible, it applies
 * one area effect each frame to workers in its threat zone: a plain scare, a slow plus a scare, or
 * a stun. Start hooks up the trigger. GoToMainState either starts the behaviour state or shows the
 * frozen dormant look. Update gates ApplyAdditionalEffect on the current state. The player targets
 * it through HandleInteraction, which may charge a price.
 */
using UnityEngine;

namespace game
{
    public class PumpkinHead : CEnemy
    {
        public float StartDuration = 10.0f;
        /// <summary>
        /// Duration given to every SlowEffect applied by the POISON effect.
        /// </summary>
        public float SlowDuration = 20.0f;

        public PumpkinHeadAdditionalEffect AdditionalEffect;
        public PropertyBlockHolder PropertyBlockHolder;
        public Texture HiddenTex;
        public Texture ActiveTex;
        public Interactable.InteractionController Interaction;
        public UnityEngine.Events.UnityEvent OnWakeUp = new UnityEngine.Events.UnityEvent();

        [HideInInspector]
        public bool IsStopped;
        [HideInInspector]
        public bool IsActivated;
        /// <summary>
        /// When true, the enemy stays dormant until its GameEventTrigger fires.
        /// </summary>
        public bool StartWithTrigger;


        protected void Start()
        {
            base.Start();
            if (StartWithTrigger)
            {
                var trigger = GetComponent<GameEventTrigger>();
                // Clearing the flag before GoToMainState makes that call start the behaviour state
                // instead of the dormant look.
                trigger.OnTriggerActivated.AddListener(delegate
                {
                    StartWithTrigger = false;
                    GoToMainState();
                });
            }
        }

        public override void GoToMainState()
        {
            if (!StartWithTrigger)
            {
                StateMachine.SetState(new PumpkinHeadBehaviourState(this));
            }
            else
            {
                // Dormant look: hidden texture, animation frozen at speed 0, and clicks disabled.
                PropertyBlockHolder.MainTex = HiddenTex;
                CharacterController.Animator.speed = 0.0f;
                Interaction.IsInteractionDisabled = true;
            }
        }

        protected override void HandleInteraction()
        {
            // The enemy can be chosen only if it can be a target, has no marker yet, a worker of
            // the required type exists, and there is either no special requirement or that
            // resource is in stock.
            if (CanBeTarget() && !CheckMarker.activeSelf && UnitController.GetWorkerByType(Config.CanBeTargetedBy) != null
                && (_config.SpecialRequirementsSprite == null || CLevelController.Instance.Resources.ContainsKey(_config.SpecialRequirementsSprite)))
            {
                // An empty price skips payment. A failed payment returns without marking the
                // enemy.
                if (!Config.SetTargetPrice.IsEmpty() && !CLevelController.Instance.PayPrice(Config.SetTargetPrice))
                {
                    return;
                }

                UnitController.AddWorkerTarget(this);
                CheckMarker.SetActive(true);
                IsStopped = true;
            }
        }

        protected override void Update()
        {
            var zone = Config.ThreatZoneCollider;
            var currentStateType = CharacterController.StateMachine.CurrentState.GetType();

            // No effect while the enemy is invisible, has no threat zone, or is fighting,
            // spawning, dying, frozen or in the animated scare state.
            if (CharacterController.IsVisible && zone != null && currentStateType != typeof(EnemyFightState)
                && currentStateType != typeof(EnemySpawnState) && currentStateType != typeof(EnemyDieState) && currentStateType != typeof(EnemyFrozenState))
            {
                if (CharacterController.StateMachine.CurrentState.GetType() != typeof(EnemyAnimatedScareState) && IsActivated)
                {
                    ApplyAdditionalEffect();
                }
            }
        }

        /* Special abilities */

        private void ApplyAdditionalEffect()
        {
            // Repeats the zone and state checks, so the method does nothing in those states
            // whoever calls it.
            if (Config.ThreatZoneCollider != null && CharacterController.StateMachine.CurrentState.GetType() != typeof(EnemyFightState)
                && CharacterController.StateMachine.CurrentState.GetType() != typeof(EnemySpawnState) && CharacterController.StateMachine.CurrentState.GetType() != typeof(EnemyDieState) && CharacterController.StateMachine.CurrentState.GetType() != typeof(EnemyFrozenState))
            {
                SphereCollider zone = Config.ThreatZoneCollider;
                switch (AdditionalEffect)
                {
                    case PumpkinHeadAdditionalEffect.NONE:
                        {
                            ScareWorkers();
                            break;
                        }
                    case PumpkinHeadAdditionalEffect.POISON:
                        {
                            // Finds workers of type E_WORKER inside the sphere; TransformPoint
                            // turns the collider center into world space.
                            var affectedUnits = UnitController.GetWorkersInZone(zone.transform.TransformPoint(zone.center), zone.radius, E_PEOPLE_TYPE.E_WORKER);
                            affectedUnits.ForEach(worker =>
                            {
                                // The puff plays only for workers that are not slowed yet. A
                                // SlowEffect with value 50 is still applied to every worker in the
                                // zone on each call.
                                if (!worker.CharacterController.HasActiveEffect(typeof(SlowEffect)))
                                {
                                    transform.Find("poison_puff")?.GetComponent<ParticleSystem>()?.Play();
                                }

                                worker.CharacterController.ApplyEffect(new SlowEffect(worker.CharacterController, SlowDuration, 50.0f));
                            });

                            ScareWorkers();
                            break;
                        }
                    case PumpkinHeadAdditionalEffect.STUN:
                        {
                            // Stun reaches any worker with IStun in the zone, whatever its type,
                            // and this case does not scare.
                            var affectedUnits = UnitController.GetWorkersInZoneWithInterface<IStun>(zone.transform.TransformPoint(zone.center), zone.radius);
                            affectedUnits.ForEach(worker =>
                            {
                                // The puff needs CanBeStunned, but StunMe is called on every
                                // worker found.
                                if (worker.CanBeStunned)
                                {
                                    transform.Find("stun_puff")?.GetComponent<ParticleSystem>()?.Play();
                                }

                                worker.StunMe();
                            });
                            break;
                        }
                }
            }
        }
    }
}
