/*
 * Billboard that turns an object toward the main camera each frame, either only around the
 * vertical axis or matching the camera's full orientation.
 */
using UnityEngine;

public class TurnToCameraController : MonoBehaviour
{

    Camera _camera;
    public float _rotationOffset;

    public bool _flatten = true;

    void TurnIn2d()
    {
        var dir = transform.position - _camera.transform.position;
        // Height is dropped so the object only yaws; directly under the camera this vector is
        // zero.
        dir = Vector3.Normalize(new Vector3(dir.x, 0, dir.z));

        transform.rotation = Quaternion.LookRotation(-dir, Vector3.up);
        Vector3 rot = transform.rotation.eulerAngles;
        // _rotationOffset adds that many degrees of yaw after facing the camera.
        rot[1] += _rotationOffset;
        transform.rotation = Quaternion.Euler(rot);
    }

    void TurnIn3d()
    {
        // Uses the camera's forward and up, not the direction to it, so every such object stays
        // parallel to the view plane.
        transform.LookAt(transform.position + _camera.transform.rotation * Vector3.forward,
                         _camera.transform.rotation * Vector3.up);
    }

    public virtual void Update()
    {
        if (!_camera)
        {
			// The camera is fetched on first use and fetched again if it has been destroyed.
			_camera = CameraController.GetCamera()._mainCamera;
        }

        if (_flatten)
            TurnIn2d();
        else
            TurnIn3d();
    }

    
}
