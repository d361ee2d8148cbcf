/*
 * Moves this UI element forever along the world points of its PointsList, converted to anchored
 * positions in the root canvas. The first point is an instant jump. Each later point is a DOTween
 * move of MoveTimeBetweenTwoPoints seconds using EaseType.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(PointsList))]
public class PointsMoveTween : MonoBehaviour
{
    private List<Vector3> _points;

    public float MoveTimeBetweenTwoPoints = 2f;

    private RectTransform _rect;
    private RectTransform _parentRect;
    private Camera _cam;
    public Ease EaseType = Ease.Linear;

    void Start()
    {
        _points = GetComponent<PointsList>().Points;
        var pointsCopy = new List<Vector3>();
        pointsCopy.AddRange(_points);
        _parentRect = GetComponentInParent<Canvas>().rootCanvas.GetComponent<RectTransform>();
        _rect = GetComponent<RectTransform>();
        _cam = Camera.main;

        var seq = DOTween.Sequence();
        var first = true;
        foreach (var point in pointsCopy)
        {
            // Conversion happens only here in Start, so later camera movement does not re-map the
            // path.
            var anchoredPos = WorldToScreenLocalPos(point);
            if (first)
            {
                seq.AppendCallback(() => { _rect.anchoredPosition = anchoredPos; });
                first = false;
                continue;
            }

            seq.Append(
                _rect.DOAnchorPos(anchoredPos, MoveTimeBetweenTwoPoints)
                    .SetEase(EaseType));
        }

        seq.SetLoops(int.MaxValue, LoopType.Restart);
        // Advancing by a random 10 to 20 seconds starts each instance at a different place in its
        // loop.
        var timeOffset = Random.Range(10f, 20f);
        seq.ManualUpdate(timeOffset, timeOffset);
    }

    private Vector2 WorldToScreenLocalPos(Vector3 worldPos)
    {
        var screenPos = RectTransformUtility.WorldToScreenPoint(_cam, worldPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_parentRect, screenPos,
            _cam, out var localPos);
        return localPos;
    }
}
