/*
 * Picks a weighted random transition each time the animator state is entered. Awake turns
 * TransitionProbabilities into running totals. OnState draws a number below the total and writes
 * the 1-based index of the first total above it to "transitionIndex". An empty list writes
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class RandomNextAnimation : StateMachineBehaviour
    {
        public List<float> TransitionProbabilities = new List<float>();

        private float[] _probabilitiesSum;

        private int _count;

        void Awake()
        {
            _count = TransitionProbabilities.Count;
            if (_count <= 0)
            {
                return;
            }

            // Weights [0.2, 0.3, 0.5] become [0.2, 0.5, 1.0]; a draw of 0.4 selects index 1, which
            // is written as 2.
            _probabilitiesSum = new float[_count];
            _probabilitiesSum[0] = TransitionProbabilities[0];
            for (int i = 1; i < _count; i++)
            {
                _probabilitiesSum[i] = _probabilitiesSum[i - 1] + TransitionProbabilities[i];
            }
        }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            OnState(animator);
        }

        private void OnState(Animator animator)
        {
            if (_count <= 0)
            {
                return;
            }

            float rand = Random.Range(0f, _probabilitiesSum[_count - 1]);
            // This fallback covers a draw equal to the total, which the float Random.Range can
            // return.
            int idx = _count - 1;
            for (int i = 0; i < _count; i++)
            {
                if (rand < _probabilitiesSum[i])
                {
                    idx = i;
                    break;
                }
            }

            animator.SetInteger("transitionIndex", idx + 1);
        }
    }
}
