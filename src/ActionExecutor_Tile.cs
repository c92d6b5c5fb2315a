/*
 * Base executor for tile-owned actions. Start walks up the parents to the nearest BaseTile, but
 * never checks the root transform itself.
 */
using UnityEngine;

public abstract class ActionExecutor_Tile : ActionExecutor
{
  protected BaseTile m_base;

  public virtual void Start()
  {
    for (Transform currentTransform = this.gameObject.transform;
         currentTransform.parent != null;
         currentTransform = currentTransform.parent)
    {
      m_base = currentTransform.gameObject.GetComponent<BaseTile>();
      if (m_base != null)
        break;
    }
  }
}
