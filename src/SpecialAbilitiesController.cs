using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The crystals: their count, the crystals killed enemies drop, the packs bought, and the lightning
/// skill they pay for, dragged from its button onto the field.
/// </summary>
public class SpecialAbilitiesController : MonoBehaviour, IDragButtonsDelegate, IDropItemDelegate
{
    private const int KILLS_PER_DROPPED_CRYSTAL = 10;
    private const float LIGHTNING_DAMAGE = 150f;
    private const int LIGHTNING_JUMPS = 10;
    private const int SKILL_HINT_LEVEL = 5;
    private const int SKILL_HINT_NUMBER = 5;

    [SerializeField] private Text _crystalsText;
    [SerializeField] private DragButton _lightningButton;
    [SerializeField] private GameObject _lightningPrefab;
    [SerializeField] private GameObject _crystalPrefab;
    [SerializeField] private InterfaceController _interfaceController;
    [SerializeField] private Text[] _packPriceTexts;

    private Purchaser _purchaser;
    private Lightning _lightning;
    private Vector2 _strikePoint;
    private bool _isDragged;
    private bool _skillHintShown;
    private bool _skillUsed;
    private int _killedEnemies;

    void Start()
    {
        _lightningButton.Delegate = this;
        SetCrystals(GameData.GetData(DataKey.CrystalsCount));

        // The Purchaser is the one the menu keeps alive.
        _purchaser = FindObjectOfType<Purchaser>();
        for (int i = 0; i < _packPriceTexts.Length; i++)
        {
            _packPriceTexts[i].text = _purchaser != null ? _purchaser.GetCrystalsPrice(i + 1) : "-";
        }
    }

    private void SetCrystals(int count)
    {
        GameData.SetData(DataKey.CrystalsCount, count);
        _crystalsText.text = count.ToString();
    }

    public void AddCrystals(int count)
    {
        SetCrystals(GameData.GetData(DataKey.CrystalsCount) + count);
    }

    public void BuyCrystalsPack(int packNumber)
    {
        if (_purchaser != null)
        {
            _purchaser.BuyCrystalsPack(packNumber);
        }
    }

    /// <summary>
    /// Every Nth killed enemy drops a crystal where it fell.
    /// </summary>
    public void EnemyKilled(Vector3 position)
    {
        _killedEnemies++;
        if (_killedEnemies % KILLS_PER_DROPPED_CRYSTAL == 0)
        {
            Instantiate(_crystalPrefab, position, Quaternion.identity).GetComponent<DropItem>().Delegate = this;
        }
    }

    public void ItemCollected()
    {
        AddCrystals(1);
        SoundController.PlayCrystallCollected();
    }

    /// <summary>
    /// Shows the skill hint on its level, until the skill is first used; answers whether it did.
    /// </summary>
    public bool ShowSkillHint()
    {
        _skillHintShown = GameController.SelectedLevel == SKILL_HINT_LEVEL && !_skillUsed;
        if (_skillHintShown)
        {
            _interfaceController.ShowHintNumber(SKILL_HINT_NUMBER);
        }
        return _skillHintShown;
    }

    private void Strike(Vector2 point)
    {
        int crystals = GameData.GetData(DataKey.CrystalsCount);
        if (crystals < Constants.LIGHTNING_ABILITY_PRICE)
        {
            return;
        }
        SetCrystals(crystals - Constants.LIGHTNING_ABILITY_PRICE);
        _skillUsed = true;

        if (_lightning == null)
        {
            _lightning = Instantiate(_lightningPrefab).GetComponent<Lightning>();
        }
        _lightning.gameObject.SetActive(true);
        _lightning.Damage = LIGHTNING_DAMAGE;
        _lightning.Jumps = LIGHTNING_JUMPS;
        // The bolt falls on the drop point and jumps from there to the enemies within its reach.
        _lightning.SetTarget(null, point);
        SoundController.Play(SoundTypes.BigLightning);
        CameraShaker.Shake();

        if (_skillHintShown)
        {
            _skillHintShown = false;
            _interfaceController.RemoveHintAboutStartGame();
        }
    }

    #region IDragButtonsDelegate

    public void ButtonSelected(int number)
    {
        _isDragged = false;
    }

    public void DragMovedTo(Vector2 position)
    {
        _strikePoint = position;
        _isDragged = true;
    }

    public void ButtonDeselected(int number)
    {
        if (_isDragged)
        {
            Strike(_strikePoint);
        }
    }

    #endregion
}
