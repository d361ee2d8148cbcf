/*
 * Forwards this component's serialized ResourceList to the level controller, optionally with the
 * world position of a given transform.
 */
using UnityEngine;

namespace game {
    public class ResourceComponent : MonoBehaviour {
        public ResourceList Resources;

        public void AddResources() {
            CLevelController.Instance.AddResources(Resources);
        }

        public void AddResourcesWithMessage(Transform position) {
            CLevelController.Instance.AddResources(Resources, position.position);
        }
        
    }
}
