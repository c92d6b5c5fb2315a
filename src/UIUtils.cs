/*
 * Computes the box around all NGUI widgets under a transform, in a root transform's local space.
 * Widgets whose UIBoundsExclusionComponent has ExcludeFromBounds set are skipped.
 * MarkWidgetForBoundsExclusion adds or updates that component, and UICarousel uses the
 * one-argument form to size its items.
 */
using UnityEngine;

public class UIUtils
{
    public static Bounds CalculateRelativeIncludedWidgetBounds(Transform root, Transform child)
    {
        UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();

        if (widgets == null || widgets.Length == 0)
        {
            // With no widgets the result is a zero-size box at the origin.
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        Vector3 minBounds = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 maxBounds = new Vector3(float.MinValue, float.MinValue, float.MinValue);

        Matrix4x4 worldToLocal = root.worldToLocalMatrix;

        foreach (UIWidget w in widgets)
        {
            UIBoundsExclusionComponent exclude = w.GetComponent(typeof(UIBoundsExclusionComponent)) as UIBoundsExclusionComponent;

            if (null != exclude && exclude.ExcludeFromBounds)
            {
                continue;
            }

            Vector2 size = w.relativeSize;
            Vector2 offset = w.pivotOffset;
            Transform wt = w.cachedTransform;

            // Centre of the widget's rectangle in its own space; a pivot offset of (-0.5, 0.5)
            // gives (0, 0).
            float x0 = (offset.x + 0.5f) * size.x;
            float y0 = (offset.y - 0.5f) * size.y;

            // Halved into half-extents, so the four corners are the centre plus or minus these.
            size *= 0.5f;

            Vector3 v1 = new Vector3(x0 - size.x, y0 - size.y, 0f);
            v1 = wt.TransformPoint(v1);
            // Each corner goes from widget space to world to root space, so rotation and scale of
            // both transforms count.
            v1 = worldToLocal.MultiplyPoint3x4(v1);
            maxBounds = Vector3.Max(v1, maxBounds);
            minBounds = Vector3.Min(v1, minBounds);

            Vector3 v2 = new Vector3(x0 - size.x, y0 + size.y, 0f);
            v2 = wt.TransformPoint(v2);
            v2 = worldToLocal.MultiplyPoint3x4(v2);
            maxBounds = Vector3.Max(v2, maxBounds);
            minBounds = Vector3.Min(v2, minBounds);

            Vector3 v3 = new Vector3(x0 + size.x, y0 - size.y, 0f);
            v3 = wt.TransformPoint(v3);
            v3 = worldToLocal.MultiplyPoint3x4(v3);
            maxBounds = Vector3.Max(v3, maxBounds);
            minBounds = Vector3.Min(v3, minBounds);

            Vector3 v4 = new Vector3(x0 + size.x, y0 + size.y, 0f);
            v4 = wt.TransformPoint(v4);
            v4 = worldToLocal.MultiplyPoint3x4(v4);
            maxBounds = Vector3.Max(v4, maxBounds);
            minBounds = Vector3.Min(v4, minBounds);
        }

        // A zero-size box at the minimum grown to the maximum spans exactly the corners found.
        Bounds b = new Bounds(minBounds, Vector3.zero);
        b.Encapsulate(maxBounds);
        return b;
    }

    public static Bounds CalculateRelativeIncludedWidgetBounds(Transform trans)
    {
        return CalculateRelativeIncludedWidgetBounds(trans, trans);
    }

    public static void MarkWidgetForBoundsExclusion(UIWidget widget, bool exclude)
    {
        UIBoundsExclusionComponent exclusion = widget.GetComponent(typeof(UIBoundsExclusionComponent)) as UIBoundsExclusionComponent;

        if (null == exclusion)
        {
            // The component is added when missing, even when exclude is false.
            exclusion = widget.gameObject.AddComponent<UIBoundsExclusionComponent>();
        }

        if(null != exclusion)
        {
            exclusion.ExcludeFromBounds = exclude;
        }
    }
}
