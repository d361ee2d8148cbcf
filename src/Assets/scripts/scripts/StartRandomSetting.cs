/*
 * Gives an animator state one random speed between minSpeed and maxSpeed, chosen once in Awake and
 * written to "speed" on every entry. It also sets "transitionIndex" to 1 on every update frame of
 * the state.
 */
using UnityEngine;

namespace game
{
    public class StartRandomSetting : StateMachineBehaviour
    {
        public float minSpeed = 0.9f;
        public float maxSpeed = 1.2f;

        private float _speed;

        void Awake()
        {
            _speed = Random.Range(minSpeed, maxSpeed);
        }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetFloat("speed", _speed);
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetInteger("transitionIndex", 1);
        }
    }
}
