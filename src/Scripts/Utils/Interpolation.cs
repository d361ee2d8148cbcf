/*
 * Moves a point over time along a piecewise cubic Bezier curve through the given dots, and
 * publishes the current position, first derivative and second derivative each frame.
 * StartInterpolating validates the input and starts the coroutine. The coroutine builds the
 * control points, then advances the curve parameter so the point travels at roughly the segment's
 * speed per second. Callers poll CurentPosition and isActiv. A new call stops the previous run
 * first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>пробует следовать массиву dots со скоростями между dots speeds.Length = dots.Length - 1, осуществляет интерполяциею
/// </summary>
public class Interpolation : MonoBehaviour
{
    public Vector3 CurentPosition { get; private set; }
    public Vector3 CurentSpeed { get; private set; }
    public Vector3 CurentAcceliration { get; private set; }
    public bool isActiv { get; private set; } = false;
    /// <summary>
    /// Returns false, leaving the object inactive, when the input is null, has fewer than 3 dots or
    /// fewer than dots.Length - 1 speeds, or contains any speed below 1e-6.
    /// </summary>
    public bool StartInterpolating(Vector3[] dots, float[] speeds)
    {
        StopAllCoroutines();
        isActiv = false;
        if (dots == null || speeds == null)
            return false;
        if (dots.Length < 3)
            return false;
        if (speeds.Length < dots.Length - 1)
            return false;

        foreach (var speed in speeds)
            if (speed < 1e-06f)
                return false;
        StartCoroutine(FoolSpline(dots, speeds)); 
        return true;
    }

    private IEnumerator FoolSpline(Vector3[] dots, float[] speeds)
    {
        isActiv = true;
        // Layout: dots sit at indexes 0, 3, 6, ..., with two handles between neighbours. For 4
        // dots that gives 4*3 - 2 = 10 points.
        Vector3[] AllDots = new Vector3[dots.Length * 3 - 2];
        for (int i = 0; i < dots.Length; i++)
            AllDots[i * 3] = dots[i];
        var prevDistance = (dots[1] - dots[0]).magnitude;
        for (int i = 1; i < dots.Length - 1; i++)
        {
            var curDistance = (dots[i + 1] - dots[i]).magnitude;
            var dist_0add1 = (prevDistance + curDistance) * 2;
            var CoefLugraneg = dots[i + 1] - dots[i - 1];
            // Each interior dot gets handles along the chord from its previous to its next dot,
            // scaled by the adjacent segment lengths. Example with dots (0,0), (1,0), (3,0):
            // lengths 1 and 2 give a divisor of 6 and a chord of (3,0). The handles become 1 - 3/6
            // = 0.5 and 1 + 6/6 = 2.
            AllDots[i * 3 - 1] = dots[i] - prevDistance / dist_0add1 * CoefLugraneg;
            AllDots[i * 3 + 1] = dots[i] + curDistance / dist_0add1 * CoefLugraneg;
            prevDistance = curDistance;
        }
        // An open path uses its endpoints as their own handles. A closed path (first dot equals
        // last) gets handles along the chord dots[1] - dots[n-2], so the curve passes smoothly
        // through the join.
        if (dots[0] != dots[dots.Length - 1])
        {
            AllDots[1] = dots[0];
            AllDots[AllDots.Length - 2] = dots[dots.Length - 1];
        }
        else
        {
            var startDistance = (dots[1] - dots[0]).magnitude;
            // Here prevDistance holds the length of the last segment, left over from the loop.
            var dist_0add1 = prevDistance + startDistance;
            var CoefLugraneg = dots[1] - dots[dots.Length - 2];
            AllDots[AllDots.Length - 2] = dots[0] - prevDistance / dist_0add1 * CoefLugraneg;
            AllDots[1] = dots[0] + startDistance / dist_0add1 * CoefLugraneg;
        }
        CurentPosition = AllDots[0];
        yield return null;
        const float startSpeed = 0.005f;
        var startt = startSpeed;
        int j = 0;
        int segment = 0;
        while (segment < dots.Length - 1)
        {
            // The first segment starts at t = 0.005 * speed. Later segments start from any
            // leftover parameter carried in startt.
            var t = startt * speeds[segment];
            var cf = CalculateCoefficientsForLerp(AllDots[j], AllDots[j + 1], AllDots[j + 2], AllDots[j + 3]);
            while (t < 1.0f)
            {
                if (Time.deltaTime > 0.0f)
                {
                    CurentSpeed = CubeLerpFirstDerivative(cf, t);
                    CurentAcceliration = CubeLerpSecondDerivative(cf, t);
                    var n = CurentSpeed.magnitude;
                    if (n != 0.0f)
                        t += Time.deltaTime * speeds[segment] / n;
                    else
                    {
                        var newdt = -5f / 3f * cf[1] + new Vector3(3f, 3f, 3f) * Mathf.Sqrt(Time.deltaTime * speeds[segment]);
                        newdt = new Vector3(newdt.x / cf[0].x, newdt.y / cf[0].y, newdt.z / cf[0].z);
                        t += Mathf.Min(newdt.x, Mathf.Min(newdt.y, newdt.z));
                    }
                    // The clamp keeps the position on this segment. The exact dot is then written
                    // after the loop.
                    if (t > 1.0f) t = 1.0f;
                    CurentPosition = CubeLerp(cf, t);
                }
                yield return null;
            }
            CurentPosition = AllDots[j + 3];
            startt = (1.0f - t) / speeds[segment];
            segment++;
            j += 3;
        }
        yield return null;
        isActiv = false;
    }

    private static Vector3 CubeLerp(Vector3 A, Vector3 B, Vector3 C, Vector3 D, float t)
    {
        return CubeLerp(CalculateCoefficientsForLerp(A, B, C, D), t);
    }

    private static Vector3[] CalculateCoefficientsForLerp(Vector3 A, Vector3 B, Vector3 C, Vector3 D)
    {
        // Converts Bezier control points A, B, C and D into power-form coefficients a, b, c and d,
        // so the curve is a*t^3 + b*t^2 + c*t + d.
        return new Vector3[]{
            (B-C)*3+D-A,
            (A+C-B-B)*3,
            (B-A)*3,
            A};
    }

    private static Vector3 CubeLerpSecondDerivative(Vector3[] Coeff, float t)
    {
        // Computes 6a*t + 2b.
        return Coeff[0] * (t * 6) + Coeff[1] + Coeff[1];
    }
    private static Vector3 CubeLerpFirstDerivative(Vector3[] Coeff, float t)
    {
        // Computes 3a*t^2 + 2b*t + c in nested Horner form.
        return (Coeff[0] * (t + t + t) + Coeff[1] + Coeff[1]) * t + Coeff[2];
    }
    private static Vector3 CubeLerp(Vector3[] Coeff, float t)
    {
        return ((Coeff[0] * t + Coeff[1]) * t + Coeff[2]) * t + Coeff[3];
    }
}
