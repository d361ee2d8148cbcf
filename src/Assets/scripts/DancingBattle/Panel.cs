using UnityEngine;

namespace game
{
    /// <summary>A UI panel: open, it is the current one until it is closed.</summary>
    public class Panel : MonoBehaviour
    {
        public bool IsCurrent { get; private set; }

        public void Open()
        {
            IsCurrent = true;
            gameObject.SetActive(true);
        }

        public void Close()
        {
            IsCurrent = false;
            gameObject.SetActive(false);
        }
    }
}
