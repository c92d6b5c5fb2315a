/// <summary>
/// Tags a marker entity with the ZoneEmitter that placed it.
/// </summary>
public class ZoneMarker : BaseBehaviour<BaseEntity> {

	[UnityEngine.HideInInspector] public ZoneEmitter m_zone;
	
}
