/*
 * Freezes every lake tagged "FrozenLake" by giving its current state the altar's "cast_duration"
 * work time and activating it.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;

public class FreezeWaterSpell : MonoBehaviour
{
    private readonly List<InteractableObject> _lakesToFreeze = new List<InteractableObject>();
    private const string ObjectsToFreezeTag = "FrozenLake";
    private InteractableObject _altar;

    void Awake()
    {
        // Lakes are gathered once in Awake, so objects tagged later are not included.
        _lakesToFreeze
            .AddRange(GameObject.FindGameObjectsWithTag(ObjectsToFreezeTag)
                .Select(o => o.GetComponent<InteractableObject>()));

        _altar = GetComponent<InteractableObject>();
    }

    public void Activate()
    {
        var duration = _altar.StatesApi.GetStateByName("cast_duration").WorkTime;
        _lakesToFreeze.ForEach(delegate(InteractableObject lake)
        {
            lake.CurrentStateData.WorkTime = duration;
            // A lake already mid-transition only restarts its progress with the new duration, and
            // ActivateManualTimeState is skipped for it.
            if (lake.CurrentStateData.Transition.InProgress)
            {
                lake.CurrentStateData.Transition.ResetProgress();
                return;
            }

            lake.ActivateManualTimeState();
        });
    }
}
