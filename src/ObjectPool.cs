/*
 * Keeps a stack of inactive instances for each prefab. Instantiate pops the most recently freed
 * live instance and reactivates it, or else makes a new one tagged with its prefab through
 * PooledGameObject. Destroy deactivates the instance and pushes it onto its prefab's stack, so
 * instances are never really destroyed here. A reused instance keeps whatever transform and state
 * it had when it was freed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of often-made prefabs (indicators, sounds, list items): Destroy deactivates an
/// instance and keeps it for the next Instantiate of the same prefab.
/// </summary>
public static class ObjectPool
{
    /// <summary>
    /// Keyed by the prefab reference itself, so instances are shared only among callers that pass
    /// that same prefab.
    /// </summary>
    private static readonly Dictionary<GameObject, Stack<PooledGameObject>> s_freeObjects = new Dictionary<GameObject, Stack<PooledGameObject>>();

    public static PooledGameObject Instantiate(GameObject prefab)
    {
        Stack<PooledGameObject> freeObjects;
        if (s_freeObjects.TryGetValue(prefab, out freeObjects))
        {
            while (freeObjects.Count > 0)
            {
                // Kept instances die with their scene, so destroyed ones are dropped here.
                PooledGameObject pooledObject = freeObjects.Pop();
                if (pooledObject != null)
                {
                    pooledObject.gameObject.SetActive(true);
                    return pooledObject;
                }
            }
        }

        GameObject instance = (GameObject)Object.Instantiate(prefab);
        PooledGameObject newObject = instance.GetComponent<PooledGameObject>();
        if (newObject == null)
        {
            newObject = instance.AddComponent<PooledGameObject>();
        }
        // Destroy later files the instance under the Prefab set here.
        newObject.Prefab = prefab;
        return newObject;
    }

    public static PooledGameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        PooledGameObject pooledObject = Instantiate(prefab);
        pooledObject.transform.position = position;
        pooledObject.transform.rotation = rotation;
        return pooledObject;
    }

    public static void Destroy(PooledGameObject pooledObject)
    {
        if (pooledObject == null)
        {
            return;
        }

        pooledObject.gameObject.SetActive(false);
        Stack<PooledGameObject> freeObjects;
        if (!s_freeObjects.TryGetValue(pooledObject.Prefab, out freeObjects))
        {
            freeObjects = new Stack<PooledGameObject>();
            s_freeObjects[pooledObject.Prefab] = freeObjects;
        }
        freeObjects.Push(pooledObject);
    }
}
