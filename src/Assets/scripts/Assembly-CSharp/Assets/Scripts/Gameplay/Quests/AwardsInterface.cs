using UnityEngine;

namespace game
{
    /// <summary>Gives its award: progress toward a collectable one, else the award itself.</summary>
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
