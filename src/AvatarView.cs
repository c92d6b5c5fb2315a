/*
 * Spawns the assigned prefab under this object in Awake and resets its local position, rotation
 * and scale. It then sets each element of the new hierarchy to its parent's layer. If an
 * "AvatarViewCamera" child exists, the camera is placed on the avatar's "xBN_Camera" child or at a
 * fixed offset.
 */
using UnityEngine;

public class AvatarView : MonoBehaviour 
{
	public Transform AvatarPrefab;
	
	void Start()
	{
		
	}
	
	void Awake()
	{
		if (null == AvatarPrefab)
		{
			return;
		}
		
		Transform newAvatar = GameObject.Instantiate(AvatarPrefab) as Transform;
		if (null == newAvatar)
		{
			return;
		}
		
		newAvatar.parent = transform;
		newAvatar.localPosition = Vector3.zero;
		newAvatar.localRotation = Quaternion.identity;
		newAvatar.localScale = Vector3.one;
		Util.ApplyToHierarchy(newAvatar.gameObject, (GameObject element) => {
			element.layer = element.transform.parent.gameObject.layer;
		});
		
		Transform avatarViewCamera = transform.FindChild("AvatarViewCamera");
		if (null == avatarViewCamera)
		{
			return;
		}
		
		Transform cameraTarget = newAvatar.FindChild("xBN_Camera");
		if (cameraTarget != null)
		{
			avatarViewCamera.position = cameraTarget.position;
			avatarViewCamera.rotation = cameraTarget.rotation;
		}
		else
		{
			// With no "xBN_Camera" marker, the camera moves along its own axes and turns 180
			// degrees about Y.
			avatarViewCamera.Translate(0.0f, 0.76f, 0.48f);
			avatarViewCamera.Rotate(0.0f, 180.0f, 0.0f);
		}
	}
}
