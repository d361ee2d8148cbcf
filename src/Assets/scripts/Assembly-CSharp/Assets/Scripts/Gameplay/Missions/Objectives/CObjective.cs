/*
 * Groups the CSubObjective components beneath it, collected in Start, and tells the level
 * controller when all of them are complete. With none collected, whether before Start or with no
 * children, IsCompleted is true.
 */
using System.Linq;
using UnityEngine;

namespace game
{
    public class CObjective : MonoBehaviour
    {
        private CSubObjective[] _subObjectives = new CSubObjective[0];

        public bool IsCompleted => _subObjectives.All(s => s.IsCompleted);

        private void Start()
        {
            _subObjectives = GetComponentsInChildren<CSubObjective>();
            foreach (var subObjective in _subObjectives)
            {
                subObjective.Init(this);
            }
        }

        internal void OnSubObjectiveCompleted()
        {
            // Rechecks on every sub-objective completion, so only the last one to finish triggers
            // the level check.
            if (IsCompleted)
            {
                CLevelController.Instance.OnObjectiveCompleted();
            }
        }
    }
}
