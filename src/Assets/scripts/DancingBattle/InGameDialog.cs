using UnityEngine;

namespace game
{
    /// <summary>A dialog shown over the game, which stands still (time scale 0) until the dialog is closed.</summary>
    public class InGameDialog : MonoBehaviour
    {
        public void StartInGameDialog()
        {
            gameObject.SetActive(true);
            Time.timeScale = 0f;
        }

        public void CloseDialog()
        {
            Time.timeScale = 1f;
            gameObject.SetActive(false);
        }
    }
}
