using UnityEngine;

/// <summary>
/// Marks an instance made by the ObjectPool and remembers the prefab it was made from.
/// </summary>
public class PooledGameObject : MonoBehaviour
{
    public GameObject Prefab { get; set; }
}
