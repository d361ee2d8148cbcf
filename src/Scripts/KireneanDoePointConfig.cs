/*
 * Serializable per-point settings that pair the field and blocking interactables with wait and
 * spawn transforms.
 */
using Interactable;
using UnityEngine;

namespace game {
    [System.Serializable]
    public class KireneanDoePointConfig {
        public InteractableObject TargetField;
        public InteractableObject TargetBlockingObject;
        public Transform TargetWaitPosition;
        public Transform TargetSpawnPosition;
    }
}
