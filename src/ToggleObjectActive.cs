/*
 * Each click flips Target's active state, and the first click deactivates it.
 */
using UnityEngine;

public class ToggleObjectActive : MonoBehaviour
{
	public GameObject Target;
	private bool m_Active = true;

	private void OnClick()
	{
		m_Active = !m_Active;
		Target.gameObject.SetActive( m_Active );
	}
}
