/*
 * Holds per-type, per-level tower stats and prices in static tables indexed by level minus one,
 * and maps tower types to prefabs set in the Inspector. TowerController calls the static getters
 * whenever it recomputes damage, range, fire delay, slow and lightning jumps after a level change.
 * Price lookups return 0 past the last level, and sell prices are derived from them. Types without
 * a case get 0, a 1 by 1 size or a null prefab.
 */
using UnityEngine;

public class TowersHelper : MonoBehaviour
{
    /// <summary>
    /// Each row lists levels 1, 2 and 3 in order. Level N reads index N-1, so levels start at 1.
    /// </summary>
    static float[] SIMPLE_DAMAGES = new float[] { 6, 18, 36 };
    static float[] SIMPLE_RANGES = new float[] { 1.6f, 1.8f, 2.0f };
    static float[] SIMPLE_FIRE_DELAYS = new float[] { 0.8f, 0.8f, 0.8f };
    static int[] SIMPLE_PRICES = new int[] { 50, 110, 180 };

    static float[] BIG_DAMAGES = new float[] { 4, 12, 27 };
    static float[] BIG_RANGES = new float[] { 2.2f, 2.2f, 2.2f };
    static float[] BIG_FIRE_DELAYS = new float[] { 1.5f, 1.5f, 1.5f };
    static int[] BIG_PRICES = new int[] { 100, 200, 340 };

    /// <summary>
    /// Frost deals no damage and works through FROST_SLOW_RATIO, which its bullets carry.
    /// </summary>
    static float[] FROST_DAMAGES = new float[] { 0, 0, 0, 0 };
    static float[] FROST_RANGES = new float[] { 2, 2.5f, 3.0f };
    /// <summary>
    /// Frost fires every 0.05 seconds, which is nearly continuous.
    /// </summary>
    static float[] FROST_FIRE_DELAYS = new float[] { 0.05f, 0.05f, 0.05f };
    static int[] FROST_PRICES = new int[] { 120, 220, 320 };
    static float[] FROST_SLOW_RATIO = new float[] { 0.45f, 0.45f, 0.45f };

    static float[] ELECTRO_DAMAGES = new float[] { 9, 21, 40 };
    static float[] ELECTRO_RANGES = new float[] { 2f, 2f, 2f };
    static float[] ELECTRO_FIRE_DELAYS = new float[] { 1.2f, 1.2f, 1.2f };
    static int[] ELECTRO_PRICES = new int[] { 190, 285, 420 };
    /// <summary>
    /// Assigned to Lightning.Jumps for each Electro shot.
    /// </summary>
    static int[] ELECTRO_LIGHTS_COUNT = new int[] { 4, 4, 4 };

    static float[] SNIPER_DAMAGES = new float[] { 48, 101, 163 };
    static float[] SNIPER_RANGES = new float[] { 3.25f, 3.5f, 3.75f };
    static float[] SNIPER_FIRE_DELAYS = new float[] { 1.4f, 1.4f, 1.4f };
    static int[] SNIPER_PRICES = new int[] { 300, 360, 450 };

    /// <summary>
    /// These are the prefabs returned by GetTowerPrefab; Header only groups them in the Inspector.
    /// </summary>
    [Header("Simple Tower")]
    [SerializeField]
    private GameObject simpleTower;
    [Header("Big Tower")]
    [SerializeField]
    private GameObject bigTower;
    [Header("Frost Tower")]
    [SerializeField]
    private GameObject frostTower;
    [Header("Electro Tower")]
    [SerializeField]
    private GameObject electroTower;
    [Header("Sniper Tower")]
    [SerializeField]
    private GameObject sniperTower;

    public static float GetDamage(TowerTypes type, int level)
    {
        switch (type)
        {
            case TowerTypes.Simple:
                return SIMPLE_DAMAGES[level - 1];
            case TowerTypes.Frost:
                return FROST_DAMAGES[level - 1];
            case TowerTypes.Electro:
                return ELECTRO_DAMAGES[level - 1];
            case TowerTypes.Sniper:
                return SNIPER_DAMAGES[level - 1];
            case TowerTypes.Big:
                return BIG_DAMAGES[level - 1];
            default:
                return 0;
        }
    }

    /// <summary>
    /// Range is a distance in world units, which TowerController compares against enemy positions.
    /// </summary>
    public static float GetRange(TowerTypes type, int level)
    {
        switch (type)
        {
            case TowerTypes.Simple:
                return SIMPLE_RANGES[level - 1];
            case TowerTypes.Frost:
                return FROST_RANGES[level - 1];
            case TowerTypes.Electro:
                return ELECTRO_RANGES[level - 1];
            case TowerTypes.Sniper:
                return SNIPER_RANGES[level - 1];
            case TowerTypes.Big:
                return BIG_RANGES[level - 1];
            default:
                return 0;
        }
    }

    /// <summary>
    /// Fire delay is the number of seconds TowerController waits between shots; Big, for example,
    /// fires once every 1.5 s.
    /// </summary>
    public static float GetFireDelay(TowerTypes type, int level)
    {
        switch (type)
        {
            case TowerTypes.Simple:
                return SIMPLE_FIRE_DELAYS[level - 1];
            case TowerTypes.Frost:
                return FROST_FIRE_DELAYS[level - 1];
            case TowerTypes.Electro:
                return ELECTRO_FIRE_DELAYS[level - 1];
            case TowerTypes.Sniper:
                return SNIPER_FIRE_DELAYS[level - 1];
            case TowerTypes.Big:
                return BIG_FIRE_DELAYS[level - 1];
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only Frost slows. The ratio goes to its bullets, or directly to the enemy's SetDamage.
    /// </summary>
    public static float GetSlowRatio(TowerTypes type, int level)
    {
        if (type == TowerTypes.Frost)
        {
            return FROST_SLOW_RATIO[level - 1];
        }
        else
        {
            return 0;
        }
    }

    public static int GetLightsCount(TowerTypes type, int level)
    {
        if (type == TowerTypes.Electro)
        {
            return ELECTRO_LIGHTS_COUNT[level - 1];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns the price listed for this level, or 0 once the index runs past the table. For
    /// Simple, level 4 gives 0, which the tower button shows as "Max".
    /// </summary>
    public static int GetPrice(TowerTypes type, int level)
    {
        int index = level - 1;

        switch (type)
        {
            case TowerTypes.Simple:
                return index < SIMPLE_PRICES.Length ? SIMPLE_PRICES[index] : 0;
            case TowerTypes.Frost:
                return index < FROST_PRICES.Length ? FROST_PRICES[index] : 0;
            case TowerTypes.Electro:
                return index < ELECTRO_PRICES.Length ? ELECTRO_PRICES[index] : 0;
            case TowerTypes.Sniper:
                return index < SNIPER_PRICES.Length ? SNIPER_PRICES[index] : 0;
            case TowerTypes.Big:
                return index < BIG_PRICES.Length ? BIG_PRICES[index] : 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// The refund is half the total listed for levels 1 through level, rounded down to a multiple
    /// of 10. Example: Electro level 1 costs 190, half is 95, and subtracting 5 gives 90; Simple
    /// level 3 sums 50+110+180 = 340, and half of that is 170, already a multiple of 10.
    /// </summary>
    public static int GetSellPrice(TowerTypes type, int level)
    {
        int summPrice = 0;
        for (int i = 1; i <= level; i++)
        {
            summPrice += GetPrice(type, i);
        }

        int selPrice = summPrice / 2;

        // Integer division has already floored the half; subtracting the remainder then drops the
        // ones digit.
        return selPrice - (selPrice % 10);
    }

    /// <summary>
    /// Size per type as an x, y pair. Only Electro and Big differ from 1 by 1, each spanning 2
    /// along one axis.
    /// </summary>
    public static Vector2Int GetSize(TowerTypes type)
    {
        switch (type)
        {
            case TowerTypes.Electro:
                return new Vector2Int(2, 1);
            case TowerTypes.Big:
                return new Vector2Int(1, 2);
            default:
                return new Vector2Int(1, 1);
        }
    }

    /// <summary>
    /// Unlike the other members, this is an instance method because it reads the serialized prefab
    /// fields. Types without a case yield null.
    /// </summary>
    public GameObject GetTowerPrefab(TowerTypes type)
    {
        GameObject towerPrefab = null;
        switch (type)
        {
            case TowerTypes.Simple:
                towerPrefab = simpleTower;
                break;
            case TowerTypes.Frost:
                towerPrefab = frostTower;
                break;
            case TowerTypes.Electro:
                towerPrefab = electroTower;
                break;
            case TowerTypes.Sniper:
                towerPrefab = sniperTower;
                break;
            case TowerTypes.Big:
                towerPrefab = bigTower;
                break;

            default:
                return null;
        }

        return towerPrefab;
    }
}
