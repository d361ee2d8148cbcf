/*
 * Plays the optional "awake" animation on a worker and then returns it to its default state; a
 * worker whose animator lacks that state goes straight to default after one frame.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class AwakeAnimationState : BaseState
    {
        private static readonly int Awakening = Animator.StringToHash("awake");

        private float _duration;
        private readonly IWorker _worker;

        public AwakeAnimationState(IWorker worker)
        {
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            yield return null;
            if (_worker.CharacterController.Animator.HasState(0, Awakening))
            {
                _worker.CharacterController.RotateFace();
                _worker.CharacterController.Animator.Play(Awakening);

                // Waiting a frame lets the animator switch to the new state before normalizedTime
                // is read, so the loop below measures the awake clip and not the previous one.
                yield return null;

                // normalizedTime reaches 1 at the end of one full play of the clip.
                while (_worker.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                {
                    yield return null;
                }
            }

            _worker.ToDefaultState();
        }
    }
}
