/// <summary>
/// Kinds of wave; each Wave stores one in its type field.
/// </summary>
public enum WaveType
{
    Normal,
    Fast,
    Slow,
    SlowResist,
    Boss,
    NormalAndFast
}
