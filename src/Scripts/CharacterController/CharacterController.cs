/*
 * Moves a character in the world and keeps its look in sync. Coroutines walk it along CWaypoints
 * paths, along straight lines or toward another character, stepping each frame at a speed scaled
 * by percent buff and debuff and feeding that speed to the Animator's Speed parameter.
 * MoveToPoint, MoveStraightToPoint, FlyToPoint and FollowTarget raise onTargetReached when they
 * end normally; a stop request or a null point skips it. Awake guarantees a CharacterStateMachine,
 * and status effects are kept one per runtime type, with a repeat merged into the active one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class CharacterController : MonoBehaviour
    {
        public enum ParticleEffects
        {
            FAST,
            SLOW,
            SHIELD,
            INVISIBLE,
            SCARED,
            INFECTED,
            IN_LOVE,
            WEREWOLF
        }

        /// <summary>
        /// Hashed once, so every step sets the parameter by id.
        /// </summary>
        private static readonly int SpeedParameter = Animator.StringToHash("Speed");

        [SerializeField] private float _speed = 2f;

        private readonly List<StatusEffect> _effects = new List<StatusEffect>();
        /// <summary>
        /// Captured in Awake from the serialized speed; ResetSpeed restores it but leaves the
        /// percent modifiers as they are.
        /// </summary>
        private float _defaultSpeed;
        private Coroutine _rotationCoroutine;
        private Animator _animator;
        private SphereCollider _collider;
        private bool _isVisible = true;

        /// <summary>
        /// A cached lookup that includes inactive children; Unity's null check means a destroyed
        /// Animator is searched for again.
        /// </summary>
        public Animator Animator => _animator ? _animator : _animator = GetComponentInChildren<Animator>(true);
        public CharacterStateMachine StateMachine { get; private set; }
        public SphereCollider Collider => _collider ? _collider : _collider = GetComponent<SphereCollider>();
        public CWaypoints Waypoints => CWaypoints.Instance;
        public CUnitController UnitController => CUnitController.Instance;
        /// <summary>
        /// The nearest waypoint to the current position, or null when there is no CWaypoints
        /// instance.
        /// </summary>
        public Point CurrentRoadPoint => Waypoints != null ? Waypoints.GetNearPoint(transform.position) : null;

        public float Speed { get => _speed; set => _speed = value; }
        public float SpeedPercentBuff { get; set; }
        public float SpeedPercentDebuff { get; set; }
        public Quaternion StartRotation { get; set; } = Quaternion.identity;
        public UnityEvent onTargetReached { get; } = new UnityEvent();
        public UnityEvent AnimationSyncEvent { get; } = new UnityEvent();

        /// <summary>
        /// Speed 2 with a buff of 50 and a debuff of 20 gives 2 × 1.5 × 0.8 = 2.4; a debuff of 100
        /// or more gives 0.
        /// </summary>
        private float CurrentSpeed =>
            Mathf.Max(0f, _speed * (1f + SpeedPercentBuff / 100f) * (1f - SpeedPercentDebuff / 100f));

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                // Switches every child renderer, inactive ones included, so setting true also
                // enables renderers that were off.
                _isVisible = value;
                foreach (var r in GetComponentsInChildren<Renderer>(true))
                {
                    r.enabled = value;
                }
            }
        }

        private void Awake()
        {
            _defaultSpeed = _speed;
            // Reuses an existing machine or adds one, so StateMachine is set after Awake.
            StateMachine = GetComponent<CharacterStateMachine>();
            if (StateMachine == null)
            {
                StateMachine = gameObject.AddComponent<CharacterStateMachine>();
            }
        }

        public void ResetSpeed()
        {
            _speed = _defaultSpeed;
        }

        public IEnumerator MoveToPoint(Point point, bool run = false, Func<bool> isMovementStopped = null)
        {
            if (point == null)
            {
                yield break;
            }

            var startFrame = Time.frameCount;
            foreach (var p in Waypoints.GetPath(transform.position, point))
            {
                var stopped = false;
                // The closure records the stop answer that made MoveTowards quit, so the outer
                // loop can end without raising onTargetReached.
                yield return MoveTowards(p.Position, () => stopped = isMovementStopped != null && isMovementStopped());
                if (stopped)
                {
                    yield break;
                }
            }

            if (Time.frameCount == startFrame)
            {
                // already there: the move still takes its frame, so that a loop of moves lets time pass
                yield return null;
            }

            onTargetReached.Invoke();
        }

        public IEnumerator MoveStraightToPoint(Point point)
        {
            yield return MoveStraightToPoint(point.Position);
        }

        public IEnumerator MoveStraightToPoint(Vector3 position, bool faceDirection = true)
        {
            yield return MoveTowards(position, null, faceDirection);
            onTargetReached.Invoke();
        }

        public IEnumerator FlyToPoint(Vector3 position, bool skipStartFly = false)
        {
            if (!skipStartFly)
            {
                PlayAnimation("start_fly");
                // One frame passes after start_fly before the first step; skipStartFly skips both
                // the animation and the frame.
                yield return null;
            }

            yield return MoveTowards(position, null);
            PlayAnimation("stop_fly");
            onTargetReached.Invoke();
        }

        public IEnumerator FollowTarget(CharacterController target, Func<bool> stopCondition = null)
        {
            // Unity's null check also ends the loop when the target is destroyed; the next step is
            // recomputed every frame as the target moves.
            while (target != null && target.gameObject.activeInHierarchy)
            {
                // A stop request ends the coroutine without StopMoving or onTargetReached.
                if (stopCondition != null && stopCondition())
                {
                    yield break;
                }

                if (Vector3.Distance(transform.position, target.transform.position) <= ReachDistance)
                {
                    break;
                }

                StepTowards(NextFollowPosition(target));
                yield return null;
            }

            StopMoving();
            onTargetReached.Invoke();
        }

        public IEnumerator FollowTargetAtDistance(CharacterController target)
        {
            while (target != null && target.gameObject.activeInHierarchy)
            {
                // With ReachDistance 0.5, the character walks only while farther than 1.0 and
                // idles otherwise; this coroutine never raises onTargetReached and ends only when
                // the target is gone.
                if (Vector3.Distance(transform.position, target.transform.position) > ReachDistance * 2f)
                {
                    StepTowards(NextFollowPosition(target));
                }
                else
                {
                    StopMoving();
                }

                yield return null;
            }
        }

        /// <summary>
        /// Half the collider's x width, at least 0.1, or 0.5 when there is no collider.
        /// </summary>
        private float ReachDistance => Collider != null ? Mathf.Max(Collider.bounds.extents.x, 0.1f) : 0.5f;

        private Vector3 NextFollowPosition(CharacterController target)
        {
            var path = Waypoints.GetPath(CurrentRoadPoint, target.CurrentRoadPoint);
            // Example: with path[0] at x 0, path[1] at x 4 and the character at x 1, the distance
            // 3 is less than 4, so path[0] is dropped.
            if (path.Count > 1 && Vector3.Distance(transform.position, path[1].Position) <
                Vector3.Distance(path[0].Position, path[1].Position))
            {
                // already on the way from the nearest point to the next one: no turning back
                path.RemoveAt(0);
            }

            // Returns the first point more than 0.05 away that is not the target's own waypoint,
            // so the last leg goes straight to the target's position.
            foreach (var p in path)
            {
                if (Vector3.Distance(transform.position, p.Position) > 0.05f && p != target.CurrentRoadPoint)
                {
                    return p.Position;
                }
            }

            return target.transform.position;
        }

        private IEnumerator MoveTowards(Vector3 position, Func<bool> isStopped, bool faceDirection = true)
        {
            if (faceDirection)
            {
                SetDirection(position);
            }

            // Exact equality is reachable because Vector3.MoveTowards lands on the goal when it is
            // within one step; at speed 0 the loop only waits for isStopped.
            while (transform.position != position)
            {
                if (isStopped != null && isStopped())
                {
                    yield break;
                }

                StepTowards(position);
                yield return null;
            }

            transform.position = position;
        }

        private void StepTowards(Vector3 position)
        {
            if (Animator != null)
            {
                Animator.SetFloat(SpeedParameter, CurrentSpeed);
            }

            // The distance per frame is speed times deltaTime; for example, 2.4 at 0.02 seconds
            // moves 0.048.
            transform.position = Vector3.MoveTowards(transform.position, position, CurrentSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Only zeroes the Animator speed; running movement coroutines are not stopped.
        /// </summary>
        public void StopMoving()
        {
            if (Animator != null)
            {
                Animator.SetFloat(SpeedParameter, 0f);
            }
        }

        public void RotateFace()
        {
            transform.rotation = StartRotation;
        }

        public void SetStartRotation(Quaternion rotation)
        {
            StartRotation = rotation;
            RotateFace();
        }

        public void SetDirection(Vector3 direction, bool smooth = true)
        {
            // The cast drops z, so only the x-y heading matters; headings shorter than 0.001 keep
            // the current rotation.
            var heading = (Vector2) (direction - transform.position);
            if (heading.sqrMagnitude < 1e-6f)
            {
                return;
            }

            // Targets to the left use sign 1 and targets to the right use -1, which mirrors the
            // extra Euler offset.
            var sign = heading.x < 0 ? 1f : -1f;
            var rotation = Quaternion.Euler(0f, -90f * sign, 35.7f * sign) * CommonIncludes.DirectionByVector2(heading);
            // Coroutines cannot start on an inactive object, so the character then turns at once.
            if (!smooth || !gameObject.activeInHierarchy)
            {
                transform.rotation = rotation;
                return;
            }

            // A new smooth turn replaces one still running instead of competing with it.
            if (_rotationCoroutine != null)
            {
                StopCoroutine(_rotationCoroutine);
            }

            var from = transform.rotation;
            _rotationCoroutine = StartCoroutine(CommonIncludes.UniversalTimeLerp(0f, 1f, 0.2f,
                t => transform.rotation = Quaternion.Lerp(from, rotation, t)));
        }

        public void SetCurrentPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void SetZPos()
        {
            var position = transform.position;
            // z is derived from y by CommonIncludes.PlaneAngle; x and y stay unchanged.
            position.z = position.y * CommonIncludes.PlaneAngle;
            transform.position = position;
        }

        public void PlayAnimation(string animationName)
        {
            if (Animator != null && !string.IsNullOrEmpty(animationName))
            {
                Animator.Play(animationName);
            }
        }

        public void SetMoveToPointState(Transform target)
        {
            StateMachine.SetState(new MoveToPointState(this, Waypoints.GetNearPoint(target.position)));
        }

        public void SetEffectByName(ParticleEffects effect, bool isOn)
        {
            // The child is found by the enum name, for example SHIELD; a missing child is ignored.
            var particles = CommonIncludes.GetChildGameObject(gameObject, effect.ToString());
            if (particles != null)
            {
                particles.SetActive(isOn);
            }
        }

        public void ApplyEffect(StatusEffect effect)
        {
            // Finished effects are pruned first, so a new effect is never summed into an expired
            // one of the same type.
            _effects.RemoveAll(e => e.IsOver);
            var active = _effects.Find(e => e.GetType() == effect.GetType());
            // A second effect of an active type is merged into the stored one by SumEffect and is
            // itself neither stored nor applied.
            if (active != null)
            {
                active.SumEffect(effect);
                return;
            }

            _effects.Add(effect);
            effect.Apply();
        }

        public bool HasActiveEffect(Type effectType)
        {
            // Matches the exact runtime type; subclasses do not count.
            return _effects.Exists(e => !e.IsOver && e.GetType() == effectType);
        }

        public void ClearEffectByType(Type effectType)
        {
            // FindAll returns a separate list, so effects are cleared and marked before RemoveAll
            // drops them.
            foreach (var effect in _effects.FindAll(e => !e.IsOver && e.GetType() == effectType))
            {
                effect.ClearEffect();
                effect.IsOver = true;
            }

            _effects.RemoveAll(e => e.IsOver);
        }
    }
}
