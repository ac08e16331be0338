/*
 * Gives each cloud a random size from 1 to 2 and a leftward speed, moves it every frame, and
 * destroys it once it reaches LeftBoundX.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
  public float LeftBoundX;

  float _speed;
  Transform _tr;

  void Start() {
    _tr = transform;
    float scale = Random.Range(1f, 2f);
    _tr.localScale = new Vector3(scale, scale, 1);

    _speed = -Random.Range(0.2f, 1f);
  }

  void Update() {
    _tr.Translate(new Vector3(_speed * Time.deltaTime, 0, 0));

    if (_tr.position.x <= LeftBoundX) {
      Destroy(gameObject);
    }
  }
}
