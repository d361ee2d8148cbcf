/*
 * Runs a short cutscene: it hides the fade-in sprites, walks the character to a target and waits
 * until it stands idle, then plays a magic animation while sprites fade, enables objects after a
 * second and finally deactivates its own object.
 */
using game;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(game.CharacterController))]
public class CutsceneCharMoover : MonoBehaviour
{
    [SerializeField] float timeToMagic = 2f;
    [SerializeField] List<SpriteRenderer> objectsToFadeIn = new List<SpriteRenderer>();
    [SerializeField] List<SpriteRenderer> objectsToFadeOut = new List<SpriteRenderer>();
    [SerializeField] List<GameObject> objectsToEnable = new List<GameObject>();
    [SerializeField] Transform moveToObject;

    game.CharacterController characterController;

    void Start()
    {
        characterController = GetComponent<game.CharacterController>();
        // A zero-duration fade makes the fade-in sprites transparent at once, so FadeObjects can
        // later bring them to full opacity.
        objectsToFadeIn.ForEach(sr => sr.DOFade(0f, 0f));
        StartCoroutine(MoovingRoutine());
    }

    IEnumerator MoovingRoutine()
    {
        yield return null;
        characterController.SetMoveToPointState(moveToObject);
        // Polls every frame until the state machine reaches StandIdleState, which this routine
        // treats as the end of the walk.
        while (characterController.StateMachine.CurrentState.GetType() != typeof(StandIdleState))
            yield return null;
        characterController.SetDirection(transform.position - CommonIncludes.PlaneForwardDirection, false);
        characterController.Animator.Play("magic");
        FadeObjects();
        StartCoroutine(DoWithDelay(() => { objectsToEnable.ForEach(go => go.SetActive(true)); }, 1f));
        // Realtime waits ignore Time.timeScale, so the sequence still runs while the game is
        // paused.
        yield return new WaitForSecondsRealtime(timeToMagic);
        gameObject.SetActive(false);
        yield return null;
    }

    IEnumerator DoWithDelay(System.Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        action.Invoke();
        yield return null;
    }

    void FadeObjects()
    {
        objectsToFadeIn.ForEach(sr => sr.DOFade(1f, 3f));
        objectsToFadeOut.ForEach(sr => sr.DOFade(0f, 3f));
    }
}
