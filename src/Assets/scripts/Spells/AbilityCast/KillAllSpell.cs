/*
 * Deals a flat 1000 damage to each active enemy; the null-conditional call skips null entries in
 * the list.
 */
using UnityEngine;

namespace game
{
    public class KillAllSpell : MonoBehaviour
    {
        public void Activate()
        {
            foreach (var enemyController in CLevelController.Instance.GetUnitController().GetActiveEnemies())
            {
                enemyController?.DealDamage(1000);
            }
        }
    }
}
