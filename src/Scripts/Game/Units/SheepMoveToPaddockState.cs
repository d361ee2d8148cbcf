/*
 * State that walks a sheep into a paddock it has reserved. Entering the state marks the paddock as
 * about to be occupied and shows the sheep's particle effect; leaving clears both. Tick blocks
 * clicks, waits until the route is free of danger, walks over, and hands off to SheepPaddockState.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class SheepMoveToPaddockState : BaseState
    {
        private readonly Sheep _sheep;
        private readonly SheepPaddock _sheepPaddock;
        private ParticleSystem particles;

        public SheepMoveToPaddockState(Sheep sheep, SheepPaddock sheepPaddock)
        {
            _sheep = sheep;
            _sheepPaddock = sheepPaddock;
        }

        /// <summary>
        /// Waits one second, then checks again every half second until the road from the sheep's
        /// current road point to the paddock has no dangerous point. Clicks stay disabled
        /// throughout.
        /// </summary>
        public override IEnumerator Tick()
        {
            _sheep.InteractableObject.MouseEvents.IsInteractionDisabled = true;
            yield return new WaitForSeconds(1);
            while (CWaypoints.Instance.GetRoadDangerousPoint(_sheep.CurrentRoadPoint, _sheepPaddock.Position, false) != null)
            {
                yield return new WaitForSeconds(0.5f);
            }
            
            yield return _sheep.MoveToPoint(_sheepPaddock.Position);
            _sheep.InteractableObject.MouseEvents.IsInteractionDisabled = false;
            _sheep.StateMachine.SetState(new SheepPaddockState(_sheep, _sheepPaddock));
        }

        public override void OnStateExit()
        {
            _sheepPaddock.WouldBeOccupied = false;
            
            particles?.gameObject.SetActive(false);
        }

        public override void OnStateEnter()
        {
            // Takes the first ParticleSystem among the children, inactive ones included, and may
            // find none.
            particles = _sheep.GetComponentInChildren<ParticleSystem>(true);
            particles?.gameObject.SetActive(true);
            _sheepPaddock.WouldBeOccupied = true;
        }
    }
}
