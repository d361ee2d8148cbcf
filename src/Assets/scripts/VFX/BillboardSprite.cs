/*
 * Each LateUpdate points the object along the camera's x and z, captured once at Start, keeping
 * its own y.
 */
using UnityEngine;

public class BillboardSprite : MonoBehaviour
{
    private Vector3 _cameraForward;

    private void Start()
    {
        _cameraForward = Camera.main.transform.forward;
    }

    private void LateUpdate()
    {
        transform.forward = new Vector3(_cameraForward.x, transform.forward.y, _cameraForward.z);
    }
}
