using UnityEngine;

/// <summary>
/// Holds any root-level information that we will need during operation
/// </summary>
[AddComponentMenu("NGUI/Examples/Drag and Drop Root")]
public class DragDropRoot : MonoBehaviour
{
	// Instance reference set during Awake.
	// Other DragDropItems will set themselves as this item's parent.
	public static Transform root = null;

    /// <summary>
    /// Shared by every drag-and-drop item as a static counter; nothing here resets it.
    /// </summary>
    public static int m_DragEventId = 0;

	/// <summary>
	/// The last DragDropRoot to wake becomes the root for all items.
	/// </summary>
	void Awake ()
	{
		root = transform;
	}
}
