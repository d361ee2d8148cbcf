using UnityEngine;

namespace game
{
    /// <summary>
    /// Activates its own object and plays the "click" state on its Animator.
    /// </summary>
    public class HitImage : MonoBehaviour
    {
        public void OnClickAnimation()
        {
            gameObject.SetActive(true);
            GetComponent<Animator>()?.Play("click");
        }
    }
}
