/*
 * Marks the waypoint nearest this object as a portal point on start.
 */
using UnityEngine;

namespace game {
    public class PortalPoint : MonoBehaviour {
        void Start() {
            CWaypoints.Instance.GetNearPoint(transform.position).Property = "portal_point";
        }
    }
}
