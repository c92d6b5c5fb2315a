/*
 * A tile database built as a ResourceDefinitionDB over BaseTile, with no members of its own.
 */
using UnityEngine;

public class TileDB : ResourceDefinitionDB<BaseTile, TileDB> 
{
}
