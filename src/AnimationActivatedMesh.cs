using UnityEngine;

/// <summary>
/// AnimationActivatedMesh.cs
/// </summary>
public class AnimationActivatedMesh : MonoBehaviour
{
}
