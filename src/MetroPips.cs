/*
 * Keeps a row of page indicator pips, recreating them whenever the page count changes and
 * highlighting the current one by a one-based page number. With one page or fewer, no pips exist,
 * so nothing shows.
 */
using System.Collections.Generic;
using UnityEngine;

// Store view layout containers
public class MetroPips : MonoBehaviour
{
    [SerializeField]
	MetroPip MetroPipPrefab;

#region variables
	List<MetroPip> m_pips;
#endregion

#region public functions
	public void Awake()
	{
		m_pips = new List<MetroPip>();
		SetPips(1);
	}

	void OrderPips()
	{
	    Vector3 pos = new Vector3(0,0,0);
		float width = m_pips[0].Width() * m_pips.Count;
		
		for(int k = 0; k < m_pips.Count; k++)
		{
			// Spreads pips evenly from -width/2 to +width/2; e.g. three pips 10 wide sit at -15, 0
			// and 15.
			pos.x = (k*((1f)/(m_pips.Count-1f)))*width-width/2;
			m_pips[k].transform.localPosition = pos;
		}
	}

	public void SetActivePip(int number)
	{
		if(m_pips.Count > 1)
		{
			for(int k = 0; k < m_pips.Count; k++)
			{
				m_pips[k].SetPipActive((k+1)==number);
			}
		}
	}

	public void SetPips(int number)
	{
		foreach(MetroPip mp in m_pips)
			Destroy(mp.gameObject);
		m_pips.Clear();

		if(number > 1)
		{
			for(int k = 0; k < number; k++)
			{
				MetroPip p = (NGUITools.AddChild(gameObject,MetroPipPrefab.gameObject)).GetComponent<MetroPip>();
				if(p != null)
				{
					m_pips.Add(p);
				}
			}
			OrderPips();
			SetActivePip(1);
		}
	}

 #endregion
}
