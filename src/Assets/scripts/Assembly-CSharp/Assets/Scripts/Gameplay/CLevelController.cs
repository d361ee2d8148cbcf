/*
 * Per-level hub that owns the player's resource stock, checks and takes prices, and signals level
 * start, resource changes and level end. It also points to the level's unit controller, bubble and
 * bonuses. Instance is a lazy singleton, set in Awake or found in the scene. Spending goes through
 * EnoughResources before RemResourceList, and each change fires OnResourceCountChange.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class CLevelController : MonoBehaviour
    {
        private const float DangerSignTime = 2f;
        private static CLevelController _instance;

        [SerializeField] private CLevelConfig _levelConfig = new CLevelConfig();
        [SerializeField] private ResourceList _resources = new ResourceList();
        [SerializeField] private CUnitController _unitController;
        [SerializeField] private BubbleController _bubble;
        [SerializeField] private BonusesController _bonusesController;
        [SerializeField] private GameObject _dangerSign;

        public GameObject WorkerTeleportPrefab;
        public InteractableObject StunInteractablePrefab;
        public InteractableObject StonedInteractablePrefab;
        public InteractableObject FrozenInteractablePrefab;
        public InteractableObject SandInteractablePrefab;
        public InteractableObject VampireInfectionPrefab;
        public InteractableObject WerewolfCursePrefab;

        private Coroutine _dangerSignCoroutine;
        private bool _finished;

        /// <summary>
        /// Falls back to a scene search when Awake has not run yet or the held object was
        /// destroyed, since Unity's bool test on a destroyed object is false.
        /// </summary>
        public static CLevelController Instance => _instance ? _instance : _instance = FindObjectOfType<CLevelController>();

        /// <summary>
        /// Calls GetComponent on every read.
        /// </summary>
        public WeatherController WeatherController => GetComponent<WeatherController>();
        public ResourceList Resources => _resources;
        public BubbleController Bubble => _bubble;
        public BonusesController BonusesController => _bonusesController;
        public UnityEvent OnLevelStarted { get; } = new UnityEvent();
        public UnityEvent OnLevelFinished { get; } = new UnityEvent();
        public UnityEvent OnResourceCountChange { get; } = new UnityEvent();
        public UnityEvent OnRoadDangerChange { get; } = new UnityEvent();
        public EnemyEvent OnEnemyDefeated { get; } = new EnemyEvent();

        private void Awake()
        {
            _instance = this;
        }

        private IEnumerator Start()
        {
            // The one-frame wait lets other components' Start methods run first, so their
            // listeners are attached before OnLevelStarted fires.
            yield return null;
            OnLevelStarted.Invoke();
        }

        public CUnitController GetUnitController()
        {
            // Falls back to the CUnitController singleton when no controller is assigned.
            return _unitController ? _unitController : CUnitController.Instance;
        }

        public CLevelConfig GetLevelConfig()
        {
            return _levelConfig;
        }

        public void AddResources(ResourceList resources)
        {
            if (resources == null)
            {
                return;
            }

            _resources.AddResourceList(resources);
            OnResourceCountChange.Invoke();
        }

        public void AddResources(ResourceList resources, Vector3 position)
        {
            AddResources(resources);
        }

        public bool EnoughResources(ResourceList resources)
        {
            // A null price counts as affordable; otherwise every entry must be covered. For
            // example, a stock of wood 3 against a price of {wood 5} gives false.
            return resources == null || resources.All(r => EnoughResource(r.Key, r.Value));
        }

        public bool EnoughResource(Sprite sprite, int count = 1)
        {
            // When the sprite has no entry, only a count of 0 or less passes. For example,
            // EnoughResource(stone) with the default count of 1 fails if there is no stone entry.
            return _resources.TryGetValue(sprite, out var have) ? have >= count : count <= 0;
        }

        public bool PayPrice(ResourceList price)
        {
            // Paying fails without changing anything if any entry falls short.
            if (!EnoughResources(price))
            {
                return false;
            }

            // A null or all-zero price succeeds without firing OnResourceCountChange.
            if (price != null && !price.IsEmpty())
            {
                _resources.RemResourceList(price);
                OnResourceCountChange.Invoke();
            }

            return true;
        }

        public void ShowDanger(Point point)
        {
            // Nothing happens when the sign or the point is null.
            if (_dangerSign == null || point == null)
            {
                return;
            }

            // A second call moves the sign and restarts its full timer, instead of letting the old
            // timer hide it early.
            if (_dangerSignCoroutine != null)
            {
                StopCoroutine(_dangerSignCoroutine);
            }

            _dangerSign.transform.position = point.Position;
            _dangerSignCoroutine = StartCoroutine(DangerSign());
        }

        private IEnumerator DangerSign()
        {
            _dangerSign.SetActive(true);
            // Waits DangerSignTime, which is 2 seconds of scaled time.
            yield return new WaitForSeconds(DangerSignTime);
            _dangerSign.SetActive(false);
        }

        public void ChangeDanger()
        {
            OnRoadDangerChange.Invoke();
        }

        public List<InteractableObject> QueryInteractableObjectsByTag(string tag, bool includeInactive)
        {
            // Scans the scene on every call. The tag is compared against InteractableObject.Tag,
            // not the Unity tag.
            return FindObjectsOfType<InteractableObject>(includeInactive).Where(io => io.Tag == tag).ToList();
        }

        internal void OnObjectiveCompleted()
        {
            // _finished lets OnLevelFinished fire at most once, and any incomplete CObjective in
            // the scene blocks it. With no objectives at all, Any is false and the level finishes.
            if (_finished || FindObjectsOfType<CObjective>().Any(o => !o.IsCompleted))
            {
                return;
            }

            _finished = true;
            OnLevelFinished.Invoke();
        }
    }
}
