/*
 * Editor gizmo helpers that draw an icon 0.4 units along a tile's up axis from its position, with
 * a default texture. Null tiles are skipped.
 */
using UnityEngine;

public static class TutorialUtils
{
    public static void DrawGizmoOnTile(BaseTile targetTile)
    {
        DrawGizmoOnTile(targetTile, "tileGizmo.psd");
    }

    public static void DrawGizmoOnTile(BaseTile targetTile, string textureName)
    {
        if (targetTile != null)
        {
            Gizmos.DrawIcon(targetTile.transform.up * 0.4f + targetTile.transform.position, textureName, true);
        }
    }
}
