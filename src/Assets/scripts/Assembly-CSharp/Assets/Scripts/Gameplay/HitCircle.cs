using UnityEngine;

namespace Utils
{
    /// <summary>The circle around a place under the mouse: green where it can be used, red where not.</summary>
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
