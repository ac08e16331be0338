/*
 * Plays a click sound whenever the pointer goes down on this object, by adding an EventTrigger
 * with a PointerDown entry at start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickSound : MonoBehaviour
{
    [SerializeField] private AudioClip _sound;

    private AudioSource _source;

    private void Start()
    {
        EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry pointerDown = new EventTrigger.Entry();
        pointerDown.eventID = EventTriggerType.PointerDown;
        pointerDown.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData) data); });
        trigger.triggers.Add(pointerDown);
    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        PlaySound();
    }

    private void PlaySound()
    {
        // The clip plays at the world origin at a quarter of full volume.
        AudioSource.PlayClipAtPoint(_sound, Vector3.zero, 0.25f);
    }
}
