/*
 * When it starts, creates one child button for each configured block type and points each button's
 * Delegate at the editor controller.
 */
using UnityEngine;

public class EditorObjectsMenu : MonoBehaviour {
  [SerializeField] GameObject _buttonPrefab;
  [SerializeField] BlockType[] _buttonTypes;
  [SerializeField] EditorController _editorController;

  void Start() {
    foreach (BlockType type in _buttonTypes) {
      var buttonObject = Instantiate(_buttonPrefab, transform);
      var button = buttonObject.GetComponent<EditorObjectButton>();
      // This runs before the new button's own Start, so the label shows this type.
      button.SetBlockType(type);
      button.Delegate = _editorController;
    }
  }
}
