using System.Collections.Generic;
using Interactable;

namespace game
{
    /// <summary>Breaks the altars it can reach, then goes home and looks again after a delay.</summary>
    public class Argavein : CEnemy
    {
        public List<InteractableObject> Altars = new List<InteractableObject>();
        public float AltarsCheckDelay = 5f;

        public Point HomePoint { get; private set; }

        /// <summary>The point it first starts from is its home.</summary>
        public override void GoToMainState()
        {
            HomePoint ??= CharacterController.CurrentRoadPoint;
            StateMachine.SetState(new ArgaveinBehavior(this));
        }
    }
}
