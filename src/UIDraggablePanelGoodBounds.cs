using System;
using UnityEngine;

/// <summary>
/// Keeps an NGUI drag panel inside its content bounds on one axis, damps drag past either end,
/// springs back on release and, with pagination on, snaps to whole pages of clip size.
/// </summary>
public class UIDraggablePanelGoodBounds : MonoBehaviour
{
	public float LerpToLockTime = 0.27f;								   // Time to lerp to nearest lock point.
	public float MinimumPercentageOfClipDragToChangePage = 0.1f;	       // How much dragging before change of pages ?
	public bool AllowPagination = false;
	public float PercentageOfClipRangeBeforeLock = 0.25f;				   // How much range before we lock auto lerp to nearest lock point?
	[SerializeField] private UISprite m_leftArrow = null;
	[SerializeField] private UISprite m_rightArrow = null;
	public bool InitializeInstantly = true;
	private bool initialized = false;

	private UIDraggablePanel m_dragPanel;
	private UIPanel m_uiPanel;
	private Vector2 m_initialClipRangeOffset = Vector2.zero;
	private Vector2 m_initialPosition = Vector2.zero;
	
	// calculated during first update
	private float minDragDistance;		// min change of pages
	private float maxDragOut;		    // Percentage of drag out before auto scroll back.
	private float m_clipWidth;		    // Width of clipping region
	private float m_clipHeight;         // Height of clipping region
	private float m_clipSize;           // X or Y (clip size) depending on horizontal or vertical drag.
	private float m_boundsSize;

	private float m_lastDragpanelPos;
	private float delta;	            // how much change this update
	private float m_newPos;		        // new pos after update.
	// scrolling fourniture
	private float scaler;
	private float inverseScaler;
	private float scaledDelta;
	/// <summary>
	/// Indices into the two range arrays; UpdateBounds swaps them per axis so MAX is always the end
	/// the panel starts at (the larger x, or the smaller y).
	/// </summary>
	private int MIN = 1;
	private int MAX = 0;
	private int m_dragAxis;         // X or Y depending of panel we are dragging.
	/// <summary>
	/// +1 on the x axis, -1 on the y axis, so page and bound maths work in both directions.
	/// </summary>
	private int yModifier;
	private Vector3 m_panelPos = Vector3.zero;
	private float[] m_panelPosArray = new float[3];
	private float[] m_tweenPositions;
	private float[] m_rangeTriggerPosition = new float[2];		// positions once outside will spring back.
	private float[] m_rangeLockPosition = new float[2];			// position we lock to if dragged out.

	private float m_startLerpTime;
	private float m_startLerpXPos;

	private float m_dragStartPosition;
	private float m_dragEndPosition;
	private bool m_wasDragging = false;
	private float m_targetPosition;
	private bool m_tweening = false;
	private int m_currentPage = 1;
	private int m_totalPages = 0;
	private System.Action<int> m_pageChangedCallback;

	private void MoveToPageInstant(int page)
	{
		// Pages are 1-based; a page beyond m_totalPages or the current page is ignored.
		if ((AllowPagination == true) && (page != m_currentPage) && (page <= m_totalPages))
		{
			// go to next page.
			float pagePos = GetPositionForPageNumber(page);
			m_panelPos = m_dragPanel.transform.localPosition;
			m_panelPosArray[0] = m_panelPos.x;
			m_panelPosArray[1] = m_panelPos.y;
			m_panelPosArray[2] = m_panelPos.z;

			m_panelPosArray[m_dragAxis] = pagePos;
			m_dragPanel.transform.localPosition = new Vector3(m_panelPosArray[0], m_panelPosArray[1], m_panelPosArray[2]);
			m_lastDragpanelPos = pagePos;

			m_currentPage = page;

			// do callback.
			if (m_pageChangedCallback != null)
			{
				m_pageChangedCallback(m_currentPage);
			}
		}
	}

	private float GetPositionForPageNumber(int page)
	{
		// Page 1 is at 0; each later page is one clip size further. With a 400 wide horizontal
		// clip, page 3 sits at -800.
		return (-m_clipSize * yModifier) * (page - 1);
	}
	
	/// <summary>
	/// Rounds to the nearest page, so a position of -590 with a clip size of 400 gives page 2.
	/// </summary>
	private int GetPageNumberForPosition(float position)
	{
		// Need to convert from Position to page.
		return Mathf.RoundToInt(Math.Abs(position / m_clipSize)) + 1;
	}

	/// <summary>
	/// Returns -1 when no lock point lies on the dragged side. It measures from m_newPos, not from
	/// currentPosition.
	/// </summary>
	private int FindNearestLockPoint(float currentPosition, bool disregardDragDirection, bool dragDirectionIsRight = false)
	{
		// find nearest lock point.
		int index = -1;
		float nearestDistance = 999999;
		for (int i = 0; i < m_tweenPositions.Length; i++)
		{
			float newDistance = Mathf.Abs(m_tweenPositions[i] - m_newPos);
			// Strict less-than, so on a tie the lower index wins.
			if (newDistance < nearestDistance)
			{
				if ((disregardDragDirection == true) || 
					((dragDirectionIsRight == true && (m_tweenPositions[i] > m_newPos))) || (dragDirectionIsRight == false && (m_tweenPositions[i] < m_newPos)))
				{
					index = i;
					nearestDistance = newDistance;
				}
			}
		}

		return index;
	}
	
	public void Update()
	{
		if (initialized == true)
		{
			// check current position of panel.
			m_panelPos = m_dragPanel.transform.localPosition;
			m_panelPosArray[0] = m_panelPos.x;
			m_panelPosArray[1] = m_panelPos.y;
			m_panelPosArray[2] = m_panelPos.z;
			
			// work out the drag amount for last frame.
			m_newPos = m_panelPosArray[m_dragAxis];
			// Delta is taken against the position this script wrote last frame, so it holds only
			// the movement the drag panel added since then.
			delta = m_newPos - m_lastDragpanelPos;
			
			if (m_dragPanel.isPressed == true)
			{
				// we are dragging.
				if (m_wasDragging == false)
				{
					// 'Need to remember this position to compare after release ?
					m_dragStartPosition = m_newPos;
					m_wasDragging = true;
				}
				
				// stop any tweening
				m_startLerpTime = 0;
				m_tweening = false;

				// if drag is pushed too far out - then we allow dragging but scale it with softness depending on how far we are getting out.
				if ((m_newPos > m_rangeTriggerPosition[MAX]) && (delta > 0))
				{
					scaler = Mathf.Min(1.0f, ((m_newPos - delta) - m_rangeTriggerPosition[MAX]) / maxDragOut);
					inverseScaler = 1.0f - scaler;
					scaledDelta = inverseScaler * delta;
					m_newPos = m_newPos + scaledDelta - delta;
				}
				else if ((m_newPos < m_rangeTriggerPosition[MIN]) && (delta < 0))
				{
					scaler = Mathf.Min(1.0f, Mathf.Abs(((m_newPos - delta) - m_rangeTriggerPosition[MIN]) / maxDragOut));
					inverseScaler = 1.0f - scaler;
					scaledDelta = inverseScaler * delta;
					m_newPos = m_newPos + scaledDelta - delta;
				}
			}
			else // not pressed
			{
				if (m_wasDragging == true)
				{
					// check distance between current drag position and drag start point, cancel tweening, mark end drag position
					m_wasDragging = false;
					m_dragEndPosition = m_newPos;
					m_tweening = false;

					if (AllowPagination == true)
					{
						// A drag longer than minDragDistance moves to the nearest lock point in
						// the drag direction; otherwise it falls back to the nearest lock point
						// either way.
						if (Mathf.Abs(m_dragEndPosition - m_dragStartPosition) > minDragDistance)
						{
							// Release Drag, we want to lock to next page.
							int index = FindNearestLockPoint(m_newPos, false, (m_dragEndPosition - m_dragStartPosition) > 0);
							if (index != -1)
							{
								m_targetPosition = m_tweenPositions[index];
								m_tweening = true;
							}
						}

						if (!m_tweening)
						{
							// Didn't drag far enough, locking to current page.
							int index = FindNearestLockPoint(m_newPos, true);
							if (index == -1)
							{
								// shouldn't happen, but just in case ?
								index = 0;
							}
							m_targetPosition = m_tweenPositions[index];
							m_tweening = true;
						}
					}
				}

				// auto lerp
				if (m_tweening == false)
				{
					// if not released - lock only if out of bounds.
					// not tweening , check for drag over outside extremes
					if ((m_newPos > m_rangeTriggerPosition[MAX]) && (!Mathf.Approximately(m_newPos, m_rangeTriggerPosition[MAX])))
					{
						m_targetPosition = m_rangeTriggerPosition[MAX];
						m_tweening = true;
					}
					else if ((m_newPos < m_rangeTriggerPosition[MIN]) && (!Mathf.Approximately(m_newPos, m_rangeTriggerPosition[MIN])))
					{
						m_targetPosition = m_rangeTriggerPosition[MIN];
						m_tweening = true;
					}
				}
				
				if (m_tweening == true)
				{
					// lerp position.
					// ?Crossed above position/exactly equals position - then we set to new position and carry on returning false until next time we are released.
					if ((Mathf.Approximately(m_targetPosition, m_newPos) == false) && ((m_startLerpTime == 0) || (Time.time <= (m_startLerpTime + LerpToLockTime))))
					{
						// still lerping
						if (m_startLerpTime == 0)
						{
							m_startLerpTime = Time.time;
							m_startLerpXPos = m_newPos;
						}
						
						m_newPos = Mathf.Lerp(m_startLerpXPos, m_targetPosition, Mathf.SmoothStep(0, 1, (Time.time - m_startLerpTime)/LerpToLockTime));
					}
					else
					{
						m_newPos = m_targetPosition;
						if (AllowPagination == true)
						{
							// if we reached the target position, then work out what page we are on
							// convert to a page number to update page ? 
							if (m_pageChangedCallback != null)
							{
								m_currentPage = GetPageNumberForPosition(m_newPos);
								m_pageChangedCallback(m_currentPage);
							}
						}
						m_tweening = false;
					}
				}
			} // end else not pressed
			
			// if new position is out of maximum bounds - set to max bounds position (for when we watch delta above scaling it back)
			if (m_newPos > m_rangeLockPosition[MAX])
			{
				m_newPos = m_rangeLockPosition[MAX];
			}
			else if (m_newPos < m_rangeLockPosition[MIN])
			{
				m_newPos = m_rangeLockPosition[MIN];
			}
			
			UIPanel panel;
			// Needs m_tweenPositions to hold at least one entry, or the index of -1 throws.
			float targetPos = m_tweenPositions[FindNearestLockPoint(m_newPos, true)];
			if (m_leftArrow != null && m_rightArrow != null)
			{
				// The arrows fade out within a tenth of a clip size of the nearest lock point and
				// are hidden at zero alpha. Nothing here turns them back on.
				float alpha = 1.0f - Mathf.Clamp(Mathf.Abs(targetPos - m_newPos) / (m_clipSize * 0.1f), 0, 1);

				Color color = Color.white;
				color.a = alpha;
				m_leftArrow.color = color;
				m_rightArrow.color = color;

				if (alpha == 0)
				{
					m_leftArrow.enabled = m_rightArrow.enabled = false;
				}
			}

			m_panelPosArray[m_dragAxis] = m_newPos;
			m_dragPanel.transform.localPosition = new Vector3(m_panelPosArray[0], m_panelPosArray[1], m_panelPosArray[2]);

			// since we changed drag clipping panel position, then we need to change clipping offset
			panel = m_dragPanel.GetComponent<UIPanel>();
			Vector4 clipRange = panel.clipRange;
			clipRange.x = m_initialPosition.x - m_dragPanel.transform.localPosition.x + m_initialClipRangeOffset.x;
			clipRange.y = m_initialPosition.y - m_dragPanel.transform.localPosition.y + m_initialClipRangeOffset.y;
			panel.clipRange = clipRange;

			m_lastDragpanelPos = m_newPos;
		}
	}

	public void Awake()
	{
		if (InitializeInstantly)
		{
			UpdateBounds();
		}
	}
	
	/// <summary>
	/// Must run before Update does anything. The arrows are replaced only when both are given, and
	/// a page callback is only set when one is passed in.
	/// </summary>
	public void UpdateBounds(int totalPagesNumber=0, int instantPageToSet = 0, System.Action<int> pageChanged = null, UISprite LeftArrow = null, UISprite RightArrow = null)
	{
		if (RightArrow != null && LeftArrow != null)
		{
			m_leftArrow = LeftArrow;
			m_rightArrow = RightArrow;
		}

		m_totalPages = totalPagesNumber;
		m_dragPanel = this.GetComponent<UIDraggablePanel>();
		m_uiPanel = this.GetComponent<UIPanel>();

		// Clip sizes are at least 1, so the divisions by m_clipSize and maxDragOut never divide by
		// zero.
		m_clipWidth = Math.Max(1.0f, m_uiPanel.clipRange.z);
		m_clipHeight = Math.Max(1.0f, m_uiPanel.clipRange.w);
		
		Vector2 initialClipRange = new Vector2(m_uiPanel.clipRange.x, m_uiPanel.clipRange.y);
		m_initialClipRangeOffset = initialClipRange - new Vector2(this.transform.localPosition.x, this.transform.localPosition.y);
		m_initialPosition = this.transform.localPosition;

		if (AllowPagination == true)
		{
		}

		// work out clip sizes / offset.
		float pos;
		float boundsPos;
		// Drag panel scale picks the drag axis: a positive x scale means horizontal scrolling,
		// otherwise vertical.
		if (m_dragPanel.scale.x > 0)
		{
			// x axis.
			pos = this.transform.localPosition.x;
			m_clipSize = m_clipWidth;
			m_boundsSize = NGUIMath.CalculateRelativeWidgetBounds(this.transform).size.x;
			m_dragAxis = 0;
			yModifier = 1;
			MAX = 0;
			MIN = 1;
			boundsPos = NGUIMath.CalculateRelativeWidgetBounds(this.transform).center.x;
			boundsPos -= m_boundsSize / 2.0f;
		}
		else
		{
			// y axis.
			pos = this.transform.localPosition.y;
			m_clipSize = m_clipHeight;
			m_boundsSize = NGUIMath.CalculateRelativeWidgetBounds(this.transform).size.y;
			m_dragAxis = 1;
			yModifier = -1;
			MIN = 0;
			MAX = 1;
			boundsPos = NGUIMath.CalculateRelativeWidgetBounds(this.transform).center.y;
			boundsPos -= m_boundsSize / 2.0f;
		}


		maxDragOut = PercentageOfClipRangeBeforeLock * m_clipSize;
		minDragDistance = MinimumPercentageOfClipDragToChangePage * m_clipSize;

		// work out lock positions.
		m_rangeTriggerPosition[MAX] = pos;
		m_rangeLockPosition[MAX] = m_rangeTriggerPosition[MAX] + maxDragOut;

		if (AllowPagination == true)
		{
			// With pagination the far bound is the last page's position, and on-screen content
			// bounds are not used.
			m_rangeTriggerPosition[MIN] = (-m_clipSize * yModifier) * (m_totalPages - 1);
		}
		else
		{
			m_rangeTriggerPosition[MIN] = pos - (m_boundsSize * yModifier) - (boundsPos* yModifier) + (m_clipSize * yModifier);
		}

		// Content smaller than the clip, or a far bound on the wrong side of the start, collapses
		// both bounds into the start position so the panel cannot scroll.
		if ((m_rangeTriggerPosition[MIN] * yModifier > pos) || (m_boundsSize < m_clipSize))
		{
			// not beyond bounds.
			m_rangeTriggerPosition[MIN] = m_rangeTriggerPosition[MAX];
		}

		m_rangeLockPosition[MIN] = m_rangeTriggerPosition[MIN] - maxDragOut;

		if (AllowPagination == false)
		{
			if (m_rangeTriggerPosition[MAX] != m_rangeTriggerPosition[MIN])
			{
				m_tweenPositions = new float[2];
				m_tweenPositions[0] = m_rangeTriggerPosition[MAX];
				m_tweenPositions[1] = m_rangeTriggerPosition[MIN];
			}
			else
			{
				m_tweenPositions = new float[1];
				m_tweenPositions[0] = m_rangeTriggerPosition[MAX];

			}
		}
		else
		{
			// With pagination on and no pages given, the start position is the only lock point.
			if (totalPagesNumber > 0)
			{
				// create lock positions based on clip size.
				m_tweenPositions = new float[totalPagesNumber];
				for (int i = 1; i <= totalPagesNumber; i++)
				{
					m_tweenPositions[i-1] = GetPositionForPageNumber(i);
				}
			}
			else
			{
				m_tweenPositions = new float[1];
				m_tweenPositions[0] = m_rangeTriggerPosition[MAX];
			}
			
			// PopulateTables uses pretty grids so we need instant positioning.
			if (pageChanged != null)
			{
				m_pageChangedCallback = pageChanged;
			}

			// instant go to page.
			if (instantPageToSet > 0)
			{
				MoveToPageInstant(instantPageToSet);
			}
		}
		initialized = true;
	}



}
