/// <summary>
/// Empty marker interface for tower blocks; it declares no members at all.
/// </summary>
public interface ITowerBlock
{
}
