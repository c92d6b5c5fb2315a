using UnityEngine;

/// <summary>
/// Keeps the label on this object showing the localized string for its key, also after the string
/// tables are reloaded.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class AssetLocalizer : MonoBehaviour
{
	[SerializeField]
	private string m_key;

	public string key
	{
		get { return m_key; }
		set
		{
			m_key = value;
			Localize();
		}
	}

	void Start()
	{
		Localize();
	}

	void OnLocalizeEx(LocalizationManager manager)
	{
		Localize();
	}

	private void Localize()
	{
		GetComponent<UILabel>().text = LocalizationManager.Instance.GetString(m_key);
	}
}
