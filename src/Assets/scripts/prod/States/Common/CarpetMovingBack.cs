/*
 * Returns a carpet worker home carrying its bag. Entering shows the bag object and stops movement,
 * Tick moves straight to the home point and then tells the workplace controller the carpet
 * arrived, and exiting hides the bag again.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class CarpetMovingBack : BaseState
    {
        private readonly CarpetWorker _carpetWorker;

        public CarpetMovingBack(CarpetWorker carpetWorker)
        {
            _carpetWorker = carpetWorker;
        }

        public override IEnumerator Tick()
        {
            yield return _carpetWorker.CharacterController.MoveStraightToPoint(_carpetWorker.HomePoint);
            _carpetWorker.WorkplaceController.OnCarpetArrived();
        }

        public override void OnStateEnter()
        {
            _carpetWorker.BagObject.SetActive(true);
            _carpetWorker.CharacterController.StopMoving();
        }

        public override void OnStateExit()
        {
            _carpetWorker.BagObject.SetActive(false);
        }
    }
}
