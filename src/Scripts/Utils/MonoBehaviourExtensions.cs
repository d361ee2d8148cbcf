/*
 * Runs an action after a delay as a coroutine on the given behaviour. The wait uses scaled time,
 * and the action is lost if that object is deactivated or destroyed first.
 */
using System;
using System.Collections;
using UnityEngine;

namespace game
{
    public static class MonoBehaviourExtensions
    {
        public static void ExecAfterDelay(this MonoBehaviour mb, Action action, float delay)
        {
            mb.StartCoroutine(Delayed(action, delay));
        }

        private static IEnumerator Delayed(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }
    }
}
