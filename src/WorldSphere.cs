/*
 * Runs in edit mode and on wake, moving this sphere to the world center and scaling it to the
 * world's size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WorldSphere : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        FixPosition();
    }

    void FixPosition()
    {
        HexWorld world = HexWorld.GetWorldInEditMode();
        // When no world is found, the transform is left unchanged.
        if (world != null)
        {
            transform.position = world.GetWorldCenter();
            // Every axis is scaled to twice the world radius.
            float diameter = world.GetWorldRadius() * 2;
            transform.localScale = new Vector3(diameter, diameter, diameter);
        }
    }
}
