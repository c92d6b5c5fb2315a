/*
 * Tracks which cell of a UIGrid is selected and slides the draggable panel by whole cell widths to
 * match. A registered callback gets the new cell after each change. GoToCell jumps any distance,
 * and MoveRequest steps one cell within the grid's child count. All moves are relative to the
 * current index, which starts at 0.
 */
using System;
using UnityEngine;

public class UISelector : MonoBehaviour
{
    public enum MoveDirection
    {
        Left,
        Right
    }

    [SerializeField]
    private UIDraggablePanel m_affectedPanel;

    [SerializeField]
    private UIGrid m_UIGrid;

    [SerializeField]
    private UICenterOnChild m_centerOnChild;

    private int m_currentCellPosition;

    private Action<GameObject> m_selectionCallback;

    public void GoToCell(int cellNumber)
    {
        // The range check accepts 0 to childCount minus 1. The offset
        // moves the panel opposite to the direction of travel.
        if (cellNumber >= 0 && cellNumber < m_UIGrid.transform.childCount && cellNumber != m_currentCellPosition)
        {
            // From cell 1 to cell 4 with cellWidth 200 the panel moves -600 in x.
            m_affectedPanel.MoveRelative(new Vector3(m_UIGrid.cellWidth * -(cellNumber - m_currentCellPosition), 0, 0));
            m_currentCellPosition = cellNumber;
            notify();
        }
    }

    private void notify()
    {
		if(m_selectionCallback != null)
        {
			m_selectionCallback(GetSelectedCell());
		}
    }

    public GameObject AddCell(GameObject go)
    {
        return NGUITools.AddChild(m_UIGrid.gameObject, go);
    }

    public GameObject GetSelectedCell()
    {
        return m_UIGrid.transform.GetChild(m_currentCellPosition).gameObject;
    }

    public void Reposition()
    {
        m_UIGrid.Reposition();
    }

    public void Recenter()
    {
        m_centerOnChild.Recenter();
    }

    public void ResetDraggablePosition()
    {
        m_affectedPanel.ResetPosition();
    }

    public void MoveRequest(MoveDirection direction)
    {
        // Left is accepted only above index 0 and Right only below the last index. Other requests
        // are ignored and no callback fires.
        if ((m_currentCellPosition > 0 && direction == MoveDirection.Left) ||
            (m_currentCellPosition < m_UIGrid.transform.childCount - 1 && direction == MoveDirection.Right))
        {
            m_currentCellPosition += (direction == MoveDirection.Left ? -1 : 1);
            m_affectedPanel.MoveRelative(new Vector3(m_UIGrid.cellWidth * (direction == MoveDirection.Left ? 1 : -1), 0, 0));
            notify();
        }
    }
	
	public void SetSelectionCallback(Action<GameObject> callback)
	{
		m_selectionCallback = callback;
	}
}
