/*
 * A base panel that shows a list of items as visuals in an NGUI UITable. Each visual carries a
 * ListVisual<T> component, which is bound to this panel and one data item. Visuals are created
 * directly or from ObjectPool, attached to the table, and found again by comparing their ItemData
 * by reference. ClearList returns pooled visuals to the pool and destroys the rest. Scrolling
 * helpers use a child transform named "ListPanel" found in Start. If that child is absent, the
 * helpers do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ListPanel : Panel
{
	[SerializeField]
	protected UITable m_Table;

	private Transform m_Scroller;

	public virtual void Start()
	{
		m_Scroller = Util.RecursivelyFindChildByName(base.transform, "ListPanel");
	}

	public virtual void InitVisuals()
	{
	}

	/// <summary>
	/// Items are skipped when match returns false, and a null match keeps every item. Each kept
	/// item gets a new non-pooled visual, is added to the table, and is refreshed.
	/// </summary>
	public virtual void PopulateList<T>(GameObject prefab, List<T> itemList, Predicate<T> match = null) where T : class
	{
		foreach (T item in itemList)
		{
			if (match == null || match(item))
			{
				GameObject gameObject = CreateVisual(prefab, item);
				AddVisualToList<T>(gameObject);
				ListVisual<T> listVisual = gameObject.GetComponentInChildren<ListVisual<T>>();
				if (listVisual != null)
				{
					listVisual.UpdateVisuals();
				}
			}
		}
	}

	public virtual GameObject CreateVisual<T>(GameObject prefab, T itemData = null) where T : class
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Initialize(gameObject, itemData);
		return gameObject;
	}

	public virtual PooledGameObject CreatePooledVisual<T>(GameObject prefab, T itemData = null) where T : class
	{
		PooledGameObject pooledGameObject = ObjectPool.Instantiate(prefab);
		Initialize(pooledGameObject.gameObject, itemData);
		return pooledGameObject;
	}

	/// <summary>
	/// When itemData is null, the visual's one-argument Initialize is used instead.
	/// ListVisual.Initialize then clears its ItemData.
	/// </summary>
	private void Initialize<T>(GameObject item, T itemData) where T : class
	{
		ListVisual<T> listVisual = item.GetComponentInChildren<ListVisual<T>>();
		if (listVisual != null)
		{
			if (itemData == null)
			{
				listVisual.Initialize(this);
			}
			else
			{
				listVisual.Initialize(this, itemData);
			}
		}
	}

	public virtual void AddVisualToList<T>(GameObject go) where T : class
	{
		// The object is first reset under this panel and then moved under the table. Its layer is
		// set on the whole hierarchy so the panel's camera renders it. Reposition then lays out
		// the table again.
		Transform transform = go.transform;
		transform.parent = base.gameObject.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		go.layer = base.gameObject.layer;
		go.transform.parent = m_Table.gameObject.transform;
		NGUITools.SetLayer(go, base.gameObject.layer);
		go.transform.localPosition = Vector3.zero;
		m_Table.Reposition();
	}

	public virtual void ClearList()
	{
		// Children that were already destroyed show up as null and are skipped. Pooled visuals are
		// detached before ObjectPool.Destroy so the pool takes back an object that has no parent.
		foreach (Transform item in m_Table.children.Where((Transform trans) => trans != null))
		{
			PooledGameObject pooledObject = item.GetComponentInChildren<PooledGameObject>();
			if (pooledObject != null)
			{
				pooledObject.transform.parent = null;
				ObjectPool.Destroy(pooledObject);
			}
			else
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
		m_Table.children.Clear();
	}

	public virtual ListVisual<T> GetVisual<T>(T itemData) where T : class
	{
		ListVisual<T> listVisual = null;
		// This is a linear search that matches by reference. It returns the first visual whose
		// ItemData is the same object, or null if there is none.
		foreach (Transform child in m_Table.children)
		{
			listVisual = child.GetComponentInChildren<ListVisual<T>>();
			if (listVisual.ItemData == itemData)
			{
				return listVisual;
			}
		}
		return null;
	}

	public virtual void RemoveVisualFromList<T>(T itemData) where T : class
	{
		ListVisual<T> visual = GetVisual(itemData);
		if (visual != null)
		{
			visual.gameObject.transform.parent = null;
			// The transform is removed from the table's children list by hand before Destroy, so
			// the Reposition below no longer counts it.
			m_Table.children.Remove(visual.gameObject.transform);
			UnityEngine.Object.Destroy(visual.gameObject);
			m_Table.Reposition();
		}
	}

	public virtual void ApplyToList<T>(Action<ListVisual<T>> action) where T : class
	{
		ListVisual<T> arg = null;
		foreach (Transform child in m_Table.children)
		{
			// The action receives whatever GetComponentInChildren returns. That is null for a
			// child with no ListVisual<T>.
			arg = child.GetComponentInChildren<ListVisual<T>>();
			action(arg);
		}
	}

	public virtual void OnVisualPressed<T>(ListVisual<T> visual) where T : class
	{
	}

	public void ScrollToShowInCenter<T>(int listMember) where T : class
	{
		if (m_Table.children.Count != 0 && !(m_Scroller == null))
		{
			// The first row's height is used for every row, so rows must all be the same height
			// for the centering to be accurate.
			ListVisual<T> listVisual = m_Table.children[0].GetComponentInChildren<ListVisual<T>>();
			UIPanel panel = m_Scroller.gameObject.GetComponent<UIPanel>();
			UIDraggablePanel draggablePanel = m_Scroller.gameObject.GetComponent<UIDraggablePanel>();
			if (m_Scroller != null && panel != null && draggablePanel != null)
			{
				float w = panel.clipRange.w;
				Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(listVisual.transform);
				float rowHeight = bounds.size.y;
				float halfClipHeight = w / 2f;
				// This gives the number of rows in half the visible clip height. For example, a
				// 400-unit clip with 50-unit rows gives 200 / 50 = 4 rows. Convert.ToInt32 rounds
				// to the nearest whole number.
				int rowsInHalfView = Convert.ToInt32(halfClipHeight / rowHeight);
				Vector3 moveAmount = Vector3.zero;
				listMember -= rowsInHalfView;
				// Targets shifted below rowsInHalfView cause no scroll; the top of the list stays put.
				if (listMember >= rowsInHalfView)
				{
					// The target index is capped so the last rows are not scrolled past. With 20
					// rows and 4 rows per half view, a shifted index of 17 becomes 16.
					if (listMember > m_Table.children.Count - rowsInHalfView)
					{
						listMember = m_Table.children.Count - rowsInHalfView;
					}
					// The move is the negated local y of the target row, which brings that row to
					// the top of the scroller. Asking for row 10 in the example above scrolls to
					// row 6.
					moveAmount.y = 0f - m_Table.children[listMember].transform.localPosition.y;
				}
				draggablePanel.MoveRelative(moveAmount);
			}
		}
	}

	public void InstantRestrict()
	{
		if (m_Scroller != null && m_Scroller.GetComponent<UIDraggablePanel>() != null)
		{
			m_Scroller.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(true);
		}
	}
}
