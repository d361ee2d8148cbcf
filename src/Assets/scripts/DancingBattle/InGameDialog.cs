using UnityEngine;

namespace game
{
    /// <summary>
    /// Shows the dialog and freezes scaled time while it is open. Closing sets timeScale back to 1,
    /// not to whatever it was before.
    /// </summary>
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
