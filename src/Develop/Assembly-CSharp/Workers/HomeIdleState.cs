/*
 * Rests a worker at home. On entry it halts the worker, turns it to its home facing and, when the
 * config says it is not visible at home, hides it and plays the entry sound. Exit always makes it
 * visible again.
 */
using UnityEngine;

namespace game
{
    public class HomeIdleState : BaseState
    {
        private readonly IWorker _worker;

        public HomeIdleState(IWorker worker)
        {
            _worker = worker;
        }

        public override void OnStateEnter()
        {
            _worker.CharacterController.StopMoving();

            // Magic-book workers take a fixed rotation and position from MagicBookWorker instead
            // of RotateFace. If the cast fails, the worker is neither turned nor placed.
            if (_worker.WorkerType == E_PEOPLE_TYPE.E_MAGIC_BOOK)
            {
                var worker = _worker as MagicBookWorker;
                if (worker != null)
                {
                    _worker.CharacterController.SetDirection(worker.BookHomeRotation);
                    _worker.CharacterController.SetCurrentPosition(worker.BookHomePos);
                }
            }
            else
                _worker.CharacterController.RotateFace();

            if (!_worker.Config.VisibleAtHomePoint)
            {
                _worker.CharacterController.IsVisible = false;
                GameController.Instance.GetSoundManager().PlayOneShotSound("worker_in");
            }
        }

        public override void OnStateExit()
        {
            _worker.CharacterController.IsVisible = true;
        }
    }
}
