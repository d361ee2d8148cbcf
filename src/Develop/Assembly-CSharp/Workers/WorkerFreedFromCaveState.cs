/*
 * Flies a freed worker from its position to its home point over one second while spinning it. It
 * then restores the starting rotation, turns the worker to face, and enters the default state.
 * Entering only makes the worker visible.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class WorkerFreedFromCaveState : BaseState
    {
        private readonly IWorker _worker;

        public WorkerFreedFromCaveState(IWorker worker)
        {
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            var fromRotation = _worker.transform.rotation.eulerAngles;
            var toPos = _worker.HomePoint.Position;
            var fromPos=  _worker.transform.position;
            var elapsedTime = 0f;
            var flyTimer = 1f;
            while (elapsedTime < flyTimer)
            {
                elapsedTime += Time.deltaTime;
                // On the last frame elapsedTime can pass flyTimer. Vector3.Lerp clamps t to 1, and
                // the exact position is set again after the loop.
                _worker.CharacterController.SetCurrentPosition(Vector3.Lerp(fromPos, toPos, elapsedTime / flyTimer));
                // The yaw runs from the start angle to 1500 degrees past it and wraps with % 360.
                // For example, from y=30 at half time, Lerp gives 780 and 780 % 360 = 60.
                var y = Mathf.Lerp(fromRotation.y, fromRotation.y + 1500f, elapsedTime / flyTimer) % 360.0f;
                _worker.transform.rotation =  Quaternion.Euler(fromRotation.x, y, fromRotation.z);
                yield return null;
            }

            _worker.transform.rotation = Quaternion.Euler(fromRotation);
            _worker.CharacterController.SetCurrentPosition(toPos);
            _worker.CharacterController.RotateFace();
            _worker.ToDefaultState();
        }

        public override void OnStateEnter()
        {
            _worker.CharacterController.IsVisible = true;
        }

        
    }
}
