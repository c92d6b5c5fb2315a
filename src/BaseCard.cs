using UnityEngine;

//////////////////////////////////////////////
// Base Card
// This object defines your base interface for all PowerUps
//	
//
public class BaseCard : BaseObject
{
    [SerializeField]
    private bool m_isCurse;        // if this is a curse card vs an augment

    [HideInInspector]
    public int IndexWithinShuffledDeck = -1;	//Used for repeated card draw

    public bool IsCurse { get { return m_isCurse; } }
}
