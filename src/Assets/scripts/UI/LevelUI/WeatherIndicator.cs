using UnityEngine;
using UnityEngine.UI;

namespace UI.LevelUI
{
    /// <summary>The level's weather indicator, with the icon of the quick quest that goes with the weather.</summary>
    public class WeatherIndicator : MonoBehaviour
    {
        [SerializeField] private Image _questImage;

        public void ChangeQuestSprite(Sprite sprite)
        {
            _questImage.sprite = sprite;
        }
    }
}
