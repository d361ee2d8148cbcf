/*
 * Slides an interactable object to a target position over time. While it moves, the object has
 * zero danger weight and no interaction. Both are restored on arrival, and the level's danger is
 * recomputed.
 */
using System.Collections;
using UnityEngine;

public class InteractableObjectMoveHelper : MonoBehaviour
{
    public Transform MovePoint;
    public float MoveSpeed;

    private Coroutine _moveCoroutine;

    public void MoveObjectToPoint(Transform t)
    {
        // Calls made while a move is running are ignored.
        if (_moveCoroutine != null) return;
        _moveCoroutine = StartCoroutine(MoveStraightToPoint(t.position));
    }

    private IEnumerator MoveStraightToPoint(Vector3 to, bool parabolic = false)
    {
        var io = GetComponent<Interactable.InteractableObject>();
        io.DangerWeight = 0;
        io.DisableInteracation();
        yield return null;
        var timeSpent = 0f;

        var delta = to - transform.position;
        // Distance is measured in XY only, since z is derived from y.
        var moveDistance = ((Vector2) delta).magnitude;
        if (moveDistance <= float.Epsilon)
        {
            io.DangerWeight = 1;
            io.EnableInteracation();
            _moveCoroutine = null;
            yield break;
        }

        // Duration is distance over speed, for example 4 units at 2 per second takes 2 seconds.
        var theoreticalMoveTime = moveDistance / MoveSpeed;

        var startPos = transform.position;

        while (timeSpent < theoreticalMoveTime)
        {
            // The fraction is taken before time advances, so the first frame stays at the start.
            // The snap after the loop lands exactly on the target.
            transform.position = Vector3.Lerp(startPos, to, timeSpent / theoreticalMoveTime);
            timeSpent += Time.deltaTime;
            SetZPos();
            if (parabolic)
            {
                float h = delta.magnitude * (timeSpent / theoreticalMoveTime) *
                          (timeSpent / theoreticalMoveTime - 1);
                transform.position -= h * transform.up;
            }

            yield return null;
        }

        transform.position = to;
        SetZPos();
        io.DangerWeight = 1;
        io.EnableInteracation();
        game.CLevelController.Instance.ChangeDanger();
        _moveCoroutine = null;
    }

    private void OnDrawGizmosSelected()
    {
        if (MovePoint == null)
        {
            return;
        }

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(MovePoint.position, 0.1f);
        Gizmos.DrawLine(transform.position, MovePoint.position);
    }
    
    private void SetZPos()
    {
        var gpos = transform.position;
        // Depth follows height, so higher objects sit further back.
        gpos.z = gpos.y * game.CommonIncludes.PlaneAngle;
        transform.position = gpos;

    }
}
