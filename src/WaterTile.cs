/*
 * Passes each camera's render of this tile on to a PlanarReflection and a WaterBase, taken from
 * the parent if there is one and otherwise from this object. With ExecuteInEditMode this also runs
 * in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour
{

	public PlanarReflection reflection;
	public WaterBase waterBase;
	public void Start()
	{
		AcquireComponents();
	}
	
	/// <summary>
	/// Called for each camera about to render the object; Camera.current is that camera.
	/// </summary>
	public void OnWillRenderObject() {

        if (reflection)
            reflection.WaterTileBeingRendered(transform, Camera.current );

        if (waterBase)
            waterBase.WaterTileBeingRendered(transform, Camera.current);

	}

    private void AcquireComponents() {

        // Only fills references left unset in the inspector.
        if (!reflection)
        {
            if (transform.parent)
            {
            	reflection = transform.parent.GetComponent< PlanarReflection >();
            }
            else
            {
            	reflection = transform.GetComponent<PlanarReflection >();
            }
		}

        if (!waterBase)
        {
        	if (transform.parent)
        	{
        		waterBase = transform.parent.GetComponent< WaterBase >();
        	}
        	else
        	{
        		waterBase = transform.GetComponent< WaterBase >();
        	}
        }
	}
}
