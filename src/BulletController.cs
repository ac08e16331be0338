/*
 * Moves a fired projectile each frame toward a target point and deals damage when it gets close.
 * Update refreshes the point from the target while the target exists, so once the target is gone
 * the bullet flies to the last known position. Straight bullets head directly at the point.
 * Rockets fly along their own up axis and turn toward the point at a limited rate. On a hit the
 * bullet damages one enemy or a splash area, then deactivates itself for reuse.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    [SerializeField] private GameObject _explosionEffect;
    [SerializeField] private BulletMoveType _moveType;
    /// <summary>
    /// Rocket flights overwrite this after every turn with the current heading, in the range -180
    /// to 180 degrees.
    /// </summary>
    [SerializeField] private float _angle;
    /// <summary>
    /// Zero means a single-target hit; any other value damages every enemy within this distance.
    /// </summary>
    [SerializeField] private float _splashRange;
    /// <summary>
    /// Extra reach added to one frame's step when testing for a hit, so a fast bullet does not step
    /// past the point.
    /// </summary>
    [SerializeField] private float _hitDistance;
    [SerializeField] private AudioClip _audio;

    [System.NonSerialized] public float Damage;
    [System.NonSerialized] public float SlowRatio;

    public float speed = 20f;

    private Transform _target;
    private Vector3 _movePosition;
    private Transform _tr;
    /// <summary>
    /// Degrees a rocket may turn per unit of distance travelled; SetTarget resets it to zero.
    /// </summary>
    private float _rotateSpeed;
    private float _flyTime;
    /// <summary>
    /// Until 0.3 s has passed, a rocket moves 1.5 times faster and its turn rate only creeps up.
    /// </summary>
    private const float _startRocketFlyTime = 0.3f;
    
    private const float c_DefaultRocketRotateSpeed = 42.5f;

    private void Start()
    {
        _tr = transform;
    }

    private void Update() 
    {
        if(_target != null) 
        {
            _movePosition = _target.position;
        }

        if (_moveType == BulletMoveType.Rocket)
        {
            _flyTime += Time.deltaTime;
            
            // From 0.3 s to 3 s the turn rate is raised to at least 42.5. Outside that window it
            // climbs by 20 per second, so a new rocket barely turns and a long-flying one keeps
            // tightening.
            if (_flyTime > _startRocketFlyTime && _flyTime < 3f)
            {
                if (_rotateSpeed < c_DefaultRocketRotateSpeed)
                {
                    _rotateSpeed = c_DefaultRocketRotateSpeed;
                }
            }
            else
            {
                _rotateSpeed = _rotateSpeed + 20*Time.deltaTime;
            }
        }

        Vector3 direction = _movePosition - _tr.position;
        // The game plays in the XY plane; dropping z stops depth from affecting distance or
        // heading.
        direction.z = 0f;
        float distance = speed * Time.deltaTime;

        // For example, speed 20 over 0.05 s gives a step of 1, so with a hit distance of 0.2 any
        // point closer than 1.2 counts as a hit.
        if (direction.magnitude < distance + _hitDistance) 
        {
            HitTarget();
        } else 
        {
            MoveToTarget(distance, direction);
        }
    }

    private void MoveToTarget(float distance, Vector3 direction) 
    {
        if (_moveType == BulletMoveType.Straight) 
        {
            _tr.Translate(direction.normalized * distance, Space.World);
            // SignedAngle is negated to give the counterclockwise angle from up to the direction,
            // so the sprite's up axis points along the flight.
            _tr.localRotation = Quaternion.Euler(new Vector3(
                0f,
                0f,
                - Vector2.SignedAngle(direction, Vector2.up)));
        } 
        else 
        {
            if (_flyTime < _startRocketFlyTime)
            {
                distance *= 1.5f;
            }
            
            // Rockets move along their current facing rather than straight at the point, which
            // makes them curve in.
            _tr.Translate(_tr.up.normalized * distance, Space.World);

            float needAngle = -Vector2.SignedAngle(direction, Vector2.up);
            
            float deltaAngle = CalculateDifferenceBetweenSignedAngles(needAngle, GetSignedAngle());
            float absDeltaAngle = Mathf.Abs(deltaAngle);
            
            // The turn allowed this frame follows the distance moved, and is doubled when that
            // distance is below one unit.
            float predictSpeed = _rotateSpeed * distance;
            if (distance < 1f)
            {
                predictSpeed *= 2;
            }

            // If the allowance covers the gap, the rocket snaps onto the heading. Otherwise it
            // turns by the allowance toward it; for example, a gap of -30 with an allowance of 10
            // rotates by -10.
            if (predictSpeed >= absDeltaAngle) 
            {
                _tr.Rotate(0f,0f,deltaAngle);
            } 
            else 
            {
                if (deltaAngle < 0f)
                {
                    _tr.Rotate(0f,0f,-predictSpeed);
                }
                else
                {
                    _tr.Rotate(0f,0f,predictSpeed);
                }
            }

            _angle = GetSignedAngle();
        }
    }

    /// <summary>
    /// Euler z is returned in 0 to 360; values of 180 or more are shifted so that, for example, 270
    /// becomes -90.
    /// </summary>
    private float GetSignedAngle()
    {
        float angle = _tr.localRotation.eulerAngles.z;
        if (angle >= 180)
        {
            angle = angle - 360;
        }

        return angle;
    }

    private float UnsignedAngleFromSigned(float signed)
    {
        if (signed < 0)
        {
            return 360 - Mathf.Abs(signed);
        }
        else
        {
            return signed;
        }
    }

    /// <summary>
    /// Wraps the difference to the shorter turn: 170 minus -170 is 340, which becomes -20.
    /// </summary>
    private float CalculateDifferenceBetweenSignedAngles(float angle1, float angle2)
    {
        float result = angle1 - angle2;
        float resultAbs = Mathf.Abs(result);
        if (resultAbs >= 180)
        {
            result = result > 0 ? result - 360 : 360 - resultAbs;
        }

        return result;
    }

    private void HitTarget() 
    {
        if (_splashRange == 0) 
        {
            if (_target != null) 
            {
                // Damage lands only if the target still has an EnemyController.
                var target = _target.gameObject.GetComponent<EnemyController>();
                if (target != null) 
                {
                    target.SetDamage(Damage, SlowRatio);
                }
            }
        } 
        else 
        {
            HitSplash(_splashRange);
        }

        if (_explosionEffect != null) 
        {
            Instantiate(_explosionEffect, _tr.position, _tr.rotation);
            CameraShaker.Shake();
            if (_audio != null) 
            {
                // The explosion sound is skipped once the shared tower counter reaches its maximum,
                // which limits how many clips overlap.
                if (TowerController.sShotsWithSoundWhileLastMoment < TowerController.cMaximumShotsWithSoundCount) 
                {
                    AudioSource.PlayClipAtPoint(_audio, Vector3.zero, 0.4f);
                }
            }
        }

        // Deactivating rather than destroying lets BulletsPool hand this bullet out again.
        gameObject.SetActive(false);
    }

    private void HitSplash(float range) 
    {
        // Each splash hit scans every object tagged Enemy and measures distance in 2D, ignoring z.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (var enemy in enemies) 
        {
            if (Vector2.Distance(enemy.transform.position, transform.position) <= range) 
            {
                var target = enemy.GetComponent<EnemyController>();
                if (target != null) 
                {
                    target.SetDamage(Damage, SlowRatio);
                }
            }
        }
    }

    /// <summary>
    /// Target must not be null; its position is copied at once so the bullet has a point to fly to.
    /// A bullet given out again by the pool starts its flight anew.
    /// </summary>
    public void SetTarget(Transform target) 
    {
        _target = target;
        _movePosition = _target.position;
        _flyTime = 0f;
        _rotateSpeed = 0f;
    }

    
}
