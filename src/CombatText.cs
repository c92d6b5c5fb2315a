using UnityEngine;

/// <summary>
/// Damage or healing number over a unit: it follows the target on screen, rises and fades, then
/// destroys itself.
/// </summary>
public class CombatText : MonoBehaviour
{
	[SerializeField] private UILabel m_label = null;
	[SerializeField] private Color m_damageColor = Color.red;
	[SerializeField] private Color m_healColor = Color.green;
	[SerializeField] private float m_duration = 1.5f;
	[SerializeField] private float m_rise = 40f;

	private GameObject m_target;
	private float m_startTime;

	public void Init(GameObject target, int value)
	{
		m_target = target;
		m_startTime = Time.time;
		m_label.text = (value > 0) ? "+" + value : value.ToString();
		m_label.color = (value < 0) ? m_damageColor : m_healColor;
		Update();
	}

	void Update()
	{
		float t = (Time.time - m_startTime) / m_duration;
		if (t >= 1f || m_target == null)
		{
			Destroy(gameObject);
			return;
		}

		// World position to screen, then onto the UI camera that draws this label.
		Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		Vector3 screenPos = Camera.main.WorldToScreenPoint(m_target.transform.position);
		transform.position = uiCamera.ScreenToWorldPoint(screenPos);
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + m_rise * t, 0f);
		m_label.alpha = 1f - t;
	}
}
