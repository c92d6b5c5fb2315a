/*
 * Holds a single Inspector-hidden flag, which starts false.
 */
using UnityEngine;

public class HurricaneComponent : MonoBehaviour 
{
    [HideInInspector]
    public bool m_hasUsedOriginalHurricaneMove = false;

}//End HurricaneComponent{}.
