/*
 * Extends a UI Button with helpers that swap child "Enabled" and "Disabled" objects and write a
 * price label under Enabled/PriceText.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerButtonController : Button
{
    public void SetEnabled(bool enabled)
    {
        var enabledImage = this.transform.Find("Enabled");
        enabledImage.gameObject.SetActive(enabled);
        var disabledImage = this.transform.Find("Disabled");
        disabledImage.gameObject.SetActive(!enabled);
    }

    public void SetInteractable(bool interactable)
    {
        this.interactable = interactable;
    }

    public void SetPrice(int price)
    {
        // A price of 0 marks the top level and shows "Max".
        bool isMax = price == 0;
        string priceText = isMax ? "Max" : price.ToString();

        Transform imageEnabled = this.transform.Find("Enabled");

        var priceTextObject = imageEnabled.Find("PriceText").gameObject;
        var text = priceTextObject.GetComponent<Text>();
        text.text = priceText;
    }
}
