/*
 * Callbacks a drag button sends: press, each drag move, release.
 */
using UnityEngine;

public interface IDragButtonsDelegate
{
    void ButtonSelected(int number);
    void ButtonDeselected(int number);
    void DragMovedTo(Vector2 position);
}
