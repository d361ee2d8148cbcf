/*
 * Stationary shooter that scares workers who come within AttackRadius of its radar, either by
 * firing a bullet object or directly. Start scales the radar sprite to the radius, hides the
 * bullet and remembers its local position, starts the attack loop, and wires mouse hover to show
 * or hide the radar. The attack loop and the bullet coroutine share _bulletFlyCoroutine, which
 * stops a new shot from starting until the previous bullet lands.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class ShootingCharacter : CharacterController
    {
        /// <summary>
        /// Seconds to wait between target searches while nothing is in range or a bullet is in
        /// flight.
        /// </summary>
        public float SearchTimeout = 0.1f;
        public float AttackRadius = 2.5f;
        /// <summary>
        /// Normalized animation time at which the shot goes off; 0.5 means halfway through the
        /// attack clip.
        /// </summary>
        public float AttackAnimationAttackMark = 0.5f;
        public Interactable.InteractableObject InteractableObject;
        public float BulletSpeed = 10f;
        public GameObject Bullet;
        public string AttackAnimationName = "attack";
        public bool ChangeRotationToWorker = true;
        
        private CUnitController _uc;
        private Coroutine _attackCoroutine;
        private Coroutine _bulletFlyCoroutine;
        private SpriteRenderer _radarImage;
        private Vector3 _bulletInitialPos;
        private bool _isRadarDisabled;

        private void Start()
        {
            // Finds the radar child and scales it before anything reads _radarImage.
            OnValidate();
            _uc = CLevelController.Instance.GetUnitController();
            if (Bullet != null)
            {
                Bullet.SetActive(false);
                _bulletInitialPos = Bullet.transform.localPosition;
            }
            _attackCoroutine = StartCoroutine(AttackCoroutine());
            if (ChangeRotationToWorker)
            {
                InteractableObject.WorkerArrivedDelegates.Add((IWorker w) =>
                {
                    SetDirection(w.transform.position, false);
                });
            }
            // The radar starts hidden and appears only while the mouse hovers.
            MouseExit();
            InteractableObject.MouseEvents.OnMouseEnterInteraction.AddListener(MouseEnter);
            InteractableObject.MouseEvents.OnMouseExitInteraction.AddListener(MouseExit);
            StartRotation = Quaternion.Euler(0f, 90f, -35.7f);
        }

        public void StopAttackCoroutine()
        {
            if (_attackCoroutine != null)
            {
                StopCoroutine(_attackCoroutine);
            }
        }

        /// <summary>
        /// Scans around the radar's position for the first worker that can be scared. After Play it
        /// waits one frame so the animator reports the new clip, then waits until the attack mark.
        /// With a bullet, the scare happens on impact. Without one, the target is scared at once
        /// and the loop waits for the clip to finish.
        /// </summary>
        private IEnumerator AttackCoroutine()
        {
            var searchTimeout = new WaitForSeconds(SearchTimeout);
            while (true)
            {
                IScare target = _uc.GetWorkersInZoneWithInterface<IScare>(_radarImage.transform.position, AttackRadius).Find(w => w.CanBeScared);
                if (target == null || _bulletFlyCoroutine != null)
                {
                    yield return searchTimeout;
                    continue;
                }
                
                if(ChangeRotationToWorker)
                    SetDirection((target as IWorker).transform.position, false);

                Animator.Play(AttackAnimationName);
                yield return null;
                while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < AttackAnimationAttackMark)
                {
                    yield return null;
                }

                if (Bullet != null)
                {
                    _bulletFlyCoroutine = StartCoroutine(BulletFlyCoroutine(target));
                }
                else
                {
                    target.ScareMe();
                    while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                    {
                        yield return null;
                    }
                }
                
                StopMoving();
            }
        }

        /// <summary>
        /// Flight time is distance divided by BulletSpeed; for example, 5 units at 10 per second
        /// take 0.5 s. The end point is read again each frame, so the bullet follows a moving
        /// worker. Afterwards the bullet is hidden and put back, the target is scared, and the slot
        /// is cleared for the next shot.
        /// </summary>
        private IEnumerator BulletFlyCoroutine(IScare target)
        {
            Bullet.gameObject.SetActive(true);
            Vector3 finalPos = (target as IWorker).CharacterController.transform.position;
            float timePassed = 0f;
            Vector3 bulletPos = Bullet.transform.position;
            float flyTime = Vector3.Distance(bulletPos, finalPos) / BulletSpeed;
            while (timePassed < flyTime)
            {
                Bullet.transform.position = Vector3.Lerp(bulletPos,
                    (target as IWorker).CharacterController.transform.position, timePassed / flyTime);
                timePassed += Time.deltaTime;
                yield return null;
            }
            Bullet.gameObject.SetActive(false);
            Bullet.transform.localPosition = _bulletInitialPos;
            target.ScareMe();
            _bulletFlyCoroutine = null;
        }

        /// <summary>
        /// Only stops the radar from showing on hover; the attack loop keeps running.
        /// </summary>
        public void DisaleRadar()
        {
            _isRadarDisabled = true;
        }

        /// <summary>
        /// Scales the radar so its sprite spans the attack diameter: a radius of 2.5 on a sprite 1
        /// unit wide gives a scale of 5. A radar without a sprite keeps its scale. Unity also calls
        /// this method in the editor when values change.
        /// </summary>
        private void OnValidate()
        {
            _radarImage = transform.Find("radar_image").gameObject.GetComponent<SpriteRenderer>();
            if (_radarImage.sprite == null)
            {
                return;
            }
            _radarImage.transform.localScale = new Vector3(2f * AttackRadius / _radarImage.sprite.bounds.size.x, 2f * AttackRadius / _radarImage.sprite.bounds.size.y, 1f);
        }

        private void MouseEnter()
        {
            if (!_isRadarDisabled)
            {
                _radarImage.gameObject.SetActive(true);
            }
        }

        private void MouseExit()
        {
            _radarImage.gameObject.SetActive(false);
        }
    }
}
