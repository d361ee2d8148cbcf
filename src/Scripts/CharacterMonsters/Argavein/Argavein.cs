/*
 * A monster whose main state is ArgaveinBehavior. The first call to GoToMainState records the
 * current road point as HomePoint, and later calls keep that value.
 */
using System.Collections.Generic;
using Interactable;

namespace game
{
    public class Argavein : CEnemy
    {
        public List<InteractableObject> Altars = new List<InteractableObject>();
        public float AltarsCheckDelay = 5f;

        public Point HomePoint { get; private set; }

        public override void GoToMainState()
        {
            HomePoint ??= CharacterController.CurrentRoadPoint;
            StateMachine.SetState(new ArgaveinBehavior(this));
        }
    }
}
