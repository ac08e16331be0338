/// <summary>
/// Tower kinds. A tower code is 200 + 10 * type + level, so 241 is Electro level 1.
/// </summary>
public enum TowerTypes
{
    Simple = 1,
    Big = 2,
    Frost = 3,
    Electro = 4,
    Sniper = 5
}
