/*
 * Once StartDestroying is called, fades a sprite out and then destroys its object; until then it
 * does nothing.
 */
using UnityEngine;

public class SmoothDestroyingImage : MonoBehaviour
{
    private SpriteRenderer _sr;
    private bool _destroing = false;
    private float _opacity = 1f;
    private float _speed = 0.8f;

    void Start()
    {
        _sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (_destroing)
        {
            // Alpha drops from 1 by 0.8 per second, so the object is gone after about 1.25
            // seconds.
            _opacity -= _speed * Time.deltaTime;

            if (_opacity <= 0f)
            {
                Destroy(gameObject);
            }
            else
            {
                _sr.color = new Color(_sr.color.r, _sr.color.g, _sr.color.b, _opacity);
            }

        }
    }

    public void StartDestroying()
    {
        _destroing = true;
    }
}
