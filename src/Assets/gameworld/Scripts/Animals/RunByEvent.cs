/*
 * Each Run call sends the character to the waypoint nearest the current entry in pointsToRun. The
 * entry then advances until it reaches the last one, which later calls keep targeting.
 */
using System.Collections.Generic;
using UnityEngine;
using game;
using CharacterController = game.CharacterController;

public class RunByEvent : MonoBehaviour
{
    [SerializeField]
    List<Transform> pointsToRun;

    CharacterStateMachine characterStateMachine;
    CharacterController characterController;

    int index = 0;
    // Start is called before the first frame update
    void Start()
    {
        characterStateMachine = GetComponent<CharacterStateMachine>();
        characterController = GetComponent<CharacterController>();
    }

    public void Run()
    {
        var graph = GetComponent<Graph>();
        characterStateMachine.SetState(new MoveToPointState(GetComponent<CharacterController>(), CWaypoints.Instance.GetNearPoint(pointsToRun[index].position)));
        // The index stays on the last entry, so extra calls repeat the final run.
        if(index < pointsToRun.Count - 1)
        {
            index++;
        }
    }

    
}
