/*
 * Runs a repeating timed cycle from level start. When the countdown ends, Mary runs and casts, and
 * after animationTime one of two ability events fires, alternating between them, before the next
 * countdown begins. The countdown pauses while quest work runs, and the timer hides when all
 * states finish or DisableMary is called.
 */
using System.Collections;
using System.Collections.Generic;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

public class MarysCastleQuest : MonoBehaviour
{
    [SerializeField]
    MaryRunAndCast mary;
    [SerializeField]
    CountDownTimer timer;
    [SerializeField]
    float timeToCycle;
    [SerializeField]
    float animationTime;

    public UnityEvent OnFirstAblilityActivated = new UnityEvent();
    public UnityEvent OnSecondAblilityActivated = new UnityEvent();

    bool latch = true;
    
    QuestWorkerController questWorkerController;
    StateController stateController;

    void Start()
    {
        questWorkerController = GetComponent<QuestWorkerController>();
        stateController = GetComponent<StateController>();
        
        stateController.OnAllStatesFinished.AddListener(() => { timer.gameObject.SetActive(false); });

        questWorkerController.OnWorkStarted.AddListener(() => { timer.Pause(); });
        
        questWorkerController.OnWorkStopped.AddListener(() => { timer.Unpause(); });

        CLevelController.Instance.OnLevelStarted.AddListener(StartNewQuestCycle);
    }

    public void DisableMary()
    {
        timer.gameObject.SetActive(false);
    }

    void StartNewQuestCycle()
    {
        // The old listener is cleared so that each cycle keeps exactly one completion handler.
        timer.OnTimerComplete.RemoveAllListeners();
        timer.OnTimerComplete.AddListener(() => 
                                          { 
                                              mary.RunAndCast();
                                              StartCoroutine(ActivateAblilty(latch));
                                          });
        // latch flips before the timer runs and the lambda reads it on completion. The first cycle
        // therefore passes false and fires OnFirstAblilityActivated, the second passes true, and
        // so on.
        latch = !latch;
        timer.StartTimer(timeToCycle);
    }

    IEnumerator ActivateAblilty(bool trigger)
    {
        yield return new WaitForSeconds(animationTime);

        if (!trigger)
            OnFirstAblilityActivated.Invoke();
        else
            OnSecondAblilityActivated.Invoke();
        
        StartNewQuestCycle();
        
        yield return null;
    }
}
