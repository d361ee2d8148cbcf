/*
 * Moves a single bubble object to the position in the info, writes the title when a title Text is
 * assigned, and shows the bubble. Only the Title and Position of the info are used. HideBubble
 * just deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class BubbleController : MonoBehaviour
    {
        [SerializeField] private GameObject _bubble;
        [SerializeField] private Text _title;

        public void ShowBubble(BubbleInfo info)
        {
            _bubble.transform.position = info.Position;
            if (_title != null)
            {
                _title.text = info.Title;
            }

            _bubble.SetActive(true);
        }

        public void HideBubble()
        {
            _bubble.SetActive(false);
        }
    }
}
