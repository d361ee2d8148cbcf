/*
 * Static helpers for the tilted road plane, facing rotations, finding a child by name, and timed
 * value lerps.
 */
using System;
using System.Collections;
using UnityEngine;

namespace game
{
    public static class CommonIncludes
    {
        /// <summary>The road plane is tilted: a point's depth is its height times this factor.</summary>
        public static float PlaneAngle = Mathf.Tan(35.7f * Mathf.Deg2Rad);

        /// <summary>
        /// A unit vector up the tilted plane: each unit of y adds PlaneAngle, about 0.72, of z
        /// before normalising.
        /// </summary>
        public static Vector3 PlaneForwardDirection = new Vector3(0f, 1f, PlaneAngle).normalized;

        public static Quaternion DirectionByVector2(Vector2 direction)
        {
            // Rotates only about the x axis, by atan2 in degrees minus 180: (1,0) gives -180 and
            // (0,1) gives -90.
            return Quaternion.Euler(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 180f, 0f, 0f);
        }

        public static GameObject GetChildGameObject(GameObject parent, string name)
        {
            // Searches the parent and its whole hierarchy, inactive objects included, and returns
            // the first match or null.
            foreach (var child in parent.GetComponentsInChildren<Transform>(true))
            {
                if (child.name == name)
                {
                    return child.gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Reports a lerped value each frame and the exact target at the end. For 0 to 10 over 2 s
        /// with 0.5 s frames it reports 0, 2.5, 5, 7.5, then 10. With a time of 0 or less it
        /// reports only the target.
        /// </summary>
        public static IEnumerator UniversalTimeLerp(float from, float to, float time, Action<float> onValue)
        {
            var elapsed = 0f;
            while (elapsed < time)
            {
                onValue(Mathf.Lerp(from, to, elapsed / time));
                elapsed += Time.deltaTime;
                yield return null;
            }

            onValue(to);
        }
    }
}
