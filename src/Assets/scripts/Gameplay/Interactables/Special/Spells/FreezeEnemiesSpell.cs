/*
 * Freezes every enemy the unit controller reports as active, for the work time of the altar's
 * "cast_duration" state, read again on each Activate.
 */
using Interactable;
using UnityEngine;

public class FreezeEnemiesSpell : MonoBehaviour {
    private InteractableObject _altar;

    private void Awake()
    {
        _altar = GetComponent<InteractableObject>();
    }

    public void Activate()
    {
        var freezeTime = _altar.StatesApi.GetStateByName("cast_duration").WorkTime;
        foreach (var enemy in game.CLevelController.Instance.GetUnitController().GetActiveEnemies())
        {
            enemy.Freeze(freezeTime);
        }
    }
}
