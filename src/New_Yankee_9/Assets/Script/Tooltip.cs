/*
 * Shows a bubble with the title text while the pointer is over the object. Awake hooks the enter
 * and exit events of an IMouseEvents component on the same object. ShowManually reuses the same
 * handlers from a coroutine to show the bubble for a fixed time.
 */
using Interactable;
using UnityEngine;

namespace game {
	public class Tooltip : MonoBehaviour {
		[SerializeField] protected string tooltipTitle;

		public void ShowManually(float timeToShow) {
			// StartCoroutine cannot run on an inactive object, so the request is skipped there.
			if(!gameObject.activeSelf) return;
			StartCoroutine(ShowBubbleCoroutine(timeToShow));
		}

		private void Awake() {
			var mouseEventsControl = GetComponent<IMouseEvents>();
			if(mouseEventsControl == null) {
				Debug.LogError(gameObject.name + "::Tooltip" + " - missing component implementing IMouseEvents interface!");
				return;
			}

			mouseEventsControl.OnMouseEnterInteraction.AddListener(MouseEnter);
			mouseEventsControl.OnMouseExitInteraction.AddListener(MouseExit);
		}

		private System.Collections.IEnumerator ShowBubbleCoroutine(float showTime) {
			var time = showTime;
			MouseEnter();
			
			// Counts down by scaled frame time, so the display time follows the game's time scale.
			while(time > 0f) {
				time -= Time.deltaTime;
				yield return null;
			}
			
			MouseExit();
		}

		private void MouseEnter() {
			// No bubble is shown while the time scale is exactly zero.
			if(Time.timeScale.Equals(0f)) return;
			var bubbleInfo = new BubbleInfo(tooltipTitle, transform.position, null, null, null, null);
			CLevelController.Instance.Bubble.ShowBubble(bubbleInfo);
		}

		private void MouseExit() {
			CLevelController.Instance.Bubble.HideBubble();
		}

		
	}
}
