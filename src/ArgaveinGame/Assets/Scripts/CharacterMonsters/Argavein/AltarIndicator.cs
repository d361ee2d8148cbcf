using UnityEngine;

namespace game
{
    /// <summary>An altar's state mark: broken (to repair), blocked (silenced) or working.</summary>
    public class AltarIndicator : MonoBehaviour
    {
        [SerializeField] private GameObject _brokenMark;
        [SerializeField] private GameObject _blockedMark;

        public bool IsBroken { get; private set; }
        public bool IsBlocked { get; private set; }

        public void Break()
        {
            IsBroken = true;
            _brokenMark?.SetActive(true);
        }

        public void Block()
        {
            IsBlocked = true;
            _blockedMark?.SetActive(true);
        }

        public void Unblock()
        {
            IsBlocked = false;
            _blockedMark?.SetActive(false);
        }
    }
}
