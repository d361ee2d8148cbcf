using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Shows a circle sprite in green for true and red for false, and can hide it again. The
    /// renderer must be assigned.
    /// </summary>
    public class HitCircle : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _circle;

        public void Show(bool value)
        {
            _circle.color = value ? Color.green : Color.red;
            _circle.gameObject.SetActive(true);
        }

        public void Hide()
        {
            _circle.gameObject.SetActive(false);
        }
    }
}
