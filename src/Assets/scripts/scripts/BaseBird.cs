/*
 * Makes a bird fly between random points on the edge of a fixed 20 by 11.2 rectangle around the
 * origin, starting from one such point.
 */
using UnityEngine;

namespace game
{
    public class BaseBird : BaseAnimal
    {
        void Start()
        {
            transform.localPosition = GetRandomPoint(GetRect());
            base.Start();
        }

        protected override Rect GetRect()
        {
            return new Rect(-10, -5.6f, 20, 11.2f);
        }

        protected override Vector3 GetRandomPoint(Rect rectangle)
        {
            // Picks a distance along the 62.4-unit perimeter, walked top, right, bottom, left. For
            // example, r = 25 passes the 20-unit top edge and lands at (10, -0.6) on the right
            // edge.
            float r = Random.Range(0, (rectangle.width + rectangle.height) * 2);
            if (r < rectangle.width)
            {
                return new Vector3(rectangle.xMin + r, rectangle.yMax);
            }

            r -= rectangle.width;
            if (r < rectangle.height)
            {
                return new Vector3(rectangle.xMax, rectangle.yMin + r);
            }

            r -= rectangle.height;
            if (r < rectangle.width)
            {
                return new Vector3(rectangle.xMin + r, rectangle.yMin);
            }

            r -= rectangle.width;
            return new Vector3(rectangle.xMin, rectangle.yMin + r);
        }
    }
}
