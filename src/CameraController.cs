using UnityEngine;

/// <summary>
/// The camera rig over the ground plane: its x and z are the point looked at, the main camera rides
/// on it. Move glides there, SetPosition jumps; zoom is the camera's orthographic size.
/// </summary>
public class CameraController : MonoBehaviour
{
    public Camera _mainCamera;
    public float _zoomInSize = 3.6f;
    public float _zoomOutSize = 10.8f;
    /// <summary>
    /// Share of the remaining distance covered per second while gliding.
    /// </summary>
    public float _moveSpeed = 8f;

    private static CameraController _instance;

    private bool _canZoom;
    private bool _canRotate;
    private Vector3? _target;

    public static CameraController GetCamera()
    {
        return _instance;
    }

    public void Awake()
    {
        _instance = this;
    }

    public void Initialize(bool canZoom, bool canRotate)
    {
        _canZoom = canZoom;
        _canRotate = canRotate;
        _target = null;
        transform.rotation = Quaternion.identity;
    }

    public Vector3 GetPosition()
    {
        return new Vector3(transform.position.x, 0f, transform.position.z);
    }

    public void SetPosition(Vector3 position)
    {
        _target = null;
        transform.position = new Vector3(position.x, transform.position.y, position.z);
    }

    public void Move(Vector3 position)
    {
        _target = new Vector3(position.x, transform.position.y, position.z);
    }

    public void ZoomIn()
    {
        _mainCamera.orthographicSize = _zoomInSize;
    }

    public void ZoomOut()
    {
        _mainCamera.orthographicSize = _zoomOutSize;
    }

    /// <summary>
    /// A positive value zooms in by that share of the zoom range.
    /// </summary>
    public void Zoom(float value)
    {
        if (_canZoom)
        {
            _mainCamera.orthographicSize = Mathf.Clamp(_mainCamera.orthographicSize - value * (_zoomOutSize - _zoomInSize), _zoomInSize, _zoomOutSize);
        }
    }

    public void Rotate(float degrees)
    {
        if (_canRotate)
        {
            transform.rotation = Quaternion.AngleAxis(degrees, Vector3.up) * transform.rotation;
        }
    }

    public T AddEffect<T>() where T : PostFX.Effect
    {
        return _mainCamera.gameObject.AddComponent<T>();
    }

    private void Update()
    {
        if (!_target.HasValue)
        {
            return;
        }

        Vector3 target = _target.Value;
        transform.position = Vector3.Lerp(transform.position, target, _moveSpeed * Time.deltaTime);
        if (Vector3.Distance(transform.position, target) < 0.01f)
        {
            transform.position = target;
            _target = null;
        }
    }
}
