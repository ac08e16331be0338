/*
 * Pans this object in one of two modes, chosen by SetActive. While active, a held touch drags it
 * so the world follows the finger. While inactive, a pointer near a screen edge scrolls it at a
 * fixed rate. Both modes finish with CheckBounds, which clamps the position once SetBounds has
 * supplied a rectangle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveByDrag : MonoBehaviour
{
    private bool _touchCollidedWithUI;
    private Vector2 _boundsBottomLeft;
    private Vector2 _boundsTopRight;
    private Transform _tr;
    private bool _hasBounds;
    private bool _isActive = true;
    /// <summary>
    /// Vertical edge scrolling stays off until the pointer has first moved above 20% of the screen
    /// height, and SetActive switches it off again.
    /// </summary>
    private bool _leaveStartDragArea;
    public float speed = 1f;


    void Start()
    {
        _tr = transform;
        Debug.Log("Camera = " + Camera.main.pixelWidth + " " + Camera.main.pixelHeight);
    }

    void Update()
    {
        if (!_isActive)
        {
            Vector2 moveVector = Vector2.zero;
            // 1 - (w - x) / w reduces to x / w, the pointer's share of the screen width. For
            // example, x = 100 on a 1000-pixel screen gives 0.1, which is under 0.17, so the view
            // scrolls left at 2 units per second times speed.
            float pointerFractionX = 1f - (Camera.main.pixelWidth - Input.mousePosition.x) / Camera.main.pixelWidth;
            float pointerFractionY = 1f - (Camera.main.pixelHeight - Input.mousePosition.y) / Camera.main.pixelHeight;

            if (pointerFractionX < 0.17f)
            {
                moveVector += new Vector2(-2f * Time.deltaTime, 0f);
            }
            else if (pointerFractionX > 0.83f)
            {
                moveVector += new Vector2(2f * Time.deltaTime, 0f);
            }

            if (!_leaveStartDragArea)
            {
                if (pointerFractionY > 0.2f)
                {
                    _leaveStartDragArea = true;
                }
            }

            if (_leaveStartDragArea)
            {
                if (pointerFractionY < 0.1f)
                {
                    moveVector += new Vector2(0f, -2f * Time.deltaTime);
                }
                else if (pointerFractionY > 0.66f)
                {
                    moveVector += new Vector2(0f, 2f * Time.deltaTime);
                }
            }

            MoveByVector(moveVector);
            CheckBounds();

            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // This is sampled only on the press frame, so a touch that starts on UI is ignored for
            // its whole drag, even after it moves off the UI.
            _touchCollidedWithUI = IsPointerOverUIObject();
        }

        if (_touchCollidedWithUI)
        {
            return;
        }

        if (_isActive)
        {

            if (Input.GetMouseButton(0) && Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                Vector3 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
                Vector3 oldPos = Camera.main.ScreenToWorldPoint(touch.position - touch.deltaPosition);
                // This is the world-space distance the finger moved this frame, and translating by
                // its negative keeps the same world point under the finger.
                Vector3 touchDeltaPosCorrect = touchPosition - oldPos;
                _tr.Translate(-touchDeltaPosCorrect.x * speed, -touchDeltaPosCorrect.y * speed, 0);
            }
            CheckBounds();
        }

    }

    private void CheckBounds()
    {
        if (_hasBounds)
        {
            // Clamps x and y separately into the bounds rectangle and keeps z; it has no effect
            // until SetBounds has been called.
            _tr.position = new Vector3(Mathf.Min(Mathf.Max(_tr.position.x, _boundsBottomLeft.x), _boundsTopRight.x),
                Mathf.Min(Mathf.Max(_tr.position.y, _boundsBottomLeft.y), _boundsTopRight.y), _tr.position.z);
        }
    }

    public void SetActive(bool isActive)
    {
        _isActive = isActive;
        _leaveStartDragArea = false;
    }

    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current)
        {
            position = new Vector2(Input.mousePosition.x, Input.mousePosition.y)
        };
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // Any UI element hit by the EventSystem raycasters at the mouse position counts.
        return results.Count > 0;
    }

    public void SetBounds(Vector2 bottomLeft, Vector2 topRight)
    {
        _hasBounds = true;
        _boundsBottomLeft = bottomLeft;
        _boundsTopRight = topRight;
    }

    public void MoveByVector(Vector2 moveVector)
    {
        _tr.Translate(moveVector.x * speed, moveVector.y * speed, 0f);
    }
}
