/*
 * Drives one level-select button's look: Unlock makes it clickable, hides the three lock overlays
 * and colours up to three star icons, while Lock disables it and shows one overlay chosen by a
 * reason code. Both first reset the selection tint through SetSelected, which caches the Image's
 * starting colour on its first call. ShowFlag and HideFlag toggle a separate flag child. Children
 * are found by name with transform.Find, so the prefab must keep those names.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonController : MonoBehaviour
{
    [SerializeField] private Color _defaultStarColor;
    [SerializeField] private Color _fullStarColor;
    [SerializeField] private Text _numberText;
    [SerializeField] private Color _selectedColor;

    private Color _defaultColor;
    /// <summary>
    /// Guards the one-time capture of the Image colour used when the button is not selected.
    /// </summary>
    private bool _defaultColorSettedUp = false;

    public void Unlock(int number, int starsCount)
    {
        SetSelected(false);
        
        GetComponent<Button>().interactable = true;
        SetNumber(number);

        _numberText.text = number.ToString();
        _numberText.gameObject.SetActive(true);
        
        transform.Find("LockedByStars").gameObject.SetActive(false);
        transform.Find("LockedByProgress").gameObject.SetActive(false);
        transform.Find("LockedByDevelop").gameObject.SetActive(false);
        var unlocked = transform.Find("Unlocked").gameObject;
        unlocked.SetActive(true);

        // StarIcon1 to StarIcon3 fill in order: starsCount 2 colours icons 1 and 2 full and icon 3
        // default; 0 or less leaves all default, 3 or more fills all.
        for (int i = 1; i <= 3; i++)
        {
            var starIcon = unlocked.transform.Find("StarIcon" + i.ToString()).GetComponent<Image>();
            
            if (i <= starsCount)
            {
                starIcon.color = _fullStarColor;
            }
            else
            {
                starIcon.color = _defaultStarColor;
            }
        }
    }

    public void Lock(int number, int starsNeeded, int reason)
    {
        SetSelected(false);

        GetComponent<Button>().interactable = false;
        SetNumber(number);

        var unlocked = transform.Find("Unlocked").gameObject;
        unlocked.SetActive(false);

        // Reason 1 shows the stars overlay with the needed count and keeps the level number
        // visible.
        if (reason == 1)
        {
            transform.Find("LockedByProgress").gameObject.SetActive(false);
            transform.Find("LockedByDevelop").gameObject.SetActive(false);
            var lockedByStars = transform.Find("LockedByStars").gameObject;
            lockedByStars.SetActive(true);
            lockedByStars.transform.Find("StarsNeededText").GetComponent<Text>().text = starsNeeded.ToString();
            _numberText.gameObject.SetActive(true);
        }
        else if (reason == 2)
        {
            // Reason 2 shows the progress overlay and hides the number.
            transform.Find("LockedByStars").gameObject.SetActive(false);
            transform.Find("LockedByDevelop").gameObject.SetActive(false);
            var lockedByLevel = transform.Find("LockedByProgress").gameObject;
            lockedByLevel.SetActive(true);

            _numberText.gameObject.SetActive(false);
        }
        else
        {
            // Any reason other than 1 or 2 shows the develop overlay and hides the number.
            transform.Find("LockedByProgress").gameObject.SetActive(false);
            transform.Find("LockedByStars").gameObject.SetActive(false);
            var lockedByDevelop = transform.Find("LockedByDevelop").gameObject;
            lockedByDevelop.SetActive(true);

            _numberText.gameObject.SetActive(false);
        }
    }

    void SetNumber(int number)
    {
        _numberText.text = number.ToString();
    }

    public void SetSelected(bool selected)
    {
        var image = GetComponent<Image>();

        // Lock and Unlock call this first, so the cached colour is whatever the Image had at the
        // first such call.
        if (!_defaultColorSettedUp)
        {
            _defaultColorSettedUp = true;
            _defaultColor = image.color;
        }

        if (selected)
        {
            image.color = _selectedColor;
        }
        else
        {
            image.color = _defaultColor;
        }
    }

    public void ShowFlag(int number)
    {
        var flag = transform.Find("Flag").gameObject;
        flag.SetActive(true);

        // Zero or negative numbers show a dash.
        if (number > 0)
        {
            flag.GetComponentInChildren<Text>().text = number.ToString();
        }
        else
        {
            flag.GetComponentInChildren<Text>().text = "-";
        }

        // The flag's tint follows the current interactable state, so call this after Lock or
        // Unlock to match.
        if (GetComponent<Button>().interactable)
        {
            flag.GetComponent<Image>().color = Color.white;
        }
        else
        {
            flag.GetComponent<Image>().color = GetComponent<Button>().colors.disabledColor;
        }
    }

    public void HideFlag()
    {
        var flag = transform.Find("Flag").gameObject;
        flag.SetActive(false);
    }
}
