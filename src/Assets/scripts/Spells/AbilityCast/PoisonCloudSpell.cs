/*
 * Runs a repeating poison cloud: a timer fills a progress bar over CycleLength seconds, then plays
 * particles and a sound, raises OnPoisonCloudStarted and slows workers within AttackRadius. A
 * radar sprite sized to the attack diameter shows only while the mouse hovers the parent
 * interactable.
 */
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class PoisonCloudSpell : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _poisonParticles;
        [SerializeField] private CProgressBar _progressBar;
        [SerializeField] private SpriteRenderer _radarImage;

        public float CycleLength = 25f;
        public float SlowDuration = 15f;
        public float AttackRadius = 1.5f;

        public UnityEvent OnPoisonCloudStarted = new UnityEvent();

        private float _timePassed;

        /// <summary>
        /// Keeps the radar preview sized in the editor; with AttackRadius 1.5 and a sprite one unit
        /// wide, the scale is 3, matching the 3-unit diameter.
        /// </summary>
        private void OnValidate()
        {
            if (_radarImage.sprite == null) return;
            _radarImage.transform.localScale =
                new Vector3(2 * AttackRadius / _radarImage.sprite.bounds.size.x,
                    2 * AttackRadius / _radarImage.sprite.bounds.size.y, 1f);
        }

        private void Start()
        {
            _radarImage.transform.localScale =
                new Vector3(2 * AttackRadius / _radarImage.sprite.bounds.size.x,
                    2 * AttackRadius / _radarImage.sprite.bounds.size.y, 1f);
            _radarImage.gameObject.SetActive(false);
            // Needs an IMouseEvents component on this object or a parent, or the listener setup
            // throws.
            var mec = GetComponentInParent<Interactable.IMouseEvents>();
            mec.OnMouseEnterInteraction.AddListener(() =>
            {
                _radarImage.gameObject.SetActive(true);
            });
            mec.OnMouseExitInteraction.AddListener(() =>
            {
                _radarImage.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Resetting here makes re-enabling start a fresh full cycle.
        /// </summary>
        private void OnDisable()
        {
            _timePassed = 0f;
        }

        private void Update()
        {
            _timePassed += Time.deltaTime;
            // Fill is the elapsed fraction, e.g. 12.5 of 25 seconds gives 0.5.
            _progressBar.FillPercentAmount(_timePassed / CycleLength);
            if (_timePassed < CycleLength) return;
           
            // Time past CycleLength is dropped, not carried into the next cycle.
            _timePassed = 0f;
            PoisonCloud();
        }

        private void PoisonCloud()
        {
            OnPoisonCloudStarted.Invoke();
            _poisonParticles.Play();
            GameController.Instance.GetSoundManager().PlayOneShotSound("poison_cloud");
            // Only people of type E_WORKER within AttackRadius of this position are slowed, each
            // for SlowDuration seconds.
            CLevelController.Instance.GetUnitController().GetWorkersInZone(transform.position, AttackRadius, E_PEOPLE_TYPE.E_WORKER).ForEach(w =>
            {
                w.CharacterController.ApplyEffect(new SlowEffect(w.CharacterController, SlowDuration, 50f));
            });
        }
    }
}
