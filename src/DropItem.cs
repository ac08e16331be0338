/*
 * When clicked, tells Delegate the item was collected and then destroys the item.
 */
using System;
using UnityEngine;

public class DropItem : MonoBehaviour {
  [NonSerialized] public IDropItemDelegate Delegate;

  void OnMouseDown() {
    Debug.Log("Item! Clicked");
    Delegate.ItemCollected();
    Destroy(gameObject);
  }
}
