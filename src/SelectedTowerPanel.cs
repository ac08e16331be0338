/*
 * Shows a selected tower's stats, upgrade price and sell price, and toggles the upgrade button.
 * When the panel sits in world space, three layout methods move its top and bottom parts relative
 * to the local y positions recorded in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedTowerPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject _topPanel;
    [SerializeField]
    private GameObject _bottomPanel;
    
    [SerializeField]
    private Button _upgradeTowerButton;
    [SerializeField]
    private Image _sellTowerButtonImage;
    [SerializeField]
    private GameObject _upgradeLock;
    [SerializeField]
    private Text _damageText;
    [SerializeField]
    private Text _reloadText;
    [SerializeField]
    private Text _upgradePriceText;
    [SerializeField]
    private Text _sellPriceText;

    [SerializeField]
    private GameObject _swordIcon;
    [SerializeField]
    private GameObject _frostIcon;

    [SerializeField]
    public bool InWorldSpace;    //is panel placed in world space or in canvas (only for changing layout: setPossitions)

    private float _topYPos = 0f;   //for SetPos
    private float _bottomYPos = 0f;   //for SetPos

    void Start()
    {
        // The view methods use these recorded positions, so they should not be called before Start
        // has run; until then both values are zero.
        _topYPos = _topPanel.transform.localPosition.y;
        _bottomYPos = _bottomPanel.transform.localPosition.y;
    }


    void Update()
    {
    }

    public void SetTowerParameters(float damage, float reload, float slowRatio)
    {
        // A positive slow ratio marks a frost tower. The damage field then shows the slow as a
        // percentage with the frost icon, so 0.35 becomes 35%.
        if (slowRatio > 0f)
        {
            _damageText.text = (slowRatio * 100f).ToString("0") + "%";
            _swordIcon.SetActive(false);
            _frostIcon.SetActive(true);
        }
        else
        {
            _damageText.text = damage.ToString();
            _swordIcon.SetActive(true);
            _frostIcon.SetActive(false);
        }
        _reloadText.text = reload.ToString();
    }

    public void SetUpgradePrice(int value)
    {
        // Undoes the hidden price and visible lock left by SetUpgradeLocked, but leaves the
        // button's interactable state to SetUpgradeEnabled.
        _upgradePriceText.gameObject.SetActive(true);
        _upgradeLock.SetActive(false);

        if (value == 0)
        {
            _upgradePriceText.text = "MAX";
        }
        else
        {
            _upgradePriceText.text = value.ToString();
        }
    }

    public void SetUpgradeLocked()
    {
        SetUpgradeEnabled(false);
        _upgradePriceText.gameObject.SetActive(false);
        _upgradeLock.SetActive(true);
    }

    public void HighlightSellButton(Color color)
    {
        _sellTowerButtonImage.color = color;
    }



    public void SetUpgradeEnabled(bool enabled)
    {
        _upgradeTowerButton.interactable = enabled;
        // The button object must have a GameButton component; it and the Button are kept in step.
        _upgradeTowerButton.gameObject.GetComponent<GameButton>().SetInteractable(enabled);
    }

    public void SetSellPrice(int value)
    {
        _sellPriceText.text = value.ToString();
    }

    public void SetDefaultView()
    {
        if (InWorldSpace)
        {
            _topPanel.transform.localPosition = new Vector3(0, _topYPos, 0);
            _bottomPanel.transform.localPosition = new Vector3(0, _bottomYPos, 0);
        }
    }

    public void SetTopView()
    {
        if (InWorldSpace)
        {
            _topPanel.transform.localPosition = new Vector3(0, _topYPos, 0);
            // Keeps the top panel in place and puts the bottom panel 55 local units above it.
            // SetBottomView mirrors this, placing the top panel 53 units below the bottom one.
            _bottomPanel.transform.localPosition = new Vector3(0, _topYPos + 55, 0);
        }
    }

    public void SetBottomView()
    {
        if (InWorldSpace)
        {
            _topPanel.transform.localPosition = new Vector3(0, _bottomYPos - 53, 0);
            _bottomPanel.transform.localPosition = new Vector3(0, _bottomYPos, 0);
        }
    }
}
