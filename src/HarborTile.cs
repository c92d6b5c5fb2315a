/*
 * Exposes a serialized team index for a harbor tile, which code reads through a property.
 */
using UnityEngine;

public class HarborTile : BaseBehaviour<BaseTile>
{
    [SerializeField] private int m_teamIndex;

    public int TeamIndex { get { return m_teamIndex; } }
}
