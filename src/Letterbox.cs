using UnityEngine;

/// <summary>
/// Cinematic bars over the top and bottom edges of the prompt camera's view.
/// </summary>
public class Letterbox : MonoBehaviour
{
	[SerializeField] private Transform m_topBar = null;
	[SerializeField] private Transform m_bottomBar = null;
	/// <summary>
	/// Height of each bar as a fraction of the screen height.
	/// </summary>
	[SerializeField] private float m_barHeight = 0.1f;

	/// <summary>
	/// Sizes the bars to the full width of the camera's view and puts them on its edges.
	/// </summary>
	public void Initialize(Camera camera)
	{
		float height = UI.GetScreenHeight();
		float width = height * camera.aspect;
		float barHeight = height * m_barHeight;
		m_topBar.localScale = m_bottomBar.localScale = new Vector3(width, barHeight, 1f);
		m_topBar.localPosition = new Vector3(0f, (height - barHeight) * 0.5f, 0f);
		m_bottomBar.localPosition = new Vector3(0f, (barHeight - height) * 0.5f, 0f);
	}
}
