/*
 * Serializable record of one tile change, made of a tile index, a tile type and a team index.
 */
using System;

[Serializable]
public class CampaignTileEdit
{
    public int TileIndex;
    public int TileType;
    public int TeamIndex;
}
