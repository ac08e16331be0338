/*
 * Labels a button with its block type name and, when clicked, passes that type to the editor
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorObjectButton : MonoBehaviour {
  [SerializeField] BlockType _blockType;
  public EditorController Delegate;

  void Start() {
    GetComponentInChildren<Text>().text = _blockType.ToString();
  }

  public void SetBlockType(BlockType type) {
    _blockType = type;
  }

  public void Click() {
    Delegate.ChooseObjectType(_blockType);
  }
}
