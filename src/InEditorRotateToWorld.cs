/*
 * An edit-mode MonoBehaviour that declares no members of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InEditorRotateToWorld : MonoBehaviour
{
}
