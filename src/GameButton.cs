/*
 * Switches between the Enabled and Disabled child objects, tints the listed images to show whether
 * the button is interactable, and writes the price label.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameButton : MonoBehaviour {
  [SerializeField] Color _defaultColor;
  [SerializeField] Color _noninteractingColor;
  [SerializeField] Image[] _imagesToChangeColor;
  bool _interactable = true;

  public void SetEnabled(bool enabled) {
    transform.Find("Enabled").gameObject.SetActive(enabled);
    transform.Find("Disabled").gameObject.SetActive(!enabled);

    // Disabling also makes the button non-interactable, but enabling leaves the interactable state
    // unchanged.
    if (! enabled) {
      SetInteractable(false);
    }
  }

  public void SetInteractable(bool interactable) {
    _interactable = interactable;

    foreach (Image image in _imagesToChangeColor) {
      if (_interactable) {
        image.color = _defaultColor;
      } else {
        image.color = _noninteractingColor;
      }
    }
  }

  public void SetPrice(int price) {
    // A price of zero is shown as Max instead of a number.
    bool isMax = price == 0;
    string text = isMax ? "Max" : price.ToString();
    var enabledParent = transform.Find("Enabled");
    enabledParent.Find("PriceText").gameObject.GetComponent<Text>().text = text;
  }

  public bool IsInteractable() {
    return _interactable;
  }
}
