/*
 * A serializable list of effect nodes that are played, stopped or killed together for a host
 * behaviour. Each node spawns at most one live copy of its FxHandle prefab, places it according to
 * ParentMode and Offset, starts emission and starts its self-destruct countdown at once. Stop only
 * halts emission and keeps the copy. Kill clears the particles and drops the node's reference, so
 * a later Play spawns a fresh copy.
 */
using UnityEngine;

[System.Serializable]
public class FxRig
{
    [System.Serializable]
    public class FxNode
    {
        public enum ParentModeType
        {
            World,
            ParentToAnchor,
            ParentToRig
        }

        public FxHandle Handle;
        public GameObject Anchor;
        public ParentModeType ParentMode;
        public Vector3 Offset;
        public float LifetimeSeconds = FxHandle.DEFAULT_DEATH_ANIMATION_TIME;

        private FxHandle m_HandleInstance;

        public void Play(GameObject antecedent, bool isScreenSpace)
        {
            // Play does nothing while a copy is alive. Once FxHandle destroys the copy, Unity's
            // null check lets Play spawn a new one.
            if (m_HandleInstance == null && Handle != null)
            {
                // create and screen space initialize effect
                m_HandleInstance = (Object.Instantiate(Handle.gameObject) as GameObject).GetComponent<FxHandle>();
                // The copy uses the host's layer, so it is drawn by the same cameras.
                m_HandleInstance.gameObject.layer = antecedent.layer;
                Transform handleTransform = m_HandleInstance.transform;

                // reparent if necessary
                if (ParentMode != ParentModeType.World)
                {
                    Transform targetParent = null;
                    if (ParentMode == ParentModeType.ParentToRig)
                    {
                        targetParent = antecedent.transform;
                    }
                    else if (ParentMode == ParentModeType.ParentToAnchor)
                    {
                        if (Anchor == null)
                        {
                            Debug.LogWarning(string.Format("{0} has FxRig playing an effect that can't find its anchor, falling back to ParentToRig! Fix this prefab!", antecedent.name));
                            targetParent = antecedent.transform;
                        }
                        else
                        {
                            targetParent = Anchor.transform;
                        }
                    }
                    // Local scale is reset and Offset is applied in the parent's space.
                    handleTransform.parent = targetParent;
                    handleTransform.localScale = Vector3.one;
                    handleTransform.localPosition = Offset;
                }
                else
                {
                    if (isScreenSpace)
                    {
                        // World-placed screen-space effects take the UI root scale. Offset is
                        // applied in world units.
                        handleTransform.localScale = UI.GetRootScale();
                    }
                    handleTransform.position = antecedent.transform.position + Offset;
                }

                // turn it on
                bool state = true;
                bool killParticles = false;
                m_HandleInstance.SetEmit(state, killParticles);

                // A negative lifetime is treated as 0, so the copy is destroyed on the next frame.
                float lifetime = LifetimeSeconds < 0 ? 0 : LifetimeSeconds;
                // The forceful variant keeps emitting right up to destruction.
                m_HandleInstance.DieForcefully(lifetime);
            }
        }

        public void Stop()
        {
            if (m_HandleInstance != null)
            {
                bool state = false;
                bool killParticles = false;
                m_HandleInstance.SetEmit(state, killParticles);
            }
        }

        public void Kill()
        {
            if (m_HandleInstance != null)
            {
                bool state = false;
                bool killParticles = true;
                m_HandleInstance.SetEmit(state, killParticles);
                // Forgetting the copy doesn't destroy it; its countdown still runs.
                m_HandleInstance = null;
            }
        }
    }

    public bool IsScreenSpace = false;
    public FxNode[] Nodes = new FxNode[1];

    public void Play(MonoBehaviour antecedent)
    {
        GameObject antecedentObject = antecedent.gameObject;
        // The host object and the rig's IsScreenSpace flag are passed to every node.
        for (int i = 0; i < Nodes.Length; i++)
        {
            Nodes[i].Play(antecedentObject, IsScreenSpace);
        }
    }

    public void Stop()
    {
        for (int i = 0; i < Nodes.Length; i++)
        {
            Nodes[i].Stop();
        }
    }

    public void Kill()
    {
        for (int i = 0; i < Nodes.Length; i++)
        {
            Nodes[i].Kill();
        }
    }
}
