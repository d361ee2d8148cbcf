/*
 * A UnityEvent that passes the affected enemy to its listeners.
 */
using UnityEngine.Events;

namespace game
{
    public class EnemyEvent : UnityEvent<IEnemy>
    {
    }
}
