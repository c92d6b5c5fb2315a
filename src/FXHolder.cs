/*
 * Keeps one scene object that effect transforms are parented under. AddFX creates the holder on
 * demand, and relies on AddComponent running Awake, which registers the instance before Instance
 * is read.
 */
using UnityEngine;

public class FXHolder : Singleton<FXHolder> {
    // Use this for initialization
    void Awake() {
        base.InitializeSingletonInstance(this);
    }

    public static void AddFX(Transform FX) {
        if (!Initialized())
        {
            GameObject bucket = new GameObject("FXHolder");
            bucket.AddComponent<FXHolder>();
        }
        FX.parent = Instance.transform;
    }

}
