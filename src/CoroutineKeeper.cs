/*
 * Supplies persistent GameObjects carrying this component so coroutines can be started from code
 * that is not itself a MonoBehaviour. One default keeper is created lazily, plus one per requested
 * name kept in a dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
public class CoroutineKeeper : MonoBehaviour
{
    static CoroutineKeeper s_instance = null;
    static Dictionary<string, CoroutineKeeper> s_keepers = new Dictionary<string, CoroutineKeeper>();
    public static CoroutineKeeper Instance()
    {
        if (s_instance == null)
        {
            s_instance = CreateCoroutineKeeper("Coroutine Keeper");
        }
        return s_instance;
    }
    public static CoroutineKeeper Instance(string name)
    {
        if (s_keepers.ContainsKey(name) == false)
        {
            s_keepers[name] = CreateCoroutineKeeper(name);
        }
        // A Unity object destroyed since it was cached compares equal to null here, so the keeper
        // is rebuilt under the same name.
        if (s_keepers[name] == null)
        {
            s_keepers[name] = CreateCoroutineKeeper(name);
        }
        return s_keepers[name];
    }
    static CoroutineKeeper CreateCoroutineKeeper(string name)
    {
        GameObject go = new GameObject();
        DontDestroyOnLoad(go);
        go.name = name;
        return go.AddComponent<CoroutineKeeper>();
    }
}
