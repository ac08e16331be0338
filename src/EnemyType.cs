public enum EnemyType
{
    Normal,
    Fast,
    Slow,
    SlowResist,
    Strong,
    Boss
}
