/*
 * Displays a minigame result: it stores the data, activates itself, writes the score and shows the
 * win or lose image. Each UI reference is optional.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class MinigameResult : MonoBehaviour
    {
        [SerializeField] private Text _scoreText;
        [SerializeField] private GameObject _winImage;
        [SerializeField] private GameObject _loseImage;

        public MinigameGameData Data { get; private set; }

        public void Show(MinigameGameData data)
        {
            Data = data;
            gameObject.SetActive(true);
            if (_scoreText != null)
            {
                _scoreText.text = data.Score.ToString();
            }

            if (_winImage != null)
            {
                // At most one of the two images ends up active.
                _winImage.SetActive(data.Win);
            }

            if (_loseImage != null)
            {
                _loseImage.SetActive(!data.Win);
            }
        }
    }
}
