using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base for executors driven by an entity's model. Start finds the owning BaseEntity and caches the
/// entity's Animation and AudioComponent. The helpers cover iTween turns, clip registration, sounds
/// and projectiles. Projectiles are created with CreateProjectile, flown along a three-point arc by
/// ShootProjectile, and removed either one at a time by CleanupProjectile or all together by
/// CleanupAllProjectiles. Callbacks are passed to iTween as method names and sent to this game
/// object.
/// </summary>
public abstract class ActionExecutor_BaseEntity : ActionExecutor
{
  protected BaseEntity m_base;
  protected Animation m_animation;
  protected AudioComponent m_audio;
  /// <summary>
  /// Tracks every projectile this executor spawns so CleanupAllProjectiles can remove any still in
  /// flight.
  /// </summary>
  private BetterList<GameObject> m_projectiles = new BetterList<GameObject>();

  /// <summary>
  /// Walks up to the owning entity, checking every transform up to and including the root.
  /// </summary>
  public virtual void Start()
  {
    for (Transform currentTransform = this.gameObject.transform;
         currentTransform != null;
         currentTransform = currentTransform.parent)
    {
      m_base = currentTransform.gameObject.GetComponent<BaseEntity>();
      if (m_base != null)
        break;
    }

    // The Animation comes from this object, while the AudioComponent comes from the owning entity.
    m_animation = this.GetComponent<Animation>();
    m_audio = m_base.GetComponent<AudioComponent>();
  }

  protected void RotateObjectTo(GameObject target, Vector3 facing , string onUpdate, string onComplete)
  {
    Hashtable hashtable = new Hashtable();
    // The tween is named "turn" so StopRotation can cancel it by that name.
    hashtable.Add("name", "turn");
    hashtable.Add("rotation", facing);
    // The speed is in degrees per second, so the turn takes longer the further it has to rotate.
    hashtable.Add("speed", 180f);
    if (!string.IsNullOrEmpty(onUpdate))
    {
      hashtable.Add("onUpdate", onUpdate);
      hashtable.Add("onUpdateTarget", this.gameObject);
    }
    if (!string.IsNullOrEmpty(onComplete))
    {
      hashtable.Add("onComplete", onComplete);
      hashtable.Add("onCompleteTarget", this.gameObject);
    }
    hashtable.Add("easetype", iTween.EaseType.easeInOutCirc);
    iTween.RotateTo(target, hashtable);
  }

  protected void RotateTo(Vector3 facing, string onUpdate, string onComplete)
  {
    RotateObjectTo(m_base.gameObject, facing, onUpdate, onComplete);
  }

  protected void StopRotation(GameObject target)
  {
    iTween.StopByName(target, "turn");
  }

  protected void RegisterAnimation(AnimationClip clip, int layer = 0)
  {
    if (clip != null)
    {
      m_animation.AddClip(clip, clip.name);
      // Null clips are ignored, so optional clip fields can be left empty.
      m_animation[clip.name].layer = layer;
    }
  }

  protected void PlaySound(string name)
  {
    if (m_audio != null)
    {
      m_audio.PlaySound(name);
    }
    else
    {
      Debug.LogWarning("Warning: attempting to play sound '" + name + "' on object '" + m_base.name +
                       "' without AudioComponent!!!1");
    }
  }

  protected ProjectileInfo CreateProjectile(Transform origin, GameObject prefab)
  {
    ProjectileInfo projectileInfo = new ProjectileInfo();
    projectileInfo.cannonballRoot = Instantiate(prefab, origin.position, Quaternion.identity) as GameObject;
    projectileInfo.cannonballRoot.transform.position = origin.position;
    projectileInfo.cannonballRoot.transform.rotation = origin.rotation;
    // The projectile is also handed to FXHolder and recorded in m_projectiles for bulk cleanup.
    FXHolder.AddFX(projectileInfo.cannonballRoot.transform);
    m_projectiles.Add(projectileInfo.cannonballRoot);
    return projectileInfo;
  }

  protected class ProjectileInfo
  {
    public GameObject cannonballRoot;
    public GameObject hitEffect;
    /// <summary>
    /// hitEffect is spawned where the projectile lands when CleanupProjectile runs.
    /// </summary>
    public GameAction gameAction;
 
  }
  [Serializable]
  protected class ShotInfo
  {
    public float m_lobHeight;
    public float m_shotTime;
    public Vector3 m_destination;
    public bool m_rotateInAir;
    public bool m_useEndRotation;
    public Quaternion m_finalRotation = Quaternion.identity;
    public float m_shotDelay;
  }

  protected void ShootProjectile(ShotInfo shotInfo, GameObject projectile, string onComplete, object onCompleteParameter)
  {
    Hashtable hashtable = new Hashtable();
    Vector3 middle = (projectile.transform.position + shotInfo.m_destination) / 2f;
    // The control point is the chord's midpoint pushed outward from the world centre by
    // m_lobHeight. For example, with the centre at the origin, a start of (0,10,-1) and a
    // destination of (0,10,1), the midpoint (0,10,0) becomes (0,11,0) when m_lobHeight is 1.
    middle = middle + ((middle - Singleton<HexWorld>.Instance.GetWorldCenter()).normalized * shotInfo.m_lobHeight);

    hashtable.Add("path", new [] { projectile.transform.position, middle, shotInfo.m_destination });
    hashtable.Add("time", shotInfo.m_shotTime);
    hashtable.Add("easeType", iTween.EaseType.linear);
    // movetopath false keeps iTween from turning the projectile to face along the path.
    hashtable.Add("movetopath", false);
    hashtable.Add("delay", shotInfo.m_shotDelay);

    if (onComplete != string.Empty)
    {
      // iTween sends this method name to this game object with onCompleteParams as its only
      // argument.
      hashtable.Add("onComplete", onComplete);
      hashtable.Add("onCompleteTarget", this.gameObject);
      hashtable.Add("onCompleteParams", onCompleteParameter);
    }

    if (shotInfo.m_rotateInAir)
    {
      Hashtable rotationHashtable = new Hashtable();
      // Spins 720 degrees on x over the flight with no delay. The block after MoveTo does the same
      // but honours m_shotDelay.
      rotationHashtable.Add("x", 720f);
      rotationHashtable.Add("time", shotInfo.m_shotTime);
      rotationHashtable.Add("easeType", iTween.EaseType.linear);
      iTween.RotateAdd(projectile.gameObject, rotationHashtable);
    }
    iTween.MoveTo(projectile, hashtable);

    if (shotInfo.m_useEndRotation)
    {
      Hashtable rotationHashtable = new Hashtable();
      rotationHashtable.Add("x", 720f);
      rotationHashtable.Add("time", shotInfo.m_shotTime);
      rotationHashtable.Add("easetype", iTween.EaseType.linear);
      rotationHashtable.Add("delay", shotInfo.m_shotDelay);
      iTween.RotateAdd(projectile, rotationHashtable);
    }
  }

  protected void CleanupProjectile(ProjectileInfo info)
  {
    if (info.hitEffect != null)
    {
      var hitEffect = Instantiate(info.hitEffect, info.cannonballRoot.transform.position, Quaternion.identity) as GameObject;
      FXHolder.AddFX(hitEffect.transform);
    }
    foreach (var cannonBallFx in info.cannonballRoot.GetComponentsInChildren<TrailRenderer>())
    {
      // Trails are detached and set to autodestruct so they fade out instead of vanishing with the
      // projectile.
      cannonBallFx.transform.parent = info.cannonballRoot.transform.parent;
      cannonBallFx.autodestruct = true;
    }
    // The object stays in m_projectiles. CleanupAllProjectiles relies on Unity's null comparison
    // to skip destroyed entries.
    UnityEngine.Object.Destroy(info.cannonballRoot);
  }

  protected void CleanupAllProjectiles()
  {
    foreach (GameObject activeProjectile in m_projectiles)
    {
      if(activeProjectile != null)                 
        UnityEngine.Object.Destroy(activeProjectile);
    }
    m_projectiles.Clear();  
  }

  protected void StopAnimation(string animationName)
  {
    // Sampling the clip at time 0 puts the model back in its first-frame pose before the clip is
    // stopped.
    m_animation.gameObject.SampleAnimation(m_animation[animationName].clip, 0);
    m_animation.Sample();
    m_animation.Stop(animationName);
  }
}
