using UnityEngine;

namespace game
{
    /// <summary>The mark that answers a click with its animation.</summary>
    public class HitImage : MonoBehaviour
    {
        public void OnClickAnimation()
        {
            gameObject.SetActive(true);
            GetComponent<Animator>()?.Play("click");
        }
    }
}
