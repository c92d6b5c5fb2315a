/*
 * Each LateUpdate, shrinks and darkens carousel entries by their horizontal distance from a center
 * marker, measured in this object's local space, so the centered entry is full size and its
 * neighbours fade to three quarters.
 */
using System.Collections.Generic;

using UnityEngine;

[RequireComponent( typeof( Carousel ) )]
public class CarouselEntryScaler : MonoBehaviour
{
    [SerializeField] private UnityEngine.Transform m_center = null;
    [SerializeField] private UIGrid m_grid = null;

    private Carousel m_carousel;

    private Dictionary<UIWidget, Color> m_originalWidgetColors = new Dictionary<UIWidget, Color>();

    void Awake()
    {
        m_carousel = GetComponent<Carousel>();
    }

    void LateUpdate()
    {
        var centerLocalPosition = transform.InverseTransformPoint( m_center.transform.position );

        foreach( var child in m_carousel.Children )
        {
            var childLocalPosition = transform.InverseTransformPoint( child.transform.position );
        
            var localXDifference = childLocalPosition.x - centerLocalPosition.x;
            var localXAbsDifference = Mathf.Abs( localXDifference );

            var iScale = 1.0f;
            if( localXAbsDifference < m_grid.cellWidth )
            {
				// Quadratic falloff from 1 at the center to 0.75 one cell away: with 100-wide
				// cells an entry 50 off scales by 0.75 + 0.75 × 0.25 = 0.9375.
				iScale = 0.75f + ( 1.0f - Mathf.Pow( localXAbsDifference / m_grid.cellWidth, 2.0f ) ) * 0.25f;
            }
            else
            {
                iScale = 0.75f;
            }

            child.transform.localScale = new Vector3( iScale, iScale, 1 );

            foreach( var childWidget in child.GetComponentsInChildren<UIWidget>() )
            {
                Color originalColor;
                // Each widget's first-seen color is cached and scaled from every frame, so the
                // tint does not compound toward black.
                if( !m_originalWidgetColors.TryGetValue( childWidget, out originalColor ) )
                {
                    originalColor = childWidget.color;
                    m_originalWidgetColors[childWidget] = originalColor;
                }

                var newColor = originalColor * iScale;
                // Alpha stays as cached, so only brightness changes.
                newColor.a = originalColor.a;

                childWidget.color = newColor;
            }
        }
    }

    
}
