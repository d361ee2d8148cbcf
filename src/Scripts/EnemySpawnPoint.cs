/*
 * Spawns enemies of EnemyPrefab at a point and keeps returned ones in a pool for reuse. Awake
 * resolves the spawn position and road waypoints. Start arranges for the spawn job to begin at
 * level start, when all activation triggers on this object fire, or when TargetWeather arrives.
 * The job spawns one enemy at once, then another after each SpawnCooldown seconds spent below
 * MaxConcurrentEnemies, until the spawn count reaches EnemiesLevelLimit. With a SpawnAnimator set,
 * enemies appear on the spawn animation's callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class EnemySpawnPoint: MonoBehaviour
    {
        public Graph MovingGraph;
        public GameObject EnemyPrefab;
        /// <summary>
        /// Checked only inside the job loop; the job's first spawn ignores it, and summoned enemies
        /// are not counted.
        /// </summary>
        public int MaxConcurrentEnemies=1;
        public float SpawnCooldown = 20f;

        /// <summary>
        /// The job loop compares this with _summonedEnemiesCount, but each job's first spawn comes
        /// before that check. A value of 0 also makes Summon do nothing.
        /// </summary>
        public int EnemiesLevelLimit=1000;
        public float StartDelay;
        public Animator SpawnAnimator;

        [HideInInspector]
        public Vector3 SpawnPoint=Vector3.zero;

        [Header("If not NONE, works only while target weather is active")]
        public WeatherTypes TargetWeather;
        public Point RoadPoint;
        public readonly EnemyEvent OnEnemySpawned = new EnemyEvent();
        /// <summary>
        /// For each MovingGraph point, the nearest road waypoint to its world position, filled in
        /// Awake.
        /// </summary>
        public readonly List<Point> MovingGraphWaypoints = new List<Point>();
        private readonly List<IEnemy> _activeEnemies = new List<IEnemy>();
        private readonly List<IEnemy> _disabledEnemies = new List<IEnemy>();
        private readonly List<GameEventTrigger> _activationTriggers = new List<GameEventTrigger>();
        private Coroutine _spawnCoroutine;

        private const string SpawnPointName = "spawn_point";
        
        /// <summary>
        /// Each regular spawn raises this and each summoned enemy lowers it. With a limit of 3, two
        /// spawns followed by a summon of two leave it at 0, so the loop allows three more regular
        /// spawns.
        /// </summary>
        private int _summonedEnemiesCount;
        /// <summary>
        /// Grows only on frames with fewer active enemies than MaxConcurrentEnemies, and is kept
        /// across job restarts.
        /// </summary>
        private float _timeFromLastSpawn;
        /// <summary>
        /// Makes StartDelay apply only to the first job run.
        /// </summary>
        private bool _isFirstStart = true;
        
        
        
        public void PutEnemyBackToPool(IEnemy enemy)
        {
            // Enemies never added to _activeEnemies, such as summoned ones, are destroyed instead
            // of pooled.
            if (_activeEnemies.Contains(enemy))
            {
                _activeEnemies.Remove(enemy);
                enemy.CharacterController.gameObject.SetActive(false);
                _disabledEnemies.Add(enemy);
            }

            else
            {
                Destroy(enemy.CharacterController.gameObject);
            }
        }

        private WeatherController _weatherController;

        /// <summary>
        /// Once StopSpawnJob sets this, neither triggers nor weather can restart the job.
        /// </summary>
        private bool _spawnerStopped;

        public void StartSpawnJob()
        {
            if (_spawnerStopped)
            {
                return;
            }
            
            StopSpawnCoroutine();
            _spawnCoroutine = StartCoroutine(SpawnPointJob());
        }

        public void Summon(GameObject prefab, int count)
        {
            if (EnemiesLevelLimit == 0) return;

            StartCoroutine(SummonCoroutine(prefab, count));
        }

        IEnumerator SummonCoroutine(GameObject prefab, int count)
        {
            while (count > 0)
            {
                _summonedEnemiesCount--;
                // Summoned enemies are always new instances, reset and marked before Spawn, one
                // per second.
                var enemy = Instantiate(prefab).GetComponent<IEnemy>();
                enemy.Reset();
                enemy.IsSummoned = true;
                enemy.Spawn(this);
                count--;
                yield return new WaitForSeconds(1);
            }
        }

        public void StopSpawnJob()
        {
            StopSpawnCoroutine();
            _spawnerStopped = true;
        }

        private void StopSpawnCoroutine()
        {
            if (_spawnCoroutine != null)
            {
                StopCoroutine(_spawnCoroutine);
                // Removing the callback keeps a job stopped mid-animation from still spawning.
                if (SpawnAnimator != null) SpawnAnimator.GetComponent<AnimationCallback>().CallbackEvent.RemoveListener(SpawnEnemy);
            }
        }

        private void Awake()
        {
            var spawnPointTransform = transform.Find(SpawnPointName);
            // A child named spawn_point gives the position; otherwise the object's own position is
            // used.
            SpawnPoint = spawnPointTransform?.transform.position ?? transform.position;

            RoadPoint = CWaypoints.Instance.GetNearPoint(SpawnPoint);

            MovingGraph.Points.ForEach(point =>
                MovingGraphWaypoints.Add(CWaypoints.Instance.GetNearPoint(MovingGraph.transform.TransformPoint(point.Point))));
        }

        void Start()
        {
            _weatherController = CLevelController.Instance.WeatherController;
            
            _activationTriggers.AddRange(GetComponents<GameEventTrigger>());
            _activationTriggers.ForEach(t =>
            {
                t.OnTriggerActivated.AddListener(OnActivationTrigger);
                t.Init();
            });

            if (TargetWeather != WeatherTypes.NONE)
            {
                _weatherController.OnWeatherChange.AddListener(OnWeatherChanged);
            }
            
            // Only a spawner with no triggers and no target weather starts with the level.
            if (_activationTriggers.Count == 0 && TargetWeather == WeatherTypes.NONE)
            {
                CLevelController.Instance.OnLevelStarted.AddListener(StartSpawnJob);
            }
        }

        void OnActivationTrigger()
        {
            // With a target weather set, trigger activation starts the job only while that weather
            // is active.
            if (TargetWeather != WeatherTypes.NONE && TargetWeather != _weatherController.ActiveWeather)
                return;

            if (_activationTriggers.All(t => t.CheckIfTriggered()))
            {
                StartSpawnJob();
            }
        }

        void OnWeatherChanged(WeatherTypes weatherType)
        {
            // All returns true on an empty trigger list, so a weather-only spawner reacts to every
            // weather change.
            if (!_activationTriggers.All(t => t.CheckIfTriggered())) return;
            
            if (weatherType == TargetWeather)
            {
                StartSpawnJob();
            }
            else
            {
                StopSpawnCoroutine();
                // Only active enemies are recalled; the list itself is not changed here.
                _activeEnemies.ForEach(e => e.MoveBackToSpawnPoint());
            }
        }

        IEnumerator SpawnPointJob()
        {
            if (StartDelay > 0 && _isFirstStart)
            {
                _isFirstStart = false;
                yield return new WaitForSeconds(StartDelay);
            }

            // Each run's first spawn happens at once, without cooldown or the concurrency check.
            yield return SpawnEnemyCoroutine();

            while (_summonedEnemiesCount < EnemiesLevelLimit)
            {
                if (_activeEnemies.Count < MaxConcurrentEnemies)
                {
                    _timeFromLastSpawn += Time.deltaTime;
                    if (_timeFromLastSpawn >= SpawnCooldown)
                    {
                        _timeFromLastSpawn = 0;
                        yield return SpawnEnemyCoroutine();
                    }
                }

                yield return null;
            }
        }

        private IEnumerator SpawnEnemyCoroutine()
        {
            if (SpawnAnimator != null)
            {
                var animationCallback = SpawnAnimator.GetComponent<AnimationCallback>().CallbackEvent;
                // Enemies spawn from the animation callback, one per callback fired while
                // subscribed.
                animationCallback.AddListener(SpawnEnemy);

                SpawnAnimator.Play("Spawn");
                // One frame is skipped so the state info reflects the newly played state before
                // normalizedTime is read.
                yield return null;

                while (SpawnAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
                {
                    yield return null;
                }

                animationCallback.RemoveListener(SpawnEnemy);
                yield break;
            }


            SpawnEnemy();
            yield return null;
        }

        void SpawnEnemy()
        {
            Debug.Log("SpawnEnemyCalled");
            IEnemy enemy = NewEnemy();
            _activeEnemies.Add(enemy);
            _summonedEnemiesCount++;
            OnEnemySpawned.Invoke(enemy);
            enemy.Spawn(this);
        }

        IEnemy NewEnemy()
        {
            // An empty pool creates a fresh instance; otherwise the first disabled enemy is reset
            // and reused.
            if (_disabledEnemies.Count <= 0)
            {
                return Instantiate(EnemyPrefab).GetComponent<IEnemy>();
            }

            var enemy = _disabledEnemies.First();
            _disabledEnemies.Remove(enemy);
            enemy.Reset();
            return enemy;
        }
    }
}
