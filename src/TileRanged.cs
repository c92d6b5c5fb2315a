/*
 * Shared base for range-limited targeters: it holds the serialized tile filter that subclasses
 * pass to the range search, and creates a default filter on construction.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class TileRanged<BaseType, FilterType> : ActionTargeter<BaseType, IRangeInfo> where BaseType : BaseObject where FilterType : ITileValidator, new()
{
	[SerializeField]
	protected FilterType m_validator;

	protected TileRanged()
	{
		m_validator = new FilterType();
	}
}
