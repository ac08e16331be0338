/*
 * Builds enemies at one spawn point, reusing instances from an ObjectsPool keyed by enemy type.
 * The constructor picks the axis for spawn jitter from the first path point and pre-instantiates
 * inactive prefabs. CreateEnemy then takes a pooled object or instantiates a new one, activates
 * it, and places it near the spawn point. Finally it hands the object's EnemyController its stats,
 * delegate, start point and path keeper.
 */
using UnityEngine;

public class EnemyBuilder : IEnemyBuilder {
    private IMovePointsKeeper _movePointsKeeper;
    private Vector3           _spawnPosition;
    private Vector3           _spawnRandomRange;
    private ObjectsPool       _enemiesPool;
    /// <summary>
    /// When true, each spawn is jittered along _spawnRandomRange.
    /// </summary>
    private bool              _positionModeRandomRange = true;

    public EnemyBuilder(IMovePointsKeeper movePointsKeeper, Vector3 spawnPosition) {
        _movePointsKeeper = movePointsKeeper;
        _spawnPosition = spawnPosition;
        CalculateSpawnRandomRange();
        FillPool();
    }

    private void CreatePool() {
        _enemiesPool = new ObjectsPool();
        _enemiesPool.Reset();
        Debug.Log("Pool created");
    }

    void FillPool() {
        if (_enemiesPool == null) {
            CreatePool();
        }

        // Ten passes give 10 Normal, 10 Fast, 5 Slow and 10 SlowResist instances; Strong and Boss
        // enemies are only created on demand.
        for (int i = 0; i < 10; i++) {
            EnemyType type = EnemyType.Normal;
            GameObject enemy = CreateEnemyFromPrefab(type);
            enemy.SetActive(false);
            _enemiesPool.AddToPool(enemy, (int)type);

            type = EnemyType.Fast;
            enemy = CreateEnemyFromPrefab(type);
            enemy.SetActive(false);
            _enemiesPool.AddToPool(enemy, (int)type);

            if (i < 5) {
                type = EnemyType.Slow;
                enemy = CreateEnemyFromPrefab(type);
                enemy.SetActive(false);
                _enemiesPool.AddToPool(enemy, (int)type);
            }

            type = EnemyType.SlowResist;
            enemy = CreateEnemyFromPrefab(type);
            enemy.SetActive(false);
            _enemiesPool.AddToPool(enemy, (int)type);
        }
    }

    private void CalculateSpawnRandomRange() {
        // If path point 1 shares the spawn's x, the path leaves vertically and the jitter runs 0.5
        // along x; otherwise it runs along y.
        if (_movePointsKeeper.GetMovePoint(1).x == _spawnPosition.x) {
            _spawnRandomRange = new Vector3(0.5f, 0f, 0f);
        } else {
            _spawnRandomRange = new Vector3(0f, 0.5f, 0f);
        }
    }

    public GameObject CreateEnemy(EnemyType type, int health, int price, bool boss, IEnemyDelegate enemyDelegate) {
        GameObject enemy = _enemiesPool.GetObject((int)type);
        // A null from the pool means no free instance of this type, so a new one is created and
        // registered with the pool.
        if (enemy == null) {
            enemy = CreateEnemyFromPrefab(type);
            _enemiesPool.AddToPool(enemy, (int)type);
            Debug.Log("Create new enemy from prefab");
        } else {
            Debug.Log("Use enemy from pool");
        }

        // The base speed is in world units per second, before the per-type multiplier.
        float speed      = Constants.DEFAULT_ENEMY_SPEED * Constants.GetEnemySpeedMultipler(type);
        bool slowResist  = type == EnemyType.SlowResist;
        int damage       = Constants.GetEnemyDamage(type);

        // Activation runs EnemyController.OnEnable, which resets path progress, speed ratio and
        // travelled distance on a reused instance before the new stats are applied.
        enemy.SetActive(true);
        enemy.transform.position = GenerateSpawnPosition();
        EnemyController controller  = enemy.GetComponent<EnemyController>();

        controller.SetInitial(health, speed, slowResist, damage, price);
        controller.SetDelegate(enemyDelegate);
        // The spawn point is the first target; the controller's first Update then moves on to path
        // point 1.
        controller.SetInitialMovePointPosition(_spawnPosition);
        controller.SetMovePointsKeeper(_movePointsKeeper);

        return enemy;
    }

    private GameObject CreateEnemyFromPrefab(EnemyType type) {
        string prefabName = null;
        switch(type) {
            case EnemyType.Normal:
                prefabName = "enemyNormal";
                break;            
            case EnemyType.Fast:
                prefabName = "enemyFast";
                break;            
            case EnemyType.Slow:
                prefabName = "enemySlow";
                break;            
            case EnemyType.SlowResist:
                prefabName = "enemySlowResist";
                break;            
            case EnemyType.Strong:
                prefabName = "enemyStrong";
                break;
            case EnemyType.Boss:
                prefabName = "enemyBoss";
                break;
            // Any other type returns null without loading a prefab.
            default:
                return null;            
        }

        // Prefabs load by name from the Enemies folder under Resources.
        GameObject enemyPrefab = (GameObject)Resources.Load("Enemies/" + prefabName, typeof(GameObject));
        return GameObject.Instantiate(enemyPrefab);
    }

    private Vector3 GenerateSpawnPosition() {
        if (_positionModeRandomRange) {
            // Two separate Random.value draws decide the spawn. About 33% spawn at -0.25 along the
            // jitter axis, 0.67 × 0.66 ≈ 44% spawn at +0.25, and the remaining ≈ 22% spawn on the
            // point itself.
            if (UnityEngine.Random.value < 0.33f) {
                return _spawnPosition + _spawnRandomRange * -0.5f;
            } else if (UnityEngine.Random.value < 0.66f) {
                return _spawnPosition + _spawnRandomRange * 0.5f;
            } else {
                return _spawnPosition;
            }
        }

        return _spawnPosition;
    }    
}
