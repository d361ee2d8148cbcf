/*
 * Grants a resource to the level at a fixed period while generation is active, and shows the
 * elapsed time on a child progress bar. Update adds up frame time; each time it reaches Period, it
 * adds ResCount of ResSprite at this position, may report award progress, and resets the timer.
 * When IsLimited is true, a remaining budget starting at ResLimit caps and shrinks each grant.
 * When the budget reaches zero, the component is exhausted: it raises OnResExhausted and keeps the
 * bar hidden from then on.
 */
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game {
    public class ResourcesPerSecond : MonoBehaviour {
        public float Period;
        public Sprite ResSprite;
        public int ResCount;
        public bool ActiveOnStart;
        public AwardCollectableType AwardCollectableType;
        public bool IsLimited = false;
        public int ResLimit = 100;
        public UnityEvent OnResExhausted;
        public InteractableObject BubbleInfoOwner;
        
        private CLevelController _levelController;
        private CProgressBar _progressBar;
        private float _timePassed;
        private bool _isExhausted;
        /// <summary>
        /// This is the remaining budget. Bubble info shows it even when IsLimited is false, and in
        /// that case it stays at ResLimit.
        /// </summary>
        private int _currentResLimit;

        public bool IsResGenerationActive { get; set; }

        private void Start() {
            _currentResLimit = ResLimit;
            _levelController = CLevelController.Instance;
            _progressBar = GetComponentInChildren<CProgressBar>(true);
            if (BubbleInfoOwner != null) {
                BubbleInfoOwner.CollectBubbleInfoDelegates.Add(AddBubbleInfo);
            }
            if (ActiveOnStart) {
                IsResGenerationActive = true;
            }
        }

        private void AddBubbleInfo(BubbleInfo info) {
            info.IncomeRes = new ResourceList() { {ResSprite, _currentResLimit} };
        }

        private void Update() {
            // The bar follows isOn every frame, so setting IsResGenerationActive shows or hides it
            // without further calls.
            var isOn = !_isExhausted && IsResGenerationActive;
            _progressBar.gameObject.SetActive(isOn);
            if (!isOn) {
                return;
            }
            _timePassed += Time.deltaTime;
            // The timer is reset to 0 rather than reduced by Period, so time beyond the period is
            // dropped and at most one grant happens per frame.
            if (_timePassed >= Period) {
                // Example: ResCount 30 with a limit of 100 grants 30, 30, 30 and then 10, after
                // which the budget is 0 and Exhaust runs.
                var count = IsLimited ? Mathf.Min(ResCount, _currentResLimit) : ResCount;
                _levelController.AddResources(new ResourceList { { ResSprite, count } }, transform.position);
                if (AwardCollectableType != AwardCollectableType.NONE) {
                    GameController.Instance.GetAwardsController().AddAwardCollectableProgress(AwardCollectableType, count);
                }
                
                _timePassed = 0;
                if (IsLimited) {
                    _currentResLimit -= count;
                    if (_currentResLimit <= 0) {
                        Exhaust();
                    }
                }
            }
            // On a granting frame the timer has just been reset, so the bar shows empty.
            _progressBar.FillPercentAmount(_timePassed / Period);
        }

        private void Exhaust() {
            _isExhausted = true;
            OnResExhausted.Invoke();
            _progressBar.gameObject.SetActive(false);
        }

        private void OnEnable() {
            // Once exhausted, enabling or disabling the object leaves the bar hidden.
            if (_isExhausted) {
                return;
            }

            // OnEnable can run before Start, so the bar is looked up here if it is not yet cached.
            if (_progressBar == null) {
                _progressBar = GetComponentInChildren<CProgressBar>(true);
            }

            _progressBar.gameObject.SetActive(true);
        }

        private void OnDisable() {
            if (_isExhausted) {
                return;
            }

            _progressBar.gameObject.SetActive(false);
        }
    }
}
