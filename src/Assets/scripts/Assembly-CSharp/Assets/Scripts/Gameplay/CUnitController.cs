/*
 * Scene-wide registry of workers and active enemies, plus a queue of targets waiting for a worker.
 * AddWorkerTarget queues a target, and DispatchOrders, which runs on each add and every Update,
 * gives each queued target to the first free worker of the type it asks for. Lookups first prune
 * entries whose Unity object was destroyed (and, for enemies, deactivated), then return copies.
 * Zone queries measure distance in the XY plane only.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class CUnitController : MonoBehaviour
    {
        private static CUnitController _instance;

        [SerializeField] private Transform _door;

        private readonly List<IWorker> _workers = new List<IWorker>();
        private readonly List<IEnemy> _enemies = new List<IEnemy>();
        private readonly List<IWorkerTarget> _orders = new List<IWorkerTarget>();
        private ResourcesDropPoint _baseResourceDropPoint;

        public static CUnitController Instance => _instance ? _instance : _instance = FindObjectOfType<CUnitController>();

        /// <summary>
        /// Uses the road point nearest the door, or nearest this object when no door is set, and
        /// recomputes it on each read.
        /// </summary>
        public Point DoorPoint => CWaypoints.Instance.GetNearPoint(_door != null ? _door.position : transform.position);

        /// <summary>
        /// Built once on first use; later changes to the door do not move it.
        /// </summary>
        public ResourcesDropPoint BaseResourceDropPoint =>
            _baseResourceDropPoint ??= new ResourcesDropPoint(DoorPoint);

        public UnityEvent OnWorkersCountChange { get; } = new UnityEvent();

        private void Awake()
        {
            _instance = this;
        }

        private void Update()
        {
            DispatchOrders();
        }

        public ResourcesDropPoint GetResourceDropPoint(ResourceList bag)
        {
            // Scans the scene on every call. The first unblocked building that can take the bag
            // wins, and otherwise the base drop point at the door is used.
            var building = FindObjectsOfType<YankeeBuilding>().FirstOrDefault(b => !b.IsBlocked && b.CanTakeResources(bag));
            return building != null ? building.ResourcesDropPoint : BaseResourceDropPoint;
        }

        public void RegisterWorker(IWorker worker)
        {
            // A duplicate registration is ignored and fires no event.
            if (_workers.Contains(worker))
            {
                return;
            }

            _workers.Add(worker);
            OnWorkersCountChange.Invoke();
        }

        public void UnregisterWorker(IWorker worker)
        {
            if (_workers.Remove(worker))
            {
                OnWorkersCountChange.Invoke();
            }
        }

        public List<IWorker> GetWorkers()
        {
            // Drops destroyed workers and any worker that is not a UnityEngine.Object.
            _workers.RemoveAll(w => !(w is Object o) || !o);
            return new List<IWorker>(_workers);
        }

        public List<IWorker> GetWorkers(E_PEOPLE_TYPE type)
        {
            return GetWorkers().FindAll(w => w.WorkerType == type);
        }

        public List<T> GetWorkersByInterface<T>()
        {
            return GetWorkers().OfType<T>().ToList();
        }

        public IWorker GetWorkerByType(E_PEOPLE_TYPE type)
        {
            return GetWorkers(type).FirstOrDefault();
        }

        public IWorker GetFreeWorkerByType(E_PEOPLE_TYPE type)
        {
            // Only AbstractWorker instances can count as free.
            return GetWorkers(type).FirstOrDefault(w => w is AbstractWorker a && a.IsFree());
        }

        public List<IWorker> GetAllWorkersInZone(Vector3 center, float radius)
        {
            return GetWorkers().FindAll(w => InZone(w.transform.position, center, radius));
        }

        public List<IWorker> GetWorkersInZone(Vector3 center, float radius, E_PEOPLE_TYPE type)
        {
            return GetAllWorkersInZone(center, radius).FindAll(w => w.WorkerType == type);
        }

        public List<T> GetWorkersInZoneWithInterface<T>(Vector3 center, float radius)
        {
            return GetAllWorkersInZone(center, radius).OfType<T>().ToList();
        }

        public void AddActiveEnemy(IEnemy enemy)
        {
            if (!_enemies.Contains(enemy))
            {
                _enemies.Add(enemy);
            }
        }

        public void RemoveActiveEnemy(IEnemy enemy)
        {
            _enemies.Remove(enemy);
        }

        /// <summary>A copy: callers remove enemies while they go through it. Pooled (inactive) enemies leave it.</summary>
        public List<IEnemy> GetActiveEnemies()
        {
            _enemies.RemoveAll(e => !(e is Component c) || !c || !c.gameObject.activeInHierarchy);
            return new List<IEnemy>(_enemies);
        }

        public List<IEnemy> GetEnemiesInAZone(Vector3 center, float radius)
        {
            return GetActiveEnemies().FindAll(e => InZone(e.CharacterController.transform.position, center, radius));
        }

        /// <summary>
        /// Enemy changes fire no event.
        /// </summary>
        public void AddWorkerTarget(IWorkerTarget target)
        {
            if (!_orders.Contains(target))
            {
                _orders.Add(target);
            }

            // Dispatches at once, so a free worker takes the target without waiting for the next
            // frame.
            DispatchOrders();
        }

        public void RemoveWorkerTarget(IWorkerTarget target)
        {
            _orders.Remove(target);
        }

        private void DispatchOrders()
        {
            // Loops over a copy because entries are removed inside the loop.
            foreach (var order in _orders.ToList())
            {
                // Inactive targets are dropped instead of being kept waiting.
                if (!order.gameObject.activeInHierarchy)
                {
                    _orders.Remove(order);
                    continue;
                }

                // A target that is not an InteractableObject must be an IEnemy, because the cast
                // throws otherwise.
                var type = order is InteractableObject io ? io.RequiredWorkerType : ((IEnemy) order).Config.CanBeTargetedBy;
                // A CarpetWorker only takes targets on the object of its own workplace.
                var worker = GetWorkers(type).OfType<AbstractWorker>().FirstOrDefault(w =>
                    w.IsFree() && (!(w is CarpetWorker carpet) || carpet.WorkplaceController.gameObject == order.gameObject));
                if (worker != null)
                {
                    // A target with no free worker stays queued and is tried again on the next
                    // Update.
                    _orders.Remove(order);
                    worker.AddTarget(order);
                }
            }
        }

        private static bool InZone(Vector3 position, Vector3 center, float radius)
        {
            // Converting to Vector2 drops z. For example, (3, 4, 10) measured from the origin is 5
            // away, so it is inside radius 5.
            return Vector2.Distance(position, center) <= radius;
        }
    }
}
