/*
 * Runs one placed tower. Until Activate is called it only blinks; afterwards each frame it counts
 * down a cooldown and, at zero, fires in one of four modes chosen by type and settings. Stats come
 * from TowersHelper for the current level and are recomputed by UpdateParameters, which Upgrade
 * calls and which CheckAndSetup runs once from Start or SetSelected. Shots go out as pooled
 * bullets, lightning or direct damage, and each may play a sound, an attack animation and a head
 * recoil. A static counter shared by all towers thins out overlapping shot sounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerController : MonoBehaviour, ITower
{
    /// <summary>
    /// Counts the shot sounds played by all towers within the last cShowLastMomentDelay seconds.
    /// Each sound adds one and schedules its own decrement.
    /// </summary>
    public static int sShotsWithSoundWhileLastMoment = 0;
    private const float cShowLastMomentDelay = 0.4f;
    /// <summary>
    /// Once this many recent sounds are counted, further shots play silently.
    /// </summary>
    public const int cMaximumShotsWithSoundCount = 3;
    [SerializeField]
    private GameObject _bullet;
    [SerializeField]
    private GameObject _rangeCircle1UnitSize;
    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private float _shotSoundVolumeMultipler = 1;
    [SerializeField]
    private float[] _scales;
    private float _fireDelay = 1;
    [SerializeField]
    private TowerTypes _type;
    [SerializeField]
    private AudioClip _shotSound;
    [SerializeField]
    private float[] _bulletPositionAdditionalsY;
    private float _range = 2;
    [SerializeField]
    private bool _randomTargetEveryShot;
    [SerializeField]
    private GameObject _headPrefab;

    private TowerHeadController _head;

    /// <summary>
    /// Until Activate sets this, Update returns at once and the tower only blinks.
    /// </summary>
    private bool _isActivated;
    private Transform _tr;
    private Transform _target;
    /// <summary>
    /// Seconds left before the next shot. It can dip slightly below zero before it is refilled.
    /// </summary>
    private float _cooldown;
    private bool _selected;
    private GameObject _rangeCircle;
    private float _damage = 1;

    private int _level = 1;

    private bool _isSettedUp;
    /// <summary>
    /// When set, the tower hits every enemy in range at once. CheckAndSetup sets it for Frost and
    /// Big.
    /// </summary>
    private bool _areaShooting;
    private float _slowRatio;

    private ITowerBlock _block;

    private AudioSource _audioSource;
    private SpineAnimationPlayer _animationHelper;
    // This tower's shots still counted in sShotsWithSoundWhileLastMoment.
    private int _shotsWithSoundWhileLastMoment;


    /// <summary>
    /// Turns a placed tower into a working one: it stops the blink, restores the sprite and creates
    /// the AudioSource that shot sounds need.
    /// </summary>
    public void Activate()
    {
        _isActivated = true;

        CancelBlink();

        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.clip = _shotSound;
        _audioSource.playOnAwake = false;
    }

    public bool IsActivated()
    {
        return _isActivated;
    }

    // Start is called before the first frame update
    void Start()
    {
        _tr = transform;
        _animationHelper = gameObject.GetComponentInChildren<SpineAnimationPlayer>();

        if (_animationHelper == null)
        {
            Debug.LogError("Tower Rendered is missing");
        }

        // Skipped if SetSelected already ran setup. Otherwise it fills _range, _damage and the
        // other stats from TowersHelper.
        CheckAndSetup();

        if (_headPrefab != null)
        {
            // The head is parented to the tower and given the current level, which Upgrade may
            // already have raised.
            _head = Instantiate(_headPrefab, _tr).GetComponent<TowerHeadController>();
            _head.SetLevel(_level);
        }

        if (!_isActivated)
        {
            float blinkSpeed = 0.3f;
            // After a 0.5 s wait, visibility toggles every 0.3 s until Activate cancels it.
            InvokeRepeating("Blink", 0.5f, blinkSpeed);
        }
    }

    private void Blink()
    {
        // Uses this object's sprite, or a child's sprite if it has none.
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite == null)
        {
            sprite = gameObject.GetComponentInChildren<SpriteRenderer>();
        }
        sprite.enabled = !sprite.enabled;

        if (_head != null)
        {
            var headSprite = _head.GetComponent<SpriteRenderer>();
            headSprite.enabled = !headSprite.enabled;
        }
    }

    /// <summary>
    /// Undoes Blink. It stops the repeat and leaves the sprites shown, since the blink could have
    /// stopped on a hidden frame.
    /// </summary>
    void CancelBlink()
    {
        CancelInvoke("Blink");
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite == null)
        {
            sprite = gameObject.GetComponentInChildren<SpriteRenderer>();
        }
        if (sprite != null)
        {
            sprite.enabled = true;
            sprite.color = Color.white;
        }

        if (_head != null)
        {
            var headSprite = _head.GetComponent<SpriteRenderer>();
            headSprite.enabled = true;
        }
    }

    private void CheckAndSetup()
    {
        // Runs once per tower; the flag makes later calls return at once.
        if (_isSettedUp)
        {
            return;
        }
        _isSettedUp = true;

        switch (_type)
        {
            case TowerTypes.Frost:
            case TowerTypes.Big:
                _areaShooting = true;
                break;
            default:
                break;
        }

        UpdateParameters();
    }

    public void SetSelected(bool selected)
    {
        // The early return on the same state keeps a second select from spawning a duplicate
        // circle.
        if (selected == _selected)
        {
            return;
        }

        // Ensures _range is filled before the circle is sized.
        CheckAndSetup();

        _selected = selected;

        if (_rangeCircle1UnitSize != null)
        {
            if (_selected)
            {
                _rangeCircle = Instantiate(_rangeCircle1UnitSize, _tr);
                // Example: a range of 2 gives a scale of 4.
                var scale = _range * 2;
                _rangeCircle.transform.localScale = Vector3.one * scale;
            }
            else
            {
                Destroy(_rangeCircle);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (!_isActivated)
        {
            return;
        }

        // handle cooldown
        if (_cooldown > 0)
        {
            _cooldown -= Time.deltaTime;
        }

        // Rechecked after the decrement so the tower fires on the very frame the cooldown reaches
        // zero.
        if (_cooldown > 0)
        {
            return;
        }

        // Mode order: Electro always uses lightning, then the area types, then random-target
        // towers, then the default most-advanced target.
        if (_type == TowerTypes.Electro)
        {
            UpdateTarget();
            LightningShoot(_target);
        }
        else if (_areaShooting)
        {
            SplashShoot();
        }
        else if (_randomTargetEveryShot)
        {
            RandomShoot();
        }
        else
        {
            // Keeps the current target while it is active and in range.
            UpdateTarget();
            if (_target != null)
            {
                Shoot();
            }
        }
    }

    /// <summary>
    /// With a bullet prefab, it reuses a pooled bullet of this type, or creates one and registers
    /// it with the pool. Without a prefab, it hits the target's EnemyController at once with
    /// _damage and the slow ratio.
    /// </summary>
    void CreateBullet(float damage, Transform target)
    {
        if (_bullet != null)
        {
            GameObject bulletObj = BulletsPool.Instance().GetBullet(_type);

            if (bulletObj == null)
            {
                Debug.Log("Create bullet");
                bulletObj = Instantiate(_bullet);
                // add to pool
                BulletsPool.Instance().AddToPool(bulletObj, _type);
            }
            else
            {
                Debug.Log("Use bullet from pool");
                bulletObj.SetActive(true);
            }

            bulletObj.transform.position = new Vector3(_tr.position.x, _tr.position.y + _bulletPositionAdditionalsY[_level - 1], 0);

            BulletController controller = bulletObj.GetComponent<BulletController>();
            controller.Damage = damage;
            controller.SetTarget(target);
            controller.SlowRatio = _slowRatio;
        }
        else
        {
            EnemyController controller = target.GetComponent<EnemyController>();
            if (controller != null)
            {
                controller.SetDamage(_damage, _slowRatio);
            }

        }
    }

    private void DescreaseShotsWithSoundCount()
    {
        _shotsWithSoundWhileLastMoment--;
        TowerController.sShotsWithSoundWhileLastMoment--;
        if (TowerController.sShotsWithSoundWhileLastMoment < 0)
        {
            TowerController.sShotsWithSoundWhileLastMoment = 0;
        }
    }

    void Shoot()
    {
        // A missing or disabled target fires nothing and leaves the cooldown at or below zero, so
        // the tower tries again next frame.
        if (IsTargetActive())
        {
            CreateBullet(_damage, _target);
            // Adding rather than assigning keeps any overshoot. A cooldown of -0.02 plus 0.8
            // becomes 0.78, so the average rate stays at one shot per delay.
            _cooldown += _fireDelay;

            TryToPlayShotSound();

            TryToPlayAnimation();

            if (_head != null)
            {
                _head.Shot();
            }
        }
    }

    void RandomShoot()
    {
        // FindRandomTarget avoids repeating the last target when another enemy is in range.
        FindRandomTarget();
        Shoot();
    }

    private bool IsPositionInsideShotRange(Vector2 position)
    {
        // Distance is measured in 2D, and a position exactly on the edge counts as inside.
        float distance = Vector2.Distance(position, _tr.position);
        if (distance <= _range)
        {
            return true;
        }

        return false;
    }

    void LightningShoot(Transform target)
    {
        if (target == null)
        {
            return;
        }

        GameObject bulletObj = BulletsPool.Instance().GetBullet(_type);

        if (bulletObj == null)
        {
            bulletObj = Instantiate(_bullet);
            // add to pool
            BulletsPool.Instance().AddToPool(bulletObj, _type);
        }
        else
        {
            bulletObj.SetActive(true);

        }

        Vector3 start = new Vector3(this.transform.position.x, _tr.position.y + _bulletPositionAdditionalsY[_level - 1], 0);
        bulletObj.transform.position = start;

        Lightning lightning = bulletObj.GetComponent<Lightning>();
        lightning.Damage = _damage;
        // The jump count comes from TowersHelper, which returns 4 at every Electro level.
        lightning.Jumps = TowersHelper.GetLightsCount(_type, _level);
        lightning.SetTarget(target, start);

        // Assigned, not added, so any overshoot below zero is dropped.
        _cooldown = _fireDelay;
        TryToPlayShotSound();
        TryToPlayAnimation();
    }

    void SplashShoot()
    {
        // Every active enemy in range gets its own bullet in the same frame.
        var enemies = GameObject.FindGameObjectsWithTag("Enemy");
        bool isTargetExists = false;

        foreach (GameObject enemy in enemies)
        {
            if (enemy.activeInHierarchy && IsPositionInsideShotRange(enemy.transform.position))
            {
                CreateBullet(_damage, enemy.transform);
                isTargetExists = true;
            }
        }

        if (isTargetExists)
        {
            _cooldown += _fireDelay;
            TryToPlayShotSound();

            TryToPlayAnimation();
        }
        else
        {
            // With nobody in range, the tower checks again after 0.1 s rather than every frame.
            _cooldown = 0.1f;
        }
    }

    private void TryToPlayAnimation()
    {
        // Frost fires every 0.05 s. Track 2 only restarts once the previous attack finishes, so
        // the animation plays through.
        if (_type == TowerTypes.Frost)
        {
            if (_animationHelper != null)
            {
                _animationHelper.PlayAnimationAtSecondTrack();
            }
        }
        else
        {
            if (_animationHelper != null)
            {
                _animationHelper.PlayAnimation(AnimationType.Attack);
            }
        }
    }

    private void TryToPlayShotSound()
    {
        if (_shotSound != null)
        {
            float volume = 1;
            // First shot in a quiet moment plays at full volume half the time; with fewer than 3
            // recent shots, volume is 0.9, 0.6 or 0.4 at 10, 25 and 65 percent; at 3 or more, the
            // shot is not heard.
            if (TowerController.sShotsWithSoundWhileLastMoment == 0 && Random.value < 0.5f)
            {
                volume = 1;
            }
            else if (TowerController.sShotsWithSoundWhileLastMoment < TowerController.cMaximumShotsWithSoundCount)
            {
                var random = Random.value;
                if (random < 0.1f)
                {
                    volume = 0.9f;
                }
                else if (random < 0.35f)
                {
                    volume = 0.6f;
                }
                else
                {
                    volume = 0.4f;
                }
            }
            else
            {
                return;
            }

            // Example: with 2 recent sounds and a roll of 0.2, the volume is 0.6 times the tower's
            // multiplier.
            PlayShotSound(volume * _shotSoundVolumeMultipler);
        }
    }

    private void PlayShotSound(float volume)
    {
        // The AudioSource exists only after Activate, and Update requires activation before any
        // shot.
        _audioSource.PlayOneShot(_shotSound, volume);

        _shotsWithSoundWhileLastMoment++;
        TowerController.sShotsWithSoundWhileLastMoment++;
        // Each sound books its own decrement, so the shared count reflects the sounds of the last
        // 0.4 s.
        Invoke("DescreaseShotsWithSoundCount", TowerController.cShowLastMomentDelay);
    }

    private void OnDestroy()
    {
        // The decrements still pending die with the tower, so its shots leave the counter now.
        while (_shotsWithSoundWhileLastMoment > 0)
        {
            DescreaseShotsWithSoundCount();
        }
    }

    bool IsTargetActive()
    {
        return _target != null && _target.gameObject.activeInHierarchy;
    }

    void UpdateTarget()
    {
        if (!_isActivated)
        {
            return;
        }

        // A target is dropped only when it is gone or out of range; until then the tower keeps
        // shooting it.
        if (!IsTargetActive() || !IsPositionInsideShotRange(_target.position))
        {
            _target = FindMostAdvancedTarget();
        }
    }

    Transform FindMostAdvancedTarget()
    {
        Transform mostAdvancedTarget = null;
        // Enemies with passed distance 0 are never picked.
        float highestDistance = 0;

        var enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            if (enemy.activeInHierarchy)
            {
                var enemyController = enemy.GetComponent<EnemyController>();
                // The active enemy in range with the largest passed distance wins. The result is
                // null when no enemy qualifies.
                var passedDistance = enemyController.GetPassedDistance();

                if (passedDistance > highestDistance && IsPositionInsideShotRange(enemy.transform.position))
                {
                    mostAdvancedTarget = enemy.transform;
                    highestDistance = passedDistance;
                }
            }
        }

        return mostAdvancedTarget;
    }

    void FindRandomTarget()
    {
        var enemies = GameObject.FindGameObjectsWithTag("Enemy");

        List<GameObject> activeEnemiesInRange = new List<GameObject>();


        foreach (GameObject enemy in enemies)
        {
            if (enemy.activeInHierarchy && IsPositionInsideShotRange(enemy.transform.position))
            {
                activeEnemiesInRange.Add(enemy);
            }
        }

        if (activeEnemiesInRange.Count > 0)
        {
            // Removing the last target spreads consecutive shots. If that target was the only
            // enemy in range, the list empties and _target stays as it was.
            if (_target != null)
            {
                activeEnemiesInRange.Remove(_target.gameObject);
            }

            if (activeEnemiesInRange.Count > 0)
            {
                int randomIndex = Random.Range(0, activeEnemiesInRange.Count);
                _target = activeEnemiesInRange[randomIndex].transform;
            }
        }
        else
        {
            // With nobody in range, this clears the target so that Shoot does nothing.
            _target = null;
        }
    }

    public int GetLevel()
    {
        return _level;
    }

    public TowerTypes GetTowerType()
    {
        return _type;
    }

    public float GetAttackDamage()
    {
        return _damage;
    }

    public float GetAttackDelay()
    {
        return _fireDelay;
    }

    public float GetSlowRatio()
    {
        return _slowRatio;
    }

    public bool CanUpgrade()
    {
        // Example: three sprites allow levels 1 to 3.
        return _level < sprites.Length;
    }

    /// <summary>
    /// A level of 0 means one step up and is ignored at the maximum. Any other value is set
    /// directly.
    /// </summary>
    public void Upgrade(int level = 0)
    {
        if (level == 0)
        {
            if (CanUpgrade())
            {
                _level++;
            }
            else
            {
                return;
            }
        }
        else
        {
            _level = level;
        }

        // Stats, skin and scale follow the new level before the head sprite is updated.
        UpdateParameters();

        if (_head != null)
        {
            _head.SetLevel(_level);
        }
    }

    void UpdateParameters()
    {
        // AddTower upgrades a tower right after Instantiate, before its Start has run.
        _tr = transform;
        _animationHelper = gameObject.GetComponentInChildren<SpineAnimationPlayer>();
        _damage = TowersHelper.GetDamage(_type, _level);
        _range = TowersHelper.GetRange(_type, _level);
        _fireDelay = TowersHelper.GetFireDelay(_type, _level);
        _slowRatio = TowersHelper.GetSlowRatio(_type, _level);

        if (_type == TowerTypes.Frost)
        {
            // Frost's particle ring is scaled to half the range; for example, a range of 2.5 gives
            // 1.25.
            var ringScale = _range / 2;
            _tr.Find("CircleLoopParticle").localScale = new Vector3(ringScale, ringScale, ringScale);
        }

        _animationHelper.SetSkinNumber(_level);

        _animationHelper.transform.localScale = Vector3.one * _scales[_level - 1];

        if (_type == TowerTypes.Sniper)
        {
            // At levels 1 to 3 the Sniper renderer is lower the lower the level. Higher levels
            // keep the position they already had.
            switch (_level)
            {
                case 1:
                    _animationHelper.transform.localPosition = new Vector3(0, -0.34f, 0);
                    break;
                case 2:
                    _animationHelper.transform.localPosition = new Vector3(0, -0.2f, 0);
                    break;
                case 3:
                    _animationHelper.transform.localPosition = new Vector3(0, -0.1f, 0);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Destroying the object triggers OnDestroy, which releases this tower's pending sound counts.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }

    public bool IsGameObjectActive()
    {
        return gameObject != null;
    }

    public Vector3 GetPosition()
    {
        return _tr.position;
    }
}
