using UnityEngine;
using UnityEngine.Events;

namespace game
{
    /// <summary>Relays an animation event (the clip calls Callback) to its listeners.</summary>
    public class AnimationCallback : MonoBehaviour
    {
        public UnityEvent CallbackEvent = new UnityEvent();

        public void Callback()
        {
            CallbackEvent.Invoke();
        }
    }
}
