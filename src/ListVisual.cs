/*
 * The base component for one entry in a ListPanel. It holds a reference to its panel and to one
 * data item, and forwards clicks back to the panel.
 */
using UnityEngine;

public class ListVisual<T> : MonoBehaviour where T : class
{
	protected ListPanel m_Parent;

	protected T m_ItemData;

	public ListPanel Parent
	{
		get
		{
			return m_Parent;
		}
	}

	public T ItemData
	{
		get
		{
			return m_ItemData;
		}
	}

	/// <summary>
	/// The parent is only replaced when a non-null one is given. The item data is always
	/// overwritten, including with null.
	/// </summary>
	public virtual void Initialize(ListPanel parent = null, T itemData = null)
	{
		if (parent != null)
		{
			m_Parent = parent;
		}
		m_ItemData = itemData;
	}

	public virtual void UpdateVisuals()
	{
	}

	public virtual void OnClick()
	{
		// This needs m_Parent to have been set by Initialize first.
		m_Parent.OnVisualPressed(this);
	}
}
