using UnityEngine;

namespace game
{
    /// <summary>The player's bonuses that change the level's rules.</summary>
    public class BonusesController : MonoBehaviour
    {
        [SerializeField] private float _succubusAnimationPause;

        /// <summary>Seconds added to a succubus' charm cast, giving the workers time to escape.</summary>
        public float GetSuccubusAnimationPause()
        {
            return _succubusAnimationPause;
        }
    }
}
