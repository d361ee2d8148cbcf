using System.Collections.Generic;
using System.Linq;
using Interactable;

namespace game
{
    /// <summary>Raids the fields (objects tagged "Field"): claims a free one, blocks it, looks for the next.</summary>
    public class Boar : CEnemy
    {
        private const string FieldTag = "Field";
        private const string BlockedState = "blocked";
        private static readonly HashSet<InteractableObject> ClaimedFields = new HashSet<InteractableObject>();

        public override void GoToMainState()
        {
            StateMachine.SetState(new BoarBehaviorState(this));
        }

        /// <summary>Claims a field that no other boar has, not blocked yet and reachable; null if there is none.</summary>
        public InteractableObject SetFieldTarget()
        {
            var field = InteractableObject.All.FirstOrDefault(io =>
                io.gameObject.CompareTag(FieldTag) && !ClaimedFields.Contains(io) && io.CurrentStateData != null &&
                io.CurrentStateData.StateName != BlockedState &&
                CWaypoints.Instance.GetRoadDangerousPoint(CharacterController.CurrentRoadPoint, io.RoadPoint) == null);
            if (field != null)
            {
                ClaimedFields.Add(field);
            }

            return field;
        }

        public void ReleaseFieldTarget(InteractableObject target)
        {
            if (target != null)
            {
                ClaimedFields.Remove(target);
            }
        }
    }
}
