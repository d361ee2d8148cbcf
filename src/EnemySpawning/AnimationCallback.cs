/*
 * Re-raises a parameterless Callback call, such as one from an animation event, as CallbackEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class AnimationCallback : MonoBehaviour
    {
        public UnityEvent CallbackEvent = new UnityEvent();

        public void Callback()
        {
            CallbackEvent.Invoke();
        }
    }
}
