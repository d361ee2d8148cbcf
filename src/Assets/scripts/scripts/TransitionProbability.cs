/*
 * Holds a Probability value, 0.5 by default, on an animator state; the class has no behaviour of
 * its own.
 */
using UnityEngine;

namespace game
{
    public class TransitionProbability : StateMachineBehaviour
    {
        public float Probability = 0.5f;
    }
}
