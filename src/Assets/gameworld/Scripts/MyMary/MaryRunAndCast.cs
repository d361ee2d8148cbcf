/*
 * RunAndCast starts a coroutine that shows the image and walks the character to castPoint. After
 * it stands idle, the character is faced using its position minus
 * CommonIncludes.PlaneForwardDirection and plays "magic". Two real-time seconds later it walks
 * back to startPoint, and the image is hidden once the character is idle again.
 */
using System.Collections;
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.Events;
using CharacterController = game.CharacterController;

public class MaryRunAndCast : MonoBehaviour
{
    [SerializeField]
    Transform startPoint;
    [SerializeField]
    Transform castPoint;
    [SerializeField]
    GameObject image;

    CharacterController characterController;
    
    
    void Start()
    {
        characterController = GetComponent<CharacterController>();
        
        image.SetActive(false);
    }
    
    public void RunAndCast()
    {
        StartCoroutine(MoovingRoutine());
    }

    IEnumerator MoovingRoutine()
    {
        yield return null;
        
        image.SetActive(true);
        
        characterController.SetMoveToPointState(castPoint);
        
        // Polls every frame, treating a switch to StandIdleState as arrival at the point.
        while (characterController.StateMachine.CurrentState.GetType() != typeof(StandIdleState))
            yield return null;

        characterController.SetDirection(transform.position - CommonIncludes.PlaneForwardDirection);
        characterController.Animator.Play("magic");
        
        yield return new WaitForSecondsRealtime(2f);
        
        characterController.SetMoveToPointState(startPoint);
        
        while (characterController.StateMachine.CurrentState.GetType() != typeof(StandIdleState))
            yield return null;
        
        image.SetActive(false);
        
        yield return null;
    }
}
