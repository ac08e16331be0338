/*
 * Sets the orthographic size once at start so the view spans _value world units across, clamped to
 * a fixed range.
 */
using UnityEngine;

public class MyCameraWidthScale : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;


    private const float MIN_CAMERA_ORTHOGRAPHIC_SIZE = 3.97f;
    private const float MAX_CAMERA_ORTHOGRAPHIC_SIZE = 5.38f;
    [SerializeField]
    private float _value = 19.2f;


    void Start()
    {
        float aspectRatio = (float)Screen.height / Screen.width;
        // Orthographic size is half the visible height, so this gives a width of _value. For
        // example, 2340x1080 gives 19.2 × 0.4615 / 2 ≈ 4.43, which is in range, while 1920x1080
        // gives 5.4, which is clamped to 5.38.
        float newOrthographicSize = _value * aspectRatio / 2f;
        
        if (newOrthographicSize > MAX_CAMERA_ORTHOGRAPHIC_SIZE)
        {
            newOrthographicSize = MAX_CAMERA_ORTHOGRAPHIC_SIZE;
        }
        else if (newOrthographicSize < MIN_CAMERA_ORTHOGRAPHIC_SIZE)
        {
            newOrthographicSize = MIN_CAMERA_ORTHOGRAPHIC_SIZE;
        }

        _camera.orthographicSize = newOrthographicSize;
    }

    void Update()
    {

    }

}
