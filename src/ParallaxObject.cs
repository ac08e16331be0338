/*
 * Moves this object by a fraction of each frame's camera movement, so it appears farther away.
 */
using UnityEngine;

public class ParallaxObject : MonoBehaviour 
{
    [SerializeField] private float _parallaxFactor = 0.8f;
    
    private Transform _cameraTransform;
    private Vector3 _cameraPreviousPosition;
    private Transform _selfTransform;

    private void Start()
    {
        _selfTransform = transform;
        _cameraTransform = Camera.main.transform;
        _cameraPreviousPosition = _cameraTransform.position;
    }

    /// <summary>
    /// LateUpdate reads the camera after all Update calls have run. With a factor of 0.8, a camera
    /// step of 1 unit moves the object 0.8.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 deltaPosition = _cameraTransform.position - _cameraPreviousPosition;
        _selfTransform.position += deltaPosition * _parallaxFactor;
        _cameraPreviousPosition = _cameraTransform.position;
    }

    public void SetParallaxFactor(float value)
    {
        _parallaxFactor = value;
    }
}
