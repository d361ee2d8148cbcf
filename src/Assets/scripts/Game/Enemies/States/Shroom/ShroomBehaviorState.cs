/*
 * Walks a shroom once along its patrol waypoints, stops it and turns on its PoisonCloudSpell
 * child. The cloud is looked up on entry and turned off again on exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class ShroomBehaviorState : BaseState
    {
        private readonly Shroom _shroom;
        private readonly List<Point> _path;

        private int _currentPathIndex;
        private PoisonCloudSpell _poisonCloud;

        public ShroomBehaviorState(Shroom shroom)
        {
            _shroom = shroom;
            _path = _shroom.PatrolWaypoints;
        }

        public override IEnumerator Tick()
        {
            // The index restarts at zero on each Tick, so the full path is walked again after
            // re-entry.
            _currentPathIndex = 0;

            while (_currentPathIndex < _path.Count)
            {
                yield return _shroom.CharacterController.MoveToPoint(_path[_currentPathIndex]);
                _currentPathIndex++;
            }

            _shroom.CharacterController.StopMoving();
            _poisonCloud.gameObject.SetActive(true);
        }

        public override void OnStateEnter()
        {
            // Passing true lets GetComponentInChildren find the cloud while its GameObject is
            // inactive, which it is until Tick switches it on.
            _poisonCloud = _shroom.GetComponentInChildren<PoisonCloudSpell>(true);
        }

        public override void OnStateExit()
        {
            _shroom.CharacterController.StopMoving();
            _poisonCloud.gameObject.SetActive(false);
        }
    }
}
