/*
 * Applies its serialized award through the game controller's awards controller. A collectable type
 * adds progress, and NONE marks the award completed by its name.
 */
using UnityEngine;

namespace game
{
    public class AwardsInterface : MonoBehaviour
    {
        public AwardInfo Award;

        public void Apply()
        {
            var awards = GameController.Instance.GetAwardsController();
            if (Award.AwardCollectableType != AwardCollectableType.NONE)
            {
                awards.AddAwardCollectableProgress(Award.AwardCollectableType);
            }
            else
            {
                awards.SetAwardCompleted(Award.Name);
            }
        }
    }
}
