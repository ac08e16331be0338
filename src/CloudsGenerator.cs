/*
 * Spawns clouds across a horizontal band that is wider than the world: five at random positions at
 * setup, then one at the right bound every 12 to 20 seconds. Each cloud gets the left bound at
 * which it despawns and the shared parallax factor.
 */
using UnityEngine;

public class CloudsGenerator : MonoBehaviour {
  [SerializeField] GameObject _cloudPrefab;
  [SerializeField] float _cloudsParallaxFactor = 0.6f;
  float _leftBoundX;
  float _rightBoundX;
  Vector2 _cameraSize;
  float _halfWorldHeight;
  Transform _cameraTransform;

  public void SetupAndStart(Vector2 worldSize) {
    // Clouds can be placed up to 3 units beyond half the world height, above or below the camera.
    _halfWorldHeight = worldSize.y / 2 + 3;
    var camera = Camera.main;

    float cameraHeightWorld = camera.orthographicSize * 2f;
    // The orthographic width is the height times the screen aspect ratio; for example, size 5 on
    // 1920x1080 gives 10 units high and about 17.8 wide.
    var cameraWidthWorld = cameraHeightWorld / Screen.height * Screen.width;
    _cameraSize = new Vector2(cameraWidthWorld, cameraHeightWorld);
    _cameraTransform = camera.transform;


    // Each bound is half a camera width plus 12 units past the world edge, and the left bound
    // mirrors the right.
    _rightBoundX = (worldSize.x / 2 + 12 + _cameraSize.x / 2);
    _leftBoundX = -_rightBoundX;

    for (int i = 0; i <= 4; ++i) {
      AddCloud();
    }

    AddCloudOutside();
  }

  void AddCloud() {
    var cloudObject = Instantiate(_cloudPrefab);
    var pos = new Vector2(
      Random.Range(_leftBoundX, _rightBoundX),
      (_cameraTransform.position.y + Random.Range(-_halfWorldHeight, _halfWorldHeight)) * _cloudsParallaxFactor
    );
    cloudObject.transform.position = pos;
    SetupCloud(cloudObject);
  }

  void AddCloudOutside() {
    var cloudObject = Instantiate(_cloudPrefab);
    var pos = new Vector2(
      _rightBoundX,
      (_cameraTransform.position.y + Random.Range(-_halfWorldHeight, _halfWorldHeight)) * _cloudsParallaxFactor
    );
    cloudObject.transform.position = pos;
    Invoke("AddCloudOutside", Random.Range(12f, 20f));
    SetupCloud(cloudObject);
  }

  void SetupCloud(GameObject cloud) {
    cloud.GetComponent<Cloud>().LeftBoundX = _leftBoundX;
    cloud.GetComponent<ParallaxObject>().SetParallaxFactor(_cloudsParallaxFactor);
  }
}
