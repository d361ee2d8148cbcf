/*
 * Moves a creature through graph points, going back and forth or around a loop, and pausing at
 * each point. Start converts the graph's points to world space once. LifeCycle then loops forever:
 * MoveTo slides the object to the current point while NextDirection turns the animated child
 * toward it. The index then advances according to MoveType, and the idle animation plays for
 * PauseTimer seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using game;

public class Animals : MonoBehaviour
{
	public float Speed;
	public ANIMAL_MOVE_TYPE MoveType;
	public Graph MovePointsGraph;
	public float PauseTimer = 3;
	Coroutine _lastRotationCoroutine;
	Quaternion _startRotation;
	Animator _animator;

	List<Vector3> _movePoints;

	int _currentMoveIndex = 0;
	bool _inverseMoveDirection = false;

	private void Start()
	{
		var pos = transform.position;
		// Depth follows height: z is y scaled by CommonIncludes.PlaneAngle, and MoveTo applies the
		// same rule to each target.
		pos.z = pos.y * CommonIncludes.PlaneAngle;
		transform.position = pos;
		
		// Converted only once here, so the path stays anchored where the object started even after
		// it moves.
		_movePoints = MovePointsGraph.Points.Select(p => transform.TransformPoint(p.Point)).ToList();
		
		_startRotation = transform.rotation;
		_animator = GetComponentInChildren<Animator>();
		StartCoroutine(LifeCycle());
	}

	IEnumerator LifeCycle()
	{
		while (true)
		{
			yield return MoveTo(_movePoints[_currentMoveIndex]);
			
			if (_inverseMoveDirection)
			{
				_currentMoveIndex--;
			}
			else
			{
				_currentMoveIndex++;
			}

			if (MoveType == ANIMAL_MOVE_TYPE.PING_PONG)
			{
				// With three points the visit order is 0, 1, 2, 1, 0, 1, and so on, because the
				// direction flips as soon as an end index is reached, before that point is
				// visited.
				if (_currentMoveIndex == 0)
				{
					_inverseMoveDirection = !_inverseMoveDirection;
				}
				if (_currentMoveIndex == _movePoints.Count - 1)
				{
					_inverseMoveDirection = !_inverseMoveDirection;
				}
			}
			else if (MoveType == ANIMAL_MOVE_TYPE.CONVEYOR)
			{
				if (_currentMoveIndex >= _movePoints.Count)
				{
					_currentMoveIndex = 0;
				}
			}
			
			_animator.Play("idle");
			yield return new WaitForSeconds(PauseTimer);
		}
	}

	IEnumerator MoveTo(Vector3 position)
	{
		_animator.Play("run");
		position.z = position.y * CommonIncludes.PlaneAngle;
		NextDirection(position);
		float timeSpent = 0f;
		var dist = position - transform.position;
		var theoreticalMoveDist = dist.magnitude;
		// Duration is distance divided by Speed; for example, 4 units at Speed 2 lerps over 2
		// seconds.
		var theoreticalMoveTime = theoreticalMoveDist / Speed;
		
		Vector3 startPos = transform.position;
		while (timeSpent < theoreticalMoveTime)
		{
			transform.position = Vector3.Lerp(startPos, position, timeSpent / theoreticalMoveTime);
			timeSpent += Time.deltaTime;
			yield return null;
		}
	}
	
	protected void NextDirection(Vector3 pNextPosition, bool immediately = false)
	{
		var _direction = (Vector2)(pNextPosition - transform.position);
		
		// Stop any earlier turn so that two rotation coroutines do not fight over the child's
		// rotation.
		if (_lastRotationCoroutine != null)
		{
			StopCoroutine(_lastRotationCoroutine);
		}
		
		if (immediately)
		{
			_animator.transform.rotation = _startRotation * CommonIncludes.DirectionByVector2(_direction);
			return;
		}
		
		_lastRotationCoroutine = StartCoroutine(SmoothRotation(_animator.transform.rotation, _startRotation * CommonIncludes.DirectionByVector2(_direction)));
	}
	
	IEnumerator SmoothRotation(Quaternion fromRot, Quaternion toRot)
	{
		var totalTime = 0.2f;
		var elapsedTime = 0.0f;
		
		while (elapsedTime < totalTime)
		{
			elapsedTime += Time.deltaTime;
			_animator.transform.rotation = Quaternion.Lerp(fromRot, toRot, elapsedTime / totalTime);
			yield return null;
		}
	}
}
