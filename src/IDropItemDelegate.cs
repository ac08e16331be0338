/// <summary>
/// Told when a dropped item is picked up; crystals add one.
/// </summary>
public interface IDropItemDelegate
{
    void ItemCollected();
}
