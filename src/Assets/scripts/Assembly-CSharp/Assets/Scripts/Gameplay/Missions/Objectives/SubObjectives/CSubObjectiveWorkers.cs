/*
 * Completes a sub-objective once the level's unit controller reports at least the required number
 * of workers of one people type. Init sets the counter and subscribes to worker-count changes, and
 * each change recounts the matching workers.
 */
using System.Linq;
using UnityEngine;

namespace game {
    public class CSubObjectiveWorkers : CSubObjective {
        public E_PEOPLE_TYPE TargetPeopleType;

        public int RequiredWorkersCount;

        private CLevelController _levelController;

        private int _currentResourceCount;
        public override int InEditorCounter => RequiredWorkersCount;

        public override void Init(CObjective cObjective) {
            base.Init(cObjective);
            Counter = RequiredWorkersCount;
            // A non-positive requirement logs an error and skips the subscription, so this
            // objective is never completed by worker changes.
            if (RequiredWorkersCount <= 0) {
                Debug.LogError("CSubObjectiveWorkers::Start - SubObjective fields was not set");
                return;
            }

            _levelController = CLevelController.Instance;
            _levelController.GetUnitController().OnWorkersCountChange.AddListener(OnWorkersCountChange);
        }

        /// <summary>
        /// Counter is not decremented here; completion depends only on the recount, e.g. with 3
        /// required and target A, workers A, A, B, A count 3 and complete it.
        /// </summary>
        private void OnWorkersCountChange() {
            if (_levelController.GetUnitController().GetWorkers().Count(w => w.WorkerType == TargetPeopleType) >=
                RequiredWorkersCount) {
                Complete();
            }
        }
    }
}
