/*
 * Toggles two marker objects on an altar. Block and Unblock switch the blocked mark. Break turns
 * the broken mark on until the current transition of the parent interactable finishes.
 */
using Interactable;
using UnityEngine;

namespace game
{
    public class AltarIndicator : MonoBehaviour
    {
        [SerializeField] private GameObject _brokenMark;
        [SerializeField] private GameObject _blockedMark;

        public void Break()
        {
            _brokenMark.SetActive(true);
            // The listener is tied to the state that is current when Break is called, and each
            // call adds another listener.
            GetComponentInParent<InteractableObject>().CurrentStateData.Transition.OnTransitionFinished
                .AddListener(_ => _brokenMark.SetActive(false));
        }

        public void Block()
        {
            _blockedMark.SetActive(true);
        }

        public void Unblock()
        {
            _blockedMark.SetActive(false);
        }
    }
}
