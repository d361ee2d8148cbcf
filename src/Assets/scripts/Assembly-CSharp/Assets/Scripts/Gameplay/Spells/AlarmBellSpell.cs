/*
 * Sends every scareable worker toward the waypoint nearest the bell.
 */
using UnityEngine;

namespace game {
    public class AlarmBellSpell : MonoBehaviour {
        public void Cast() {
            var targetPoint = CWaypoints.Instance.GetNearPoint(transform.position);
            CLevelController.Instance.GetUnitController().GetWorkers(E_PEOPLE_TYPE.E_WORKER)
                .FindAll(w => {
                    // Workers that do not implement IScare, or that currently cannot be scared,
                    // are skipped.
                    IScare scareWorker = w as IScare;
                    return scareWorker != null && scareWorker.CanBeScared;
                })
                .ForEach(w => w.StateMachine.SetState(new AlarmBellState(w, targetPoint)));
        }
    }
}
