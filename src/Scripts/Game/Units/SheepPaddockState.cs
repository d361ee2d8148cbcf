/*
 * State for a sheep sitting in a paddock. Entering counts toward the catch-sheep award, stops the
 * sheep, occupies the paddock, snaps the sheep onto the paddock's sheep position, and starts a
 * per-frame wolf watch. Exiting releases the paddock, re-enables clicks, and stops the watch.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class SheepPaddockState : BaseState
    {
        private readonly Sheep _sheep;
        private readonly SheepPaddock _sheepPaddock;
        private Coroutine _watchForWolfCoroutine;

        public SheepPaddockState(Sheep sheep, SheepPaddock paddock)
        {
            _sheep = sheep;
            _sheepPaddock = paddock;
        }

        public override void OnStateExit()
        {
            _sheepPaddock.Deoccupy();
            _sheep.InteractableObject.MouseEvents.IsInteractionDisabled = false;
            _sheep.StopCoroutine(_watchForWolfCoroutine);
        }

        public override void OnStateEnter()
        {
            GameController.Instance.GetAwardsController().AddAwardCollectableProgress(AwardCollectableType.CATCH_X_SHEEP);
            // Clicks stay enabled only when CanFreePaddock lets a worker take the sheep back out.
            if (!_sheep.CanFreePaddock)
            {
                _sheep.InteractableObject.MouseEvents.IsInteractionDisabled = true;
            }
            _sheep.StopMoving();
            _sheep.RotateFace();
            _sheepPaddock.Occupy(_sheep);
            _sheep.transform.position = _sheepPaddock.SheepPosTransform.position;
            _sheep.SetZPos();
            _watchForWolfCoroutine = _sheep.StartCoroutine(WatchForWolfs());
        }

        /// <summary>
        /// The watch radius is half the radar's x size, so a size of 6 watches 3 units around its
        /// centre. Any WOLF or APOLLO_WOLF inside that zone switches the sheep back to wandering.
        /// </summary>
        private IEnumerator WatchForWolfs()
        {
            CUnitController unitController = CLevelController.Instance.GetUnitController();
            Vector3 zoneCenter = _sheepPaddock.WolfsRadar.transform.position;
            float radius = _sheepPaddock.WolfsRadar.size.x / 2f;
            while (true)
            {
                if (unitController.GetEnemiesInAZone(zoneCenter, radius).Find(e => e.Config.Type == EnemyType.WOLF || e.Config.Type == EnemyType.APOLLO_WOLF) != null)
                {
                    _sheep.SetState("SheepMoveBehavior");
                }
                yield return null;
            }
        }
    }
}
