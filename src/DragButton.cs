/*
 * Turns a UI button into a drag source: pressing it reports a selection of its _type to Delegate,
 * dragging reports the pointer's world position, and releasing reports a deselection. Pointer down
 * and drag arrive through the EventSystem interfaces, while pointer up comes from an EventTrigger
 * entry added in Start. _dragActive ties the press to the release. Delegate is not serialized, so
 * it must be assigned in code before any pointer event.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(GameButton))]
public class DragButton : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    [SerializeField]
    private int _type;

    [System.NonSerialized]
    public IDragButtonsDelegate Delegate;

    private bool _dragActive;

    private GameButton _gameButton;

    

	// Use this for initialization
	void Start () {
        _gameButton = this.gameObject.GetComponent<GameButton>();
        // Pointer-up reaches this component only through this trigger, because the class does not
        // implement IPointerUpHandler.
        EventTrigger trigger = this.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry pointerUp = new EventTrigger.Entry();
        pointerUp.eventID = EventTriggerType.PointerUp;
        pointerUp.callback.AddListener((data) => { OnPointerUpDelegate((PointerEventData)data); });
        trigger.triggers.Add(pointerUp);
    }

    public void OnPointerUpDelegate(PointerEventData data)
    {
        // Ignores releases that had no accepted press, so a press made while the button was not
        // interactable sends no deselect and does not reset the scale.
        if(_dragActive)
        {
            Delegate.ButtonDeselected(_type);
            transform.localScale = Vector3.one;
            _dragActive = false;
        }       
        
    }

    private bool IsPointerOverUIObject(Vector2 position)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = position;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }


    public void OnDrag(PointerEventData eventData)
    {
        // Gated only by current interactability, not by _dragActive.
        if (_gameButton.IsInteractable())
        {
            Delegate.DragMovedTo(Camera.main.ScreenToWorldPoint(eventData.position));
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_gameButton.IsInteractable())
        {
            transform.localScale = Vector3.one * 0.8f;
            Delegate.ButtonSelected(_type);
            _dragActive = true;
        }
    }
}
