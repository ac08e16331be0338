/*
 * Keeps reusable objects grouped by an integer type key: AddToPool registers them and GetObject
 * hands back one that is currently inactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsPool
{
    private Dictionary<int, List<GameObject>> _pool;

    public void Reset()
    {
        // Clears the lists only; the objects themselves remain in the scene.
        if (_pool != null)
        {
            _pool.Clear();
        }
    }

    public GameObject GetObject(int objectType)
    {
        if (_pool == null)
        {
            return null;
        }

        GameObject freeObject = null;
        _pool.TryGetValue(objectType, out List<GameObject> list);
        if (list != null)
        {
            foreach (GameObject go in list)
            {
                // The object is not activated here, so the caller must activate it, or the next
                // call returns the same one.
                if (!go.activeInHierarchy)
                {
                    freeObject = go;
                    break;
                }
            }
        }

        return freeObject;
    }

    public void AddToPool(GameObject gameObject, int objectType)
    {
        if (_pool == null)
        {
            _pool = new Dictionary<int, List<GameObject>>();
        }
        _pool.TryGetValue(objectType, out List<GameObject> list);
        if (list == null)
        {
            list = new List<GameObject>();
            _pool.Add(objectType, list);
        }
        list.Add(gameObject);
    }

}
