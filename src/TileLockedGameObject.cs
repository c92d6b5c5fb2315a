/*
 * Declares a MonoBehaviour component with no members, which Unity also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileLockedGameObject : MonoBehaviour 
{


}
