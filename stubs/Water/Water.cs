// Stand-in for Unity Standard Assets water (WaterBase, PlanarReflection): renderer pieces; nothing is
// rendered here, so a water tile being drawn changes nothing.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}

public class PlanarReflection : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}
