/*
 * Spawns one wave of enemies at a time from this object's position. Start creates the EnemyBuilder
 * only if SetMovePointsKeeper was called earlier. SetWave turns a Wave into a queue of enemy types
 * and starts a repeating SpawnEnemy call. Each call takes the front type, scales the wave's health
 * for it and asks the builder for the enemy, passing the delegate from SetEnemyDelegate.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour {
    private IMovePointsKeeper   _movePointsKeeper;
    private Wave                _currentWave;
    private IEnemyBuilder       _enemyBuilder;
    private IEnemyDelegate      _enemyDelegate;
    private List<EnemyType>     _enemiesToSpawnList;

    void Start() {
        _enemiesToSpawnList = new List<EnemyType>();

        if (_movePointsKeeper != null) {
            _enemyBuilder = new EnemyBuilder(_movePointsKeeper,
                                             new Vector3(transform.position.x, transform.position.y, 0f));
        }
    }

    /// <summary>
    /// Returns Normal when the queue is empty, though SpawnEnemy checks the count before calling.
    /// </summary>
    private EnemyType GetNextEnemyType() {
        if (_enemiesToSpawnList.Count > 0) {
            EnemyType type = _enemiesToSpawnList[0];
            _enemiesToSpawnList.RemoveAt(0);
            return type;
        } else {
            return EnemyType.Normal;
        }
    }

    private void SpawnEnemy() {
        // The repeating call keeps firing after the queue empties, and this check makes those
        // calls do nothing.
        if (_enemiesToSpawnList.Count > 0) {
            EnemyType type = GetNextEnemyType();
            // Health is truncated: 100 × 1.5 gives 150, but 10 × 1.25 gives 12.
            int health = (int)(_currentWave.enemyHealth * Constants.GetEnemyHealthMultipler(type, _currentWave.defaultEnemiesCount));
            int price = _currentWave.enemyPrice;

            _enemyBuilder.CreateEnemy(type, health, price, false, _enemyDelegate);
        }
    }

    private void FillEnemiesArrayFromWave(Wave wave) {
        _enemiesToSpawnList.Clear();

        // A wave type with no case here leaves the queue empty, so nothing spawns.
        switch (wave.type) {
            case WaveType.Normal:
                for (int i = 0; i < wave.enemiesCount; i++) {
                    _enemiesToSpawnList.Add(EnemyType.Normal);
                }
                break;

            case WaveType.Fast:
                for (int i = 0; i < wave.enemiesCount; i++) {
                    _enemiesToSpawnList.Add(EnemyType.Fast);
                }
                break;

            case WaveType.Slow:
                for (int i = 0; i < wave.enemiesCount; i++) {
                    _enemiesToSpawnList.Add(EnemyType.Slow);
                }
                break;

            case WaveType.SlowResist:
                for (int i = 0; i < wave.enemiesCount; i++) {
                    _enemiesToSpawnList.Add(EnemyType.SlowResist);
                }
                break;

            // The boss comes first and Strong enemies fill the rest, so a count of 0 still yields
            // one boss.
            case WaveType.Boss:
                _enemiesToSpawnList.Add(EnemyType.Boss);
                for (int i = 1; i < wave.enemiesCount; i++) {
                    _enemiesToSpawnList.Add(EnemyType.Strong);
                }
                break;

            case WaveType.NormalAndFast:
                for (int i = 0; i < wave.enemiesCount; i++) {
                    // Indices below 0.6 × count are Normal: 10 gives 6 Normal and 4 Fast, 7 gives
                    // 5 and 2, and the order is then shuffled.
                    if (i < 0.6 * wave.enemiesCount) {
                        _enemiesToSpawnList.Add(EnemyType.Normal);
                    } else {
                        _enemiesToSpawnList.Add(EnemyType.Fast);
                    }
                }
                Shuffler.Shuffle(_enemiesToSpawnList);
                break;
        }
    }

    public void SetWave(Wave wave, float delayRate) {
        _currentWave = wave;
        FillEnemiesArrayFromWave(_currentWave);

        // Stops the previous wave's repeating spawn before starting this one.
        CancelInvoke();
        float delay = 0.6f;
        // The interval is 0.6 s divided by the type's speed multiplier, and the first spawn waits
        // delayRate intervals. A multiplier of 2 and delayRate 3 give a spawn every 0.3 s,
        // starting after 0.9 s.
        delay /= Constants.GetWaveTypeSpeedMultipler(wave.type);
        InvokeRepeating("SpawnEnemy", delay * delayRate, delay);
    }

    public void SetEnemyDelegate(IEnemyDelegate enemyDelegate) {
        _enemyDelegate = enemyDelegate;
    }

    public void SetMovePointsKeeper(IMovePointsKeeper movePointsKeeper) {
        _movePointsKeeper = movePointsKeeper;
    }

    public void RemoveArrow() {
        
    }
}
