/*
 * A one-time bear patrol. While it walks PatrolWaypoints in order, the bear cannot be interacted
 * with and has zero danger weight. After the last point it stops, becomes interactable with danger
 * weight 1 and enables its stun zone. While the state is active, the zone's start-animation event
 * makes the bear roar; on exit the zone is reset, hidden and unsubscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class BearBehaviorState : BaseState
    {
        private readonly Bear _bear;
        private readonly List<Point> _path;
        private int _currentPathIndex;
        private PoisonCloudSpell _poisonCloud;
        private Interactable.InteractableObject _bearIo;
        private StunZoneSpell _stunZone;
        
        public BearBehaviorState(Bear bear)
        {
            _bear = bear;
            _path = _bear.PatrolWaypoints;
            _bearIo = _bear.GetComponent<Interactable.InteractableObject>();
            // Passing true includes inactive children, which is needed because the zone stays
            // disabled until the patrol ends.
            _stunZone = _bear.GetComponentInChildren<StunZoneSpell>(true);
        }

        public override IEnumerator Tick()
        {
            _bearIo.DisableInteracation();
            _bearIo.DangerWeight = 0;
            // Resetting the index makes a new run of Tick start from the first waypoint. With an
            // empty path the bear goes straight to arming.
            _currentPathIndex = 0;
            
            while (_currentPathIndex < _path.Count)
            {
                yield return _bear.CharacterController.MoveToPoint(_path[_currentPathIndex], false);
                _currentPathIndex++;
            }

            _bear.CharacterController.StopMoving();

            _bearIo.EnableInteracation();
            _stunZone.gameObject.SetActive(true);
            _bearIo.DangerWeight = 1;

        }

        private void OnStunActivation()
        {
            _bear.CharacterController.PlayAnimation("roar");
        }

        public override void OnStateEnter()
        {
            _stunZone.StartAnimationEvent.AddListener(OnStunActivation);
        }
        
        public override void OnStateExit()
        {
            _stunZone.Reset();
            _stunZone.gameObject.SetActive(false);
            // This pairs with the AddListener in OnStateEnter, so entering the state again does
            // not add a second roar handler.
            _stunZone.StartAnimationEvent.RemoveListener(OnStunActivation);
        }
    }
}
