/*
 * The contract CEnemy fulfils for the rest of the game: access to its character, config and
 * events, patrol data, spawning and pooling, damage and fighting, death as a coroutine, worker
 * arrival, targetability and freezing.
 */
using System.Collections;
using System.Collections.Generic;

namespace game
{
    public interface IEnemy
    {
        CharacterController CharacterController { get; }
        EnemyConfig Config { get; }
        MouseEvents MouseEvents { get; }
        EnemyEvent OnDefeated { get; }
        EnemySpawnPoint SpawnPoint { get; }
        List<Point> PatrolWaypoints { get; }
        int PatrolIndex { get; set; }
        bool IsSummoned { get; set; }
        float CurrentHp { get; }
        void GoToMainState();
        void Reset();
        void Spawn(EnemySpawnPoint spawnPoint);
        void MoveBackToSpawnPoint();
        void DealDamage(float damage);
        void FightWith(CharacterController character);
        IEnumerator DeathProcessor();
        void OnWorkerArrived(IWorker worker);
        bool CanBeTarget();
        void Freeze(float time);
    }
}
