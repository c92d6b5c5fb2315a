/*
 * Each frame, stacks the box colliders in List as one column or row inside this object's box
 * collider, with Padding between them and skipping null or inactive entries. The stack is centered
 * on this collider's center along the stacking axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxLayout : MonoBehaviour
{
	public BoxCollider[] List;
	public float Padding = 0;
	public bool Vertical = true;

	private BoxCollider Space
	{
		get { return this.collider as BoxCollider; }
	}

	void Start ()
	{
		if (Space == null)
		{
			Debug.LogError("This script will not work without a local box collider.");
		}
	}

	public void UpdateLayout ()
	{
		BoxCollider thisCollider = Space;
		if (thisCollider != null)
		{
			Vector3 totalSize = Vector3.zero;
			List<BoxCollider> activeElements = new List<BoxCollider>();
			for (int i = 0; i < List.Length; i++)
			{
				BoxCollider element = List[i];
				if (element != null && element.gameObject.activeInHierarchy)
				{
					if (i != 0)
					{
						totalSize.x += Padding;
						totalSize.y += Padding;
					}
					// All three axes are summed, but only y (vertical) or x (horizontal) is used
					// for placement.
					totalSize += element.size;
					activeElements.Add(element);
				}
			}

			// start at the upper left
			Vector3 currentPos = thisCollider.center;
			Vector3 offset = Vertical ? new Vector3(0, 0.5f * totalSize.y, 0) : new Vector3(-0.5f * totalSize.x, 0, 0);
			currentPos += offset;

			for (int i = 0; i < activeElements.Count; i++)
			{
				BoxCollider element = activeElements[i];
				Vector3 elementOffset = Vertical ? new Vector3(0, 0.5f * element.size.y, 0) : new Vector3(-0.5f * element.size.x, 0, 0);
				// Subtracting the element's collider center aligns its box rather than its pivot.
				// For example, with a vertical total of 10 and center 0, the first 4-high element
				// with center 0 lands at y = 5 - 2 = 3.
				Vector3 newPos = currentPos - element.center - elementOffset;
				element.transform.localPosition = newPos;

				if (Vertical)
				{
					// Vertical stacks run downward and horizontal stacks run rightward.
					currentPos.y -= (element.size.y + Padding);
				}
				else
				{
					currentPos.x += (element.size.x + Padding);
				}
			}
		}
	}

	void Update ()
	{
		UpdateLayout();
	}
}
