/*
 * Coroutines that move a transform to endPosition over distance / speed seconds, either along an
 * arc or in a straight line. Both finish by setting the exact end position.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class MoveCurves : MonoBehaviour
    {
        public static IEnumerator Parabola(Transform obj, Vector3 endPosition, float speed)
        {
            Vector3 horizontal = endPosition - obj.position;
            Vector3 vertical = new Vector3(0f, 0.8120834f, -0.5835414f);
            vertical *= horizontal.magnitude;
            Vector3 startPosition = obj.position;
            float fullTime = horizontal.magnitude / speed;

            for (float t = 0; t < 1.0f; t += Time.deltaTime / fullTime)
            {
                // The arc weight is 0 at both ends and peaks at 0.25 when t is 0.5. An 8-unit move
                // therefore peaks at 2 times the fixed vertical vector.
                float Parabola = -(t - 0.5f) * (t - 0.5f) + 0.25f;
                obj.position = startPosition + horizontal * t + vertical * Parabola;
                yield return null;
            }

            obj.position = startPosition + horizontal;
        }

        public static IEnumerator Line(Transform obj, Vector3 endPosition, float speed)
        {
            Vector3 horizontal = endPosition - obj.position;
            Vector3 startPosition = obj.position;
            float fullTime = horizontal.magnitude / speed;
            float t = 0f;

            while (t < 1.0f)
            {
                // t grows before the position is set, so the last step can pass slightly beyond
                // the end before the final assignment corrects it.
                t += Time.deltaTime / fullTime;
                obj.position = startPosition + horizontal * t;
                yield return null;
            }

            obj.position = startPosition + horizontal;
        }
    }
}
