/*
 * Shakes the camera briefly when Shake is called, through the static instance set in Start. While
 * the timer is positive, each frame nudges the camera by a random offset of up to 0.05 units. When
 * the timer runs out, the camera is put back. A movable camera sums its offsets and subtracts the
 * total at the end, keeping any other movement made meanwhile. A fixed camera is placed around its
 * saved default position.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class CameraShaker : MonoBehaviour
{
    public static CameraShaker Instance;
    public bool _movableCamera;

    private Transform _camTransform;
    private float _shake;
    private float _shakeAmount = 0.05f;
    private float _decreaseFactor = 1.0f;
    private Vector3 _cameraDefaultPosition;
    private Vector2 _cameraDeltaPosition;

    private void Start()
    {
        Instance = this;
        _camTransform = GetComponent<Camera>().transform;
        _cameraDeltaPosition = Vector2.zero;
        _cameraDefaultPosition = _camTransform.localPosition;
    }

    private void Update()
    {
        if (_shake > 0)
        {
            Vector2 deltaPosition = Random.insideUnitCircle * _shakeAmount;

            if (_movableCamera)
            {
                _cameraDeltaPosition = _cameraDeltaPosition + deltaPosition;
                _camTransform.localPosition = new Vector3(_camTransform.localPosition.x + deltaPosition.x,
                    _camTransform.localPosition.y + deltaPosition.y,
                    _camTransform.localPosition.z);
            }
            else
            {
                // A fixed camera is placed at the offset from its default rest position.
                Vector3 position = new Vector3(_cameraDefaultPosition.x + deltaPosition.x, _cameraDefaultPosition.y + deltaPosition.y, _camTransform.localPosition.z);
                _camTransform.localPosition = position;
            }

            // With a decrease factor of 1, the 0.4 set by ShakeInstance lasts about 0.4 seconds;
            // calling it again restarts the timer rather than adding to it.
            _shake -= Time.deltaTime * _decreaseFactor;
            
            if (_shake <= 0)
            {
                SetCameraInitialPosition();
            }
        }
    }

    private void SetCameraInitialPosition()
    {
        if (_movableCamera)
        {
            _camTransform.localPosition = new Vector3(_camTransform.localPosition.x - _cameraDeltaPosition.x,
                _camTransform.localPosition.y - _cameraDeltaPosition.y,
                _camTransform.localPosition.z);
            _cameraDeltaPosition = Vector2.zero;
        }
        else
        {
            _camTransform.localPosition = _cameraDefaultPosition;
        }
    }

    public void ShakeInstance()
    {
        _shake = 0.4f;
    }

    /// <summary>
    /// Start must have run on an instance before this is called.
    /// </summary>
    public static void Shake()
    {
        Instance.ShakeInstance();
    }
}
