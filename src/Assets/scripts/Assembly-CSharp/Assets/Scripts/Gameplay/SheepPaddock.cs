/*
 * Tracks whether a paddock holds a sheep, and shows a hit circle while the mouse is over it. Start
 * snaps Position to the nearest waypoint and wires mouse enter and exit to show and hide the
 * circle. Occupy and Deoccupy set the sheep reference, clear WouldBeOccupied and turn the collider
 * off or on.
 */
using Interactable;
using UnityEngine;
using Utils;

namespace game {
    public class SheepPaddock : MonoBehaviour {
        public Transform SheepPosTransform;
        public SpriteRenderer WolfsRadar;
        public Point Position;
        /// <summary>
        /// This flag is cleared by both Occupy and Deoccupy.
        /// </summary>
        public bool WouldBeOccupied;

        private Collider2D _collider;
        private HitCircle _hitCircle;
        private Sheep _sheep;

        private IMouseEvents _mouseEvents;
        /// <summary>
        /// Occupancy comes only from the sheep reference, not from the collider or WouldBeOccupied.
        /// </summary>
        public bool IsOccupied => _sheep != null;
        
        private void Start() {
            Position = CWaypoints.Instance.GetNearPoint(transform.position);
            _collider = GetComponent<Collider2D>();
            _mouseEvents = GetComponent<MouseEvents>();
            _hitCircle = GetComponentInChildren<HitCircle>();
            _mouseEvents.OnMouseEnterInteraction.AddListener(() => {
                _hitCircle.Show(true);
            });
            _mouseEvents.OnMouseExitInteraction.AddListener(() => {
                _hitCircle.Hide();
            });
        }
        
        public void Occupy(Sheep sheep) {
            _sheep = sheep;
            WouldBeOccupied = false;
            _collider.enabled = false;
        }

        public void Deoccupy() {
            _sheep = null;
            WouldBeOccupied = false;
            _collider.enabled = true;
        }
    }
}
