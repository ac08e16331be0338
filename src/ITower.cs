/// <summary>
/// Empty marker interface for towers; it declares no members at all.
/// </summary>
public interface ITower
{
}
