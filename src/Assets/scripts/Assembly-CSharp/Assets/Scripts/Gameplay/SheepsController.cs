/*
 * Finds free sheep paddocks among child objects and highlights them for the player.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;

namespace game {
    public class SheepsController : MonoBehaviour {
        private List<SheepPaddock> _paddocks = new List<SheepPaddock>();

        private void Awake() {
            // Passing true also collects inactive paddocks, so HighlightPaddocks can reach the
            // hidden ones.
            _paddocks.AddRange(GetComponentsInChildren<SheepPaddock>(true));
        }

        /// <summary>
        /// Returns null when no paddock is active, unoccupied and unreserved. Otherwise it returns
        /// the paddock whose point has the lowest Weight. The weights are read only after the
        /// marking call from the sheep's current road point.
        /// </summary>
        public SheepPaddock GetFreePaddock(Sheep sheep) {
            var freePaddocks = _paddocks.ToList().FindAll(p => p.gameObject.activeSelf && !p.IsOccupied && !p.WouldBeOccupied);
            
            if (freePaddocks.Count == 0) {
                return null;
            }
            CWaypoints.Instance.MarkAllReachablePointFrom(sheep.CurrentRoadPoint);

            return freePaddocks.OrderBy(p => p.Position.Weight).First();
        }

        public void HighlightPaddocks() {
            foreach (var paddock in _paddocks) {
                if (!paddock.IsOccupied && !paddock.WouldBeOccupied) {
                    if (paddock.gameObject.activeSelf) {
                        paddock.GetComponentInChildren<HitImage>().OnClickAnimation();
                    } else {
                        // An inactive paddock cannot animate itself, so the hit image of its
                        // parent interactable is animated instead.
                        paddock.GetComponentInParent<InteractableObject>().GetComponentInChildren<HitImage>().OnClickAnimation();
                    }
                }
            }
        }
    }
}
