/*
 * Plays named sounds by looking up a clip through a CRC of the name, spawning a pooled
 * sound-instance object for it, and tracking each live instance under an increasing index. Awake
 * fills the name table from the serialized definitions. PlaySound goes through GetClip, takes an
 * instance from the object pool, records it, and hands it this component, its index and the clip.
 * Callers keep the returned index to stop that one sound with DestroyTrackedSound. StopAllSounds
 * releases every tracked instance at once.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("AgeOfBooty/Ship Utility/Audio Component")]
public class AudioComponent : MonoBehaviour
{
    /// <summary>
    /// Returned by PlaySound when no clip is available.
    /// </summary>
    public const uint InvalidSoundIndex = uint.MaxValue;

    private Dictionary<uint, AudioClip> m_soundDictionary = new Dictionary<uint, AudioClip>();
    private Dictionary<uint, PooledGameObject> m_trackedSounds = new Dictionary<uint, PooledGameObject>();
    private uint m_trackedSoundIndexDispenser = 0;
    [SerializeField]
    private SoundDefinition[] m_definedSounds = new SoundDefinition[]
    {
        new SoundDefinition() { m_name = "spawn" },
        new SoundDefinition() { m_name = "begin move" },
        new SoundDefinition() { m_name = "attack" },
        new SoundDefinition() { m_name = "destroyed" }
    };

    [System.Serializable]
    public class SoundDefinition
    {
        public string m_name = string.Empty;
        public AudioClip m_clip;
    }

    public void Awake()
    {
        foreach (SoundDefinition definition in m_definedSounds)
        {
            // Keys are CRCs of the names, so a later definition with the same name replaces an
            // earlier one. A null clip is still stored, which lets GetClip tell a
            // defined-but-empty sound from an unknown one.
            m_soundDictionary[new CRCString(definition.m_name).CRC] = definition.m_clip;
        }
    }

    public uint PlaySound(string name)
    {
        AudioClip clip = GetClip(name);
        if (clip != null)
        {
            GameObject newSoundInstanceObject = Singleton<PrefabManager>.Instance.m_soundInstancePrefab;
            PooledGameObject soundInstanceObject = ObjectPool.Instantiate(newSoundInstanceObject);
            soundInstanceObject.name = base.name + " " + name;
            // The dispenser increments before use, so the first sound gets index 1.
            m_trackedSoundIndexDispenser++;
            m_trackedSounds[m_trackedSoundIndexDispenser] = soundInstanceObject;
            soundInstanceObject.GetComponent<PooledAudioHandle>().Initialize(this, m_trackedSoundIndexDispenser, clip);
            return m_trackedSoundIndexDispenser;
        }
        return InvalidSoundIndex;
    }

    public void StopAllSounds()
    {
        foreach (PooledGameObject trackedSound in m_trackedSounds.Values)
        {
            ObjectPool.Destroy(trackedSound);
        }

        m_trackedSounds.Clear();
    }

    public void DestroyTrackedSound(uint trackedSoundIndex)
    {
        // This only logs and does not return, so the lookup below still runs.
        if (trackedSoundIndex == InvalidSoundIndex)
        {
            Debug.LogWarning("Warning, cannot destroy invalid sound!");
        }

        PooledGameObject outValue = null;

        if (m_trackedSounds.TryGetValue(trackedSoundIndex, out outValue))
        {
            Destroy(outValue.gameObject);
            m_trackedSounds.Remove(trackedSoundIndex);
        }
        else
        {
            Debug.LogError("Error, attempting to destroy a sound that never existed or was already destroyed");
        }
    }

    public AudioClip GetClip(string name)
    {
        uint nameCRC = new CRCString(name).CRC;
        AudioClip result = null;

        // Either a missing key or a stored null clip yields null, after an error or a warning
        // respectively. PlaySound then returns InvalidSoundIndex.
        if (m_soundDictionary.TryGetValue(nameCRC, out result))
        {
            if (result == null)
            {
                Debug.LogWarning("Warning, no sound entered for sound '" + name + "' on " + gameObject.name);
            }
        }
        else
        {
            Debug.LogError("Error, attempting to get unknown sound '" + name + "' on " + gameObject.name);
        }

        return result;
    }
}
