using UnityEngine;

namespace game
{
    /// <summary>
    /// Panel whose Open and Close set IsCurrent and activate or deactivate the object together.
    /// </summary>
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
