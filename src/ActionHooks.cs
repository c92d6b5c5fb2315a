/*
 * Animation-event helpers for a model. Awake indexes every transform in the hierarchy by the CRC
 * of its name, and GetBone, CreateEffect and the mesh toggles look bones up in that index. Recoil
 * chains three rotations on a tween target that defaults to this object. PlaySound and
 * CreateEffect read their data from the AnimationEvent they receive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/ActionHooks")]
public class ActionHooks : MonoBehaviour
{
  [SerializeField]
  protected GameObject m_iTweenTarget;

  private Dictionary<uint, Transform> m_bones = new Dictionary<uint, Transform>();

  public void Awake()
  {
    var processTransform = new Stack<Transform>();
    // Walks the whole hierarchy depth first with a stack, including this transform. Transforms
    // with the same name overwrite each other, and the one visited last is kept.
    processTransform.Push(transform);
    while (processTransform.Count > 0)
    {
      var boneTransform = processTransform.Pop();
      m_bones[new CRCString(boneTransform.gameObject.name).CRC] = boneTransform;
      foreach (Transform bone in boneTransform)
      {
        processTransform.Push(bone);
      }
    }
  }

  private void Start()
  {
    if (m_iTweenTarget == null)
    {
      m_iTweenTarget = this.gameObject;
    }
  }

  public void Recoil(float degrees)
  {
    // timeFactor is 0.66 s. The kick to `degrees` takes 0.66 s, the ease to 75% runs from 0.66 to
    // 0.99 s, and the elastic return to 0 runs 3.3 s starting at 0.99 s.
    float timeFactor = 1.32f/2f;
    iTween.RotateTo(m_iTweenTarget, iTween.Hash("name", "recoil", "z", degrees, "time", timeFactor, "easeType",
      iTween.EaseType.easeOutBack, "isLocal", true));
    iTween.RotateTo(m_iTweenTarget, iTween.Hash("name", "recoil", "z", degrees*.75f, "time", timeFactor/2f, "delay", timeFactor,
      "easeType", iTween.EaseType.easeInExpo, "isLocal", true));
    iTween.RotateTo(m_iTweenTarget, iTween.Hash("name", "recoil", "z", 0, "time", (timeFactor *5f), "delay",
      timeFactor * 1.5f, "easeType", iTween.EaseType.easeOutElastic, "isLocal", true));
  }

  public Transform GetBone(string name)
  {
    uint hash = new CRCString(name).CRC;
    Transform bone = null;
    // Returns null for an unknown name. CreateEffect logs that case as an error.
    m_bones.TryGetValue(hash, out bone);
    return bone;
  }

  public void CreateEffect(AnimationEvent myEvent)
  {
    Transform bone = this.GetBone(myEvent.stringParameter);
    if (bone != null)
    {
      GameObject eventEffectStart = Instantiate(myEvent.objectReferenceParameter, bone.position, bone.rotation) as GameObject;
      FXHolder.AddFX(eventEffectStart.transform);
    }
    else
    {
      Debug.LogError(String.Format("ActionHooks bone does not exist => Object={0} Bone={1}", name, myEvent.stringParameter));
    }
  }

  public void HideMesh(string meshName)
  {
    this.StartCoroutine(SetMeshRender(false, meshName));
  }

  public void ShowMesh(string meshName)
  {
    this.StartCoroutine(SetMeshRender(true, meshName));

  }

  IEnumerator SetMeshRender(bool state, string meshName)
  {
    // The renderer change waits until the end of the current frame.
    yield return new WaitForEndOfFrame();
    uint hash = new CRCString(meshName).CRC;
    if (m_bones.ContainsKey(hash))
    {
      // Toggles renderers on the bone's whole subtree.
      Util.SetEnabledOnRendererRecursively(m_bones[hash].gameObject, state, true);
    }
    else
    {
      Debug.LogError("Cannot show unknown mesh: " + meshName);
    }
  }

  public void PlaySound(AnimationEvent animationEvent)
  {
    // Events whose object parameter is not an AudioClip play nothing.
    AudioClip sound = animationEvent.objectReferenceParameter as AudioClip;
    if (sound != null)
    {
      Util.PlaySound(sound);
    }
  }
}
