/*
 * A boar that chooses objects tagged Field as targets. A static dictionary shared by all boars
 * stops two boars from claiming the same field. SetFieldTarget claims the eligible field with the
 * shortest road path. ReleaseFieldTarget frees a field only for the boar that owns it, and
 * OnDestroy frees any fields a destroyed boar still holds.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;

namespace game
{
    public class Boar : CEnemy
    {
        private const string FieldTag = "Field";
        private const string BlockedState = "blocked";

        private static readonly Dictionary<InteractableObject, Boar> FieldTargetToEnemyDict =
            new Dictionary<InteractableObject, Boar>();

        public override void GoToMainState()
        {
            StateMachine.SetState(new BoarBehaviorState(this));
        }

        public InteractableObject SetFieldTarget()
        {
            var waypoints = CWaypoints.Instance;
            // A field is eligible when it is unclaimed, has a current state other than blocked,
            // and has no dangerous point on the road to it. When path counts tie, the stable
            // OrderBy keeps the order of InteractableObject.All.
            var field = InteractableObject.All
                .Where(io => io.gameObject.CompareTag(FieldTag) && !FieldTargetToEnemyDict.ContainsKey(io) &&
                             io.CurrentStateData != null && io.CurrentStateData.StateName != BlockedState &&
                             waypoints.GetRoadDangerousPoint(CharacterController.CurrentRoadPoint, io.RoadPoint) == null)
                .OrderBy(io => waypoints.GetPath(CharacterController.CurrentRoadPoint, io.RoadPoint).Count)
                .FirstOrDefault();
            if (field != null)
            {
                FieldTargetToEnemyDict[field] = this;
            }

            return field;
        }

        public void ReleaseFieldTarget(InteractableObject target)
        {
            if (target != null && FieldTargetToEnemyDict.TryGetValue(target, out var boar) && boar == this)
            {
                FieldTargetToEnemyDict.Remove(target);
            }
        }

        private void OnDestroy()
        {
            foreach (var field in FieldTargetToEnemyDict.Where(pair => pair.Value == this).Select(pair => pair.Key).ToList())
            {
                FieldTargetToEnemyDict.Remove(field);
            }
        }
    }
}
