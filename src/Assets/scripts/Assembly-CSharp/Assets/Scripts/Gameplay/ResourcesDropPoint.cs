/*
 * Delivers resources to the level at a point. On a drop it can add them and always notifies
 * listeners.
 */
using UnityEngine;
using UnityEngine.Events;

namespace game {
    public class ResourcesDroppedEvent : UnityEvent<ResourceList> {}
    
    public class ResourcesDropPoint {

        public Point Point;

        public bool AddResourcesOnDrop = true;

        public ResourcesDroppedEvent OnResourcesDropped { get; } = new ResourcesDroppedEvent();

        public ResourcesDropPoint(Point p) {
            Point = p;
        }

        public void AddResources(ResourceList resList) {
            CLevelController.Instance.AddResources(resList, Point.Position);
        }

        public void DropResources(ResourceList resList) {
            // Listeners and the level controller receive a new ResourceList, not the caller's list
            // object.
            var newList = new ResourceList(resList);
            if (AddResourcesOnDrop) {
                CLevelController.Instance.AddResources(newList, Point.Position);
            }
            // Fires even when AddResourcesOnDrop is false, so listeners alone can handle the drop.
            OnResourcesDropped.Invoke(newList);
        }
    }
}
