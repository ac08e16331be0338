using System;

/// <summary>
/// One wave of a level. defaultEnemiesCount is the designed size, which boss health scales with.
/// </summary>
[Serializable]
public class Wave
{
    public WaveType type;
    public int enemiesCount;
    public int defaultEnemiesCount;
    public int enemyHealth;
    public int enemyPrice;
}
