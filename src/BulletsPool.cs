/*
 * Process-wide registry of bullet objects, grouped by tower type for reuse. Callers register
 * bullets with AddToPool and ask GetBullet for an inactive one. A null result means none is free,
 * or nothing was ever added, so the caller must create one. Reset forgets all registrations
 * without destroying the objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletsPool
{
    private static BulletsPool _instance;
    private Dictionary<TowerTypes, List<GameObject>> _pool;

    public static BulletsPool Instance()
    {
        if (_instance == null)
        {
            _instance = new BulletsPool();
        }

        return _instance;
    }

    public void Reset()
    {
        if (_pool != null)
        {
            _pool.Clear();
        }
    }

    public GameObject GetBullet(TowerTypes towerType)
    {
        if (_pool == null)
        {
            return null;
        }

        GameObject bullet = null;
        _pool.TryGetValue(towerType, out var bullets);
        if (bullets != null)
        {
            foreach (var b in bullets)
            {
                // A bullet turns itself off after hitting, so inactive means free; the first one
                // in insertion order is returned.
                if (!b.activeInHierarchy)
                {
                    bullet = b;
                    break;
                }
            }
        }

        return bullet;
    }

    /// <summary>
    /// Adding the same object twice stores it twice.
    /// </summary>
    public void AddToPool(GameObject bullet, TowerTypes towerType)
    {
        if (_pool == null)
        {
            _pool = new Dictionary<TowerTypes, List<GameObject>>();
        }

        _pool.TryGetValue(towerType, out var bullets);
        if (bullets == null)
        {
            bullets = new List<GameObject>();
            _pool.Add(towerType, bullets);
        }
        bullets.Add(bullet);
    }
}
