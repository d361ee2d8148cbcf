/*
 * Each time a state completes, this Sphinx variant starts moving to its next waypoint and passes
 * invisibleOnArrive along. Once the last waypoint is used it stops advancing.
 */
using game;
using UnityEngine;

public class CowBlocker : Sphinx
{
    [SerializeField] 
    bool invisibleOnArrive;
    
    protected override void OnStateCompleted()
    {
        if (_currentWaypointIndex < MoveWaypoints.Count)
        {
            Animator.SetTrigger("StartMoving");
            StateMachine.SetState(new MoveToPointState(this, MoveWaypoints[_currentWaypointIndex], invisibleOnArrive: invisibleOnArrive));

            _currentWaypointIndex++;
        }
    }
}
