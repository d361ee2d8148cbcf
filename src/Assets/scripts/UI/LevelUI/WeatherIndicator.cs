/*
 * Shows a quest sprite by swapping the sprite of its serialized Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.LevelUI
{
    public class WeatherIndicator : MonoBehaviour
    {
        [SerializeField] private Image _questImage;

        public void ChangeQuestSprite(Sprite sprite)
        {
            _questImage.sprite = sprite;
        }
    }
}
