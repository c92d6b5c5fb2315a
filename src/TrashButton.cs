/*
 * Turns a button press into a trash action: once Initialize stores the ability and callback,
 * OnClick checks the ability can run, performs it on the world's first tile, and passes any
 * non-null result to the callback.
 */
using UnityEngine;
using System;
using System.Linq;

public class TrashButton : MonoBehaviour
{
	private TrashAbility m_trashAbility;
	private Action<GameActionBundle> m_trashCallback;

	public void Initialize(TrashAbility trashAbility, Action<GameActionBundle> trashCallback)
	{
		m_trashAbility = trashAbility;
		m_trashCallback = trashCallback;
	}

	// Called on event from button
	public void OnClick()
	{
		if( m_trashAbility.CanPerformAbility() && m_trashCallback != null )
		{
			GameActionBundle returnBundle = m_trashAbility.PerformAction( Singleton<HexWorld>.Instance.Tiles[0] );
			if( returnBundle != null )
			{
				m_trashCallback( returnBundle );
			}
		}		
	}
}
