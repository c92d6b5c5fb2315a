/*
 * Shortens the label with an ellipsis whenever its text changes and remembers the full text. When
 * the parent UIInput becomes selected, that full text is put back for editing.
 */
using UnityEngine;

public class UILabelTruncateWithElipsis : MonoBehaviour {
	private string m_lastLabelString = string.Empty;
	private string m_previousLabelString = string.Empty;
	private bool m_wasSelected;
	
	private UILabel label;
	private UIInput input;
	
	void Start()
	{
		label = GetComponent<UILabel>();
		// Needs a parent transform; the UIInput on it may be absent.
		input = gameObject.transform.parent.gameObject.GetComponent<UIInput>();
	}
	
	void Update()
	{
		if (null != label)
		{
			if(input != null)
			{
				if(!m_wasSelected && input.selected)
				{
					input.text = m_previousLabelString;
					input.SendMessage("UpdateLabel");
				}
				
				m_wasSelected = input.selected;
			}
			
			if(null != label && !string.IsNullOrEmpty(label.text))
			{
				if(input == null || !input.selected)
				{
					// Comparing against the already-truncated text keeps it from truncating its
					// own output every frame.
					if(string.Compare(label.text, m_lastLabelString) != 0) 
					{
						m_previousLabelString = label.text;
						Util.TruncateWithEllipses( label, label.text );
						m_lastLabelString = label.text;
					}
				}
			}
		}
	}
}
