/*
 * Spawns a character at this object's position and places it on the waypoint graph. Awake caches
 * the nearest waypoint as the spawn point. Each Spawn call then picks a free point close to that
 * cached waypoint.
 */
using UnityEngine;
using UnityEngine.AI;

namespace game
{
    public class WorkerSpawnPoint : MonoBehaviour
    {
        [SerializeField] private GameObject _characterToSpawn;

        private Point _spawnPoint;

        private void Awake()
        {
            _spawnPoint = CWaypoints.Instance.GetNearPoint(transform.position);
        }

        public void Spawn()
        {
            var worker = Instantiate(_characterToSpawn, transform.position, Quaternion.identity).GetComponent<IWorker>();
            // Requests a single free point near the cached waypoint and uses the first entry.
            var spawnPos = CWaypoints.Instance.GetClosestFreePointsTo(_spawnPoint, 1)[0];
            // Villagers keep their own home and idle points. Other worker types are tied to this
            // spawn point and idle at the chosen free point.
            if (worker.WorkerType != E_PEOPLE_TYPE.E_VILLAGER)
            {
                worker.HomePoint = _spawnPoint;
                worker.StayIdlePoint = spawnPos;
            }
            worker.CharacterController.SetCurrentPosition(spawnPos.Position);
        }
    }
}
