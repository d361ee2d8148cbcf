/*
 * A fire spirit that takes its targets from its own Flames list. A static set shared by all fire
 * spirits stops two spirits from claiming the same flame. SetTarget claims the first flame in list
 * order that is unclaimed and either inactive or without a current state. ReleaseTarget unclaims
 * it.
 */
using System.Collections.Generic;
using Interactable;

namespace game
{
    public class FireSpirit : CEnemy
    {
        private static readonly HashSet<InteractableObject> ClaimedFlames = new HashSet<InteractableObject>();

        public List<InteractableObject> Flames = new List<InteractableObject>();

        public override void GoToMainState()
        {
            StateMachine.SetState(new FireSpiritBehaviorState(this));
        }

        public InteractableObject SetTarget()
        {
            var flame = Flames.Find(f =>
                f != null && !ClaimedFlames.Contains(f) && (!f.gameObject.activeSelf || f.CurrentStateData == null));
            if (flame != null)
            {
                ClaimedFlames.Add(flame);
            }

            return flame;
        }

        public void ReleaseTarget(InteractableObject target)
        {
            ClaimedFlames.Remove(target);
        }
    }
}
