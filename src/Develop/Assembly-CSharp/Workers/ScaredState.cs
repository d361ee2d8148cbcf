/*
 * Makes a frightened worker run toward home for about one second, then returns it to its default
 * state. Entering stops it, sets run speed, turns on the scared effect and animator flag, marks it
 * as recently scared and plays a sound. Exit turns the effect and flag off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class ScaredState : BaseState
    {
        private const float  ScaredTime= 1f;
        private float _timePassed = 0;
        private readonly IWorker _worker;

        private static readonly int IsScared = Animator.StringToHash("IsScared");

        public ScaredState(IWorker worker)
        {
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            yield return null;
            var roadToHome = CWaypoints.Instance.GetPath(_worker.transform.position, _worker.HomePoint);
            var i = 0;
            // The time limit is checked only between waypoints, because each MoveToPoint runs to
            // completion. For example, with endTime at 10.0, a leg started at 9.9 that takes 0.5 s
            // stops the worker at 10.4. The loop also ends when the path runs out.
            var endTime = Time.timeSinceLevelLoad + ScaredTime;
            while (Time.timeSinceLevelLoad < endTime && i < roadToHome.Count)
            {
                yield return _worker.CharacterController.MoveToPoint(roadToHome[i]);
                i++;
            }

            _worker.CharacterController.StopMoving();
            _worker.ToDefaultState();
        }

        public override void OnStateEnter()
        {
            _worker.CharacterController.StopMoving();
            _worker.SetSpeedMode(WorkerSpeedMode.RUN);
            _worker.CharacterController.SetEffectByName(CharacterController.ParticleEffects.SCARED, true );
            _worker.CharacterController.Animator.SetBool(IsScared, true );
            ((IScare)_worker).WasScaredRecently = true;
            GameController.Instance.GetSoundManager().PlayOneShotSound("worker_scared");
        }

        public override void OnStateExit()
        {
            _worker.CharacterController.Animator.SetBool(IsScared, false  );
            _worker.CharacterController.SetEffectByName(CharacterController.ParticleEffects.SCARED, false );
        }
    }
}
