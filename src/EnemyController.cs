/*
 * Moves one enemy along the points of an IMovePointsKeeper, applies hits and slows, and reports
 * death or escape to an IEnemyDelegate. Each frame Update advances speed × speed ratio × frame
 * time, reaching as many targets as that distance covers and asking FindNextMovePoint for the next
 * one. Once EndPoint calls ReachEndPoint, the enemy keeps going straight for one more unit, then
 * reports EnemyGone and deactivates. SetDamage lowers health and shows it by shrinking a health
 * bar or the whole enemy; on death it reports EnemyDead and deactivates. OnEnable resets per-run
 * state so a deactivated instance can be set up again through SetInitial and the other setters.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
    [SerializeField] private GameObject _hitEffect;
    [SerializeField] private GameObject _deadEffect;
    [SerializeField] private GameObject _healthBarPrefab;
    /// <summary>
    /// Vertical offset added to the spawned health bar's position.
    /// </summary>
    [SerializeField] private float _healthAdditionalY;

    private Vector3                  _targetMovePosition = Vector3.zero;
    private Vector3                  _moveVector;
    private Transform                _tr;
    /// <summary>
    /// Index of the path point being approached. 0 means no path point has been chosen yet, which
    /// Update treats as a fresh start.
    /// </summary>
    private int                      _currentMovePointNumber;
    /// <summary>
    /// Multiplier on _speed from the strongest current slow, or 1 when the enemy is not slowed; it
    /// is also sent to the animation player.
    /// </summary>
    private float                    _speedRatio = 1f;
    private float                    _speed;
    private bool                     _slowResist;
    /// <summary>
    /// Seconds until the current slow wears off.
    /// </summary>
    private float                    _slowDuration;
    private IMovePointsKeeper        _movePointsKeeper;
    private IEnemyDelegate           _delegate;
    private Transform                _healthBar;
    /// <summary>
    /// x scale of a full health bar, read from the bar in Start; without a bar it is the enemy's
    /// full scale.
    /// </summary>
    private float                    _initialHealthScale = 0.65f;
    private SpineAnimationPlayer     _animationPlayer;
    /// <summary>
    /// Total distance moved since enabling, including the final run after the end point.
    /// </summary>
    private float                    _passedDistance;
    private int                      _damage;
    private int                      _price;
    private float                    _health = 1f;
    private float                    _maxHealth = 1f;

    /// <summary>
    /// Distance still to walk after touching the end point, starting at _maxLastDistance.
    /// </summary>
    private float                    _lastDistance = 1f;
    /// <summary>
    /// Direction of the last path step, reused for the straight run after the end point.
    /// </summary>
    private Vector3                  _lastNormalizedMoveVector;
    private const float              _maxLastDistance = 1f;
    private bool                     _collidedWithEndPoint;
    private float                    _moveShift;
    private Color                    _defaultColor;
    /// <summary>
    /// false uses lane-keeping corner targets, true walks exactly through the path points.
    /// </summary>
    private bool                     _simplePathFindingMode;
    /// <summary>
    /// Set once Start has run. SetDamage and OnEnable check it because OnEnable runs before the
    /// first Start, while _tr is still unassigned.
    /// </summary>
    private bool                     _activated;

    void Start() {
        _tr = transform;
        _animationPlayer = GetComponent<SpineAnimationPlayer>();
        if (_healthBarPrefab != null) {
            // The bar is a child, so it moves with the enemy and is deactivated with it.
            _healthBar = GameObject.Instantiate(_healthBarPrefab, _tr).transform;
            _healthBar.position += new Vector3 (0f, _healthAdditionalY, 0f);
            _initialHealthScale = _healthBar.localScale.x;
        } else {
            _tr.localScale = new Vector3(_initialHealthScale, _initialHealthScale);
        }
        _activated = true;
    }

    void OnEnable() {
        // Runs on every activation, including reuse after the enemy died or escaped.
        _currentMovePointNumber = 0;
        _speedRatio             = 1f;
        _lastDistance           = _maxLastDistance;
        _collidedWithEndPoint   = false;
        _passedDistance         = 0f;
        if (_healthBar != null) {
            _healthBar.localScale = new Vector3(_initialHealthScale, _healthBar.localScale.y);
        } else if (_activated) {
            // Without a bar the enemy's own scale shrank with its health; Start sets it the first
            // time.
            _tr.localScale = new Vector3(_initialHealthScale, _initialHealthScale);
        }
    }

    void Update() {
        // A fresh run has no target beyond the spawn point yet, so path point 1 is picked first.
        if ((_movePointsKeeper != null) && (_currentMovePointNumber == 0)) {
            FindNextMovePoint();
        }

        // At speed 2, ratio 0.5 and 0.1 s per frame, the enemy moves 0.1 units.
        float moveLength = _speed * _speedRatio * Time.deltaTime;
        _passedDistance += moveLength;
        if (_collidedWithEndPoint) {
            _lastDistance -= moveLength;
            if (_lastDistance > 0) {
                _tr.Translate(_lastNormalizedMoveVector * moveLength);
            } else {
                _delegate.EnemyGone(_damage);
                gameObject.SetActive(false);
            }
        } else {
            Vector3 moveVector = Vector3.zero;
            // Spends the whole frame's distance. If the target is 0.05 away and 0.2 is available,
            // the enemy steps onto the target, picks the next one and moves the remaining 0.15
            // toward it.
            while (moveLength > 0f) {
                moveVector = _targetMovePosition - _tr.position;
                float distance = moveVector.magnitude;
                if (distance >= moveLength) {
                    _lastNormalizedMoveVector = moveVector.normalized;
                     _tr.Translate(_lastNormalizedMoveVector * moveLength);
                    moveLength = 0f;
                } else {
                     _tr.Translate(moveVector);
                     moveLength -= distance;
                     FindNextMovePoint();
                }
            }

            if (_animationPlayer != null) {
                if (moveVector.x != 0 || moveVector.y != 0) {
                    // The larger component picks the facing; equal components choose Top or
                    // Bottom.
                    if (Mathf.Abs(moveVector.x) > Mathf.Abs(moveVector.y)) {
                        if (moveVector.x < 0f) {
                            _animationPlayer.PlayAnimation(AnimationType.Left);
                        } else {
                            _animationPlayer.PlayAnimation(AnimationType.Right);
                        }
                    } else {
                        if (moveVector.y < 0f) {
                            _animationPlayer.PlayAnimation(AnimationType.Bottom);
                        } else {
                            _animationPlayer.PlayAnimation(AnimationType.Top);
                        }
                    }
                }
            }
        }

        if (_slowDuration > 0f) {
            _slowDuration -= Time.deltaTime;
            // When the slow runs out, speed and animation return to normal.
            if (_slowDuration <= 0) {
                _speedRatio = 1f;
                if (_animationPlayer != null) {
                    _animationPlayer.SetSpeedScale(_speedRatio);
                }
            }
        }
    }

    private void FindNextMovePoint() {
        if (_simplePathFindingMode) {
            FindNextMovePointSimple();
        } else {
            FindNextMovePointUsingDeviation();
        }
    }

    /// <summary>
    /// The enemy can walk a lane offset from the path, for example after spawn jitter. At a corner,
    /// the target is where that lane meets the lane at the same offset on the next leg, so the size
    /// of the offset carries through the turn. With the corner at (0,0), the enemy at (3, 0.25) and
    /// an upward next leg, deviation is 0.25 and the target is (-0.25, 0.25).
    /// </summary>
    private void FindNextMovePointUsingDeviation() {
         _currentMovePointNumber++;

        Vector3 currentPosition = _tr.position;
        Vector3 currentMovePoint = _movePointsKeeper.GetMovePoint(_currentMovePointNumber);
        Vector3 nextMovePoint = _movePointsKeeper.GetMovePoint(_currentMovePointNumber + 1);
        if (currentMovePoint != nextMovePoint) {
            if (currentMovePoint.x == nextMovePoint.x) {
                if (currentMovePoint.y < nextMovePoint.y) { // up
                    float deviation =  currentPosition.y - currentMovePoint.y;
                    if (currentPosition.x > currentMovePoint.x) {
                        _targetMovePosition = new Vector3(currentMovePoint.x - deviation, currentMovePoint.y + deviation, 0f);
                    } else {
                        _targetMovePosition = new Vector3(currentMovePoint.x + deviation, currentMovePoint.y + deviation, 0f);
                    }
                } else {
                    float deviation =  currentPosition.y - currentMovePoint.y;
                    if (currentPosition.x > currentMovePoint.x) {
                        _targetMovePosition = new Vector3(currentMovePoint.x + deviation, currentMovePoint.y + deviation, 0f);
                    } else {
                        _targetMovePosition = new Vector3(currentMovePoint.x - deviation, currentMovePoint.y + deviation, 0f);
                    }
                }
            } else {
                if (currentMovePoint.x < nextMovePoint.x) { // right
                    float deviation =  currentPosition.x - currentMovePoint.x;
                    if (currentPosition.y > currentMovePoint.y) {
                        _targetMovePosition = new Vector3(currentMovePoint.x + deviation, currentMovePoint.y - deviation, 0f);
                    } else {
                        _targetMovePosition = new Vector3(currentMovePoint.x + deviation, currentMovePoint.y + deviation, 0f);
                    }
                } else {
                    float deviation =  currentPosition.x - currentMovePoint.x;
                    if (currentPosition.y > currentMovePoint.y) {
                        _targetMovePosition = new Vector3(currentMovePoint.x + deviation, currentMovePoint.y + deviation, 0f);
                    } else {
                        _targetMovePosition = new Vector3(currentMovePoint.x + deviation, currentMovePoint.y - deviation, 0f);
                    }
                }
            }
        } else {
            // For a repeated point: if the previous target is within 0.5 of it on x, the enemy is
            // on a vertical leg and keeps its x; otherwise it keeps its y.
            if (Mathf.Abs(_targetMovePosition.x - currentMovePoint.x) < 0.5f)  {
                _targetMovePosition = new Vector3(currentPosition.x, currentMovePoint.y, 0f);
            } else {
                _targetMovePosition = new Vector3(currentMovePoint.x, currentPosition.y, 0f);
            }
        }
    }

    /// <summary>
    /// Targets the path points themselves, ignoring any lane offset.
    /// </summary>
    private void FindNextMovePointSimple() {
        _currentMovePointNumber++;
        _targetMovePosition = _movePointsKeeper.GetMovePoint(_currentMovePointNumber);
    }

    public void SetMovePointsKeeper(IMovePointsKeeper movePointsKeeper) {
        _movePointsKeeper = movePointsKeeper;
    }

    public void SetDamage(float damage, float slowRatio) {
        // Hits on a dead, inactive or not-yet-started enemy are ignored.
        if ((_health <= 0) || (gameObject == null) || (!gameObject.activeInHierarchy) || (!_activated)) {
            return;
        }

        if (!_slowResist) {
            // A slowRatio of 0.3 gives a speed ratio of 0.7; a slowRatio of 0 or less leaves speed
            // alone.
            float newRatio = 1f - slowRatio;
            if (newRatio < 1f) {
                ChangeSpeedRatio(newRatio);
            } 
        }

        if (damage > 0) {
            _health -= damage;
            if (_health <= 0) {
                if (_delegate != null) {
                    _delegate.EnemyDead(_tr.position, _price);
                }
                if (_deadEffect) {
                    GameObject.Instantiate(_deadEffect, _tr.position, _tr.rotation);
                }
                gameObject.SetActive(false);
            } else {
                if (_hitEffect) {
                    GameObject.Instantiate(_hitEffect, _tr);
                }
                if (_healthBar != null) {
                    // The bar's x scale tracks the health fraction, so half health halves it.
                    float hpScale = _initialHealthScale * _health / _maxHealth;
                    _healthBar.localScale = new Vector3(hpScale, _healthBar.localScale.y);
                } else {
                    // Without a bar, the enemy shrinks toward 40% of full size as health nears
                    // zero; at half health a scale of 0.65 becomes 0.455.
                    float scale = _initialHealthScale * (1f - (1f - _health / _maxHealth) * 0.6f);
                    _tr.localScale = new Vector3(scale, scale);
                }
            }           
        }
    }

    private void ChangeSpeedRatio(float newRatio) {
        // Only an equal or stronger slow takes effect and restarts the timer. At ratio 0.5, a hit
        // giving 0.7 changes nothing, while another 0.5 refreshes the duration.
        if (newRatio <= _speedRatio) {
            _speedRatio = newRatio;
            _slowDuration = Constants.SLOW_DURATION;
            if (_animationPlayer != null) {
                _animationPlayer.SetSpeedScale(_speedRatio);
            }
        }
    }

    public void SetDelegate(IEnemyDelegate newDelegate) {
        _delegate = newDelegate;
    }

    public void SetInitialMovePointPosition(Vector3 position) {
        _targetMovePosition = position;
    }

    /// <summary>
    /// Health and max health start equal, so the health display starts full.
    /// </summary>
    public void SetInitial(float health, float speed, bool slowResist, int damage, int price) {
        _health     = health;
        _maxHealth  = health;
        _speed      = speed;
        _slowResist = slowResist;
        _damage     = damage;
        _price      = price;
    }

    /// <summary>
    /// Switches Update to the final straight run.
    /// </summary>
    public void ReachEndPoint() {
        _collidedWithEndPoint = true;
    }

    public float GetPassedDistance() {
        return _passedDistance;
    }
}
