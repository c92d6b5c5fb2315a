/*
 * Stores one serialized flag, hidden in the inspector and exposed through ExcludeFromBounds.
 */
using UnityEngine;


public class UIBoundsExclusionComponent : MonoBehaviour 
{
    public bool ExcludeFromBounds { get { return m_HideFroundBounds; } set { m_HideFroundBounds = value; } }

    [SerializeField, HideInInspector]
    private bool m_HideFroundBounds;
}
