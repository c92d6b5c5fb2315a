using UnityEngine;

// The Tooltip's background sprite will resize and repivot when the tooltip's label changes because the sprite's text is set to change 
// (UIWidget.UpdateAnchors() is called every time a widgets sprite is changed I believe). This fixes that by constantly disregarding that change.
public class DisregardLabelPivotChange : MonoBehaviour
{
	[SerializeField] UILabel m_stableLabel;
	
	// Internal Data
	Vector3 m_cachedLabelPosition;
	UIWidget.Pivot m_cachedPivot;

	void Start ()
	{
		m_cachedLabelPosition = m_stableLabel.transform.localPosition;
		m_cachedPivot = m_stableLabel.pivot;
	}

	/// <summary>
	/// Any change of position snaps both position and pivot back to the values captured at Start.
	/// </summary>
	void Update ()
	{
		if (m_stableLabel.transform.localPosition != m_cachedLabelPosition)
		{
			m_stableLabel.transform.localPosition = m_cachedLabelPosition;
			m_stableLabel.pivot = m_cachedPivot;
		}
	}
}
