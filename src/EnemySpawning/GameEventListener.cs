/*
 * Raises OnTrigger whenever any trigger in Subscribtions activates; the subscriptions are made
 * once in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class GameEventListener : MonoBehaviour
    {
        public List<GameEventTrigger> Subscribtions;
        public UnityEvent OnTrigger;

        void Awake()
        {
            foreach (var sub in Subscribtions)
            {
                sub.OnTriggerActivated.AddListener(()=>OnTrigger.Invoke());
            }
        }
    }
}
