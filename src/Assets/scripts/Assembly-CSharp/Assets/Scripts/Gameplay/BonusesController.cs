using UnityEngine;

namespace game
{
    /// <summary>
    /// Holds one serialized pause length for the succubus animation and hands it out through a
    /// getter.
    /// </summary>
    public class BonusesController : MonoBehaviour
    {
        [SerializeField] private float _succubusAnimationPause;

        public float GetSuccubusAnimationPause()
        {
            return _succubusAnimationPause;
        }
    }
}
