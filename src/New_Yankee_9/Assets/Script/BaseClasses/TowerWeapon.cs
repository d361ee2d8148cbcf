/*
 * Runs an automatic tower that repeatedly looks for a target within AttackRadius and shoots at it.
 * Player towers damage the first enemy that is not immune to damage, and enemy towers scare the
 * first worker that can be scared. OnEnable starts one of two endless coroutines and OnDisable
 * stops it. Both coroutines share AttackAnimationCoroutine, which raises OnAttack, plays the
 * effects and flies the child "bullet" to the target before the hit lands. They rely on what Awake
 * caches: the starting damage, the "radar_image" and "bullet" children, and the unit controller.
 * The radar sprite is scaled to the attack diameter and shown only while hovered.
 */
using System.Collections;
using UnityEngine;
using Interactable;
using UnityEngine.EventSystems;

namespace game
{
    public class TowerWeapon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public float BaseDmg = 5;
        public float ReloadTime = 3;
        public float SearchTimeout = 0.1f;
        public float AttackRadius = 2.5f;
        public bool IsEnemyTower;

        public UnityVectorEvent OnAttack = new UnityVectorEvent();

        [SerializeField] private float _bulletFlyTime = .1f;
        
        private float _damage;
        private SpriteRenderer _radarImage;
        private Coroutine _towerWorkCoroutine;
        private ParticleSystem _attackParticles;
        private GameObject _bullet;
        
        private Vector3 _bulletInitialPos;

        private CUnitController _uc;

        /// <summary>
        /// Editor-time resize so the radar preview follows AttackRadius while editing; it returns
        /// early when no sprite is assigned, because there would be no bounds to divide by.
        /// </summary>
        private void OnValidate()
        {
            _radarImage = transform.Find("radar_image").gameObject.GetComponent<SpriteRenderer>();
            if (_radarImage.sprite == null) return;
            // Scale is the diameter divided by the sprite size: with AttackRadius 2.5 and a sprite
            // 1 unit wide, the x scale is 5, so the circle spans 5 world units.
            _radarImage.transform.localScale = new Vector3(
                2 * AttackRadius / _radarImage.sprite.bounds.size.x,
                2 * AttackRadius / _radarImage.sprite.bounds.size.y, 1);
        }

        /// <summary>
        /// Damage grows additively, while the radius grows by 10% on each call, e.g. 2.5 becomes
        /// 2.75, then 3.025.
        /// </summary>
        public void Upgrade(float additionalDamage)
        {
            _damage += additionalDamage;
            SetAttackRadius(AttackRadius * 1.1f);
        }

        public void SetAttackRadius(float r)
        {
            AttackRadius = r;
            // The null check lets the radius be set before Awake has cached the radar renderer;
            // Awake then applies the stored radius.
            if (_radarImage != null)
            {
                _radarImage.transform.localScale = new Vector3(
                    2 * AttackRadius / _radarImage.sprite.bounds.size.x,
                    2 * AttackRadius / _radarImage.sprite.bounds.size.y, 1);
            }
        }

        private void Awake()
        {
            _damage = BaseDmg;
            _radarImage = transform.Find("radar_image").gameObject.GetComponent<SpriteRenderer>();

            _radarImage.transform.localScale = new Vector3(
                2 * AttackRadius / _radarImage.sprite.bounds.size.x,
                2 * AttackRadius / _radarImage.sprite.bounds.size.y, 1);
            
            _radarImage.gameObject.SetActive(false);

            _attackParticles = transform.GetComponentInChildren<ParticleSystem>();
            
            _bullet = transform.Find("bullet").gameObject;
            _bullet.SetActive(false);
            // The world position is stored once; every shot lerps from it and is reset back to it.
            _bulletInitialPos = _bullet.transform.position;
            
            // Hover reports from the parent interactable and from the EventSystem pointer handlers
            // below both toggle the same radar image.
            var interact = GetComponentInParent<IMouseEvents>();
            interact.OnMouseEnterInteraction.AddListener(MouseEnter);
            interact.OnMouseExitInteraction.AddListener(MouseExit);

            _uc = CLevelController.Instance.GetUnitController();

        }

        private void OnEnable()
        {
            if(IsEnemyTower)
                _towerWorkCoroutine = StartCoroutine(EnemyTowerWorkCoroutine());
            else
                _towerWorkCoroutine = StartCoroutine(TowerWorkCoroutine());
        }

        private void OnDisable()
        {
            if (_towerWorkCoroutine is {}) StopCoroutine(_towerWorkCoroutine);
        }

        private void MouseEnter()
        {
            _radarImage.gameObject.SetActive(true);
        }

        private void MouseExit()
        {
            _radarImage.gameObject.SetActive(false);
        }

        private IEnemy SearchForEnemyTarget()
        {
            // Find returns the first match or null; on null, the work loop waits SearchTimeout and
            // searches again.
            return _uc.GetEnemiesInAZone(_radarImage.transform.position, AttackRadius)
                      .Find(e => !e.Config.IsImmuneToDamage);
        }
        
        private IWorker SearchForWorkerTarget()
        {
            // The "as IWorker" cast gives null when no scareable worker is found, which the enemy
            // loop treats as nothing to attack.
            return _uc.GetWorkersInZoneWithInterface<IScare>(_radarImage.transform.position, AttackRadius)
                      .Find(w => w.CanBeScared) as IWorker;
        }

        private IEnumerator TowerWorkCoroutine()
        {
            // The wait object is created once and reused for every idle poll.
            var searchTimeout = new WaitForSeconds(SearchTimeout);
            while (true)
            {
                var target = SearchForEnemyTarget();
                if (target == null)
                {
                    yield return searchTimeout;
                    continue;
                }
                
                // The target position is captured at launch, so the bullet flies to where the
                // target was; damage is applied only after the flight ends.
                yield return AttackAnimationCoroutine(target.CharacterController.transform.position);
                
                target.DealDamage(_damage);
                // Gap between shots: with ReloadTime 3, hits come at most every 3 seconds plus the
                // bullet flight time.
                yield return new WaitForSeconds(ReloadTime);
            }
        }
        
        private IEnumerator EnemyTowerWorkCoroutine()
        {
            var searchTimeout = new WaitForSeconds(SearchTimeout);
            while (true)
            {
                var target = SearchForWorkerTarget();
                if (target == null)
                {
                    yield return searchTimeout;
                    continue;
                }
                
                yield return AttackAnimationCoroutine(target.transform.position);
                
                ((IScare)target).ScareMe();
                yield return new WaitForSeconds(ReloadTime);
            }
        }

        private IEnumerator AttackAnimationCoroutine(Vector3 targetPos)
        {
            OnAttack.Invoke(targetPos);
            _attackParticles?.Play();
            
            _bullet.gameObject.SetActive(true);

            GetComponent<AudioSource>()?.Play();
            
            var timePassed = 0f;
            while (timePassed < _bulletFlyTime)
            {
                // The fraction timePassed/_bulletFlyTime climbs toward 1; at 60 fps a 0.1 s flight
                // takes about six frames, and the loop exits once the time is used up.
                _bullet.transform.position = Vector3.Lerp(_bulletInitialPos, targetPos, timePassed / _bulletFlyTime);
                timePassed += Time.deltaTime;
                yield return null;
            }
            _bullet.gameObject.SetActive(false);
            _bullet.transform.position = _bulletInitialPos;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            MouseEnter();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            MouseExit();
        }
    }

    /// <summary>
    /// A UnityEvent with a Vector3 argument, so OnAttack listeners receive the target position.
    /// </summary>
    public class UnityVectorEvent : UnityEngine.Events.UnityEvent<Vector3> { }
}
