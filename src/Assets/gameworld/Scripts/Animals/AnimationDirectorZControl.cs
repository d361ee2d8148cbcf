/*
 * Each late frame, sets the object's z from its y times CommonIncludes.PlaneAngle, then turns
 * ModelTransform from the offset between the previous and current planar positions. It also runs
 * in the editor.
 */
using game;
using UnityEngine;

[ExecuteInEditMode]
public class AnimationDirectorZControl : MonoBehaviour
{
	public Transform ModelTransform;
	public bool InitialRotationSign = true;

	private Vector2 _previousPos = Vector3.zero;

	private void LateUpdate()
	{
		var pos = transform.position;
		pos.z = pos.y * CommonIncludes.PlaneAngle;
		transform.position = pos;
		
		// Rotation is skipped while the stored position is zero, as on the first frame, when no
		// offset exists yet.
		if (_previousPos != Vector2.zero)
		{
			var forward = _previousPos - (Vector2) transform.position;
			var sign = InitialRotationSign ? 1 : -1;
			ModelTransform.rotation = Quaternion.Euler(0f, -90 * sign, 35.7f * sign) * CommonIncludes.DirectionByVector2(forward);
		}
		
		_previousPos = (Vector2) transform.position;
	}
}
