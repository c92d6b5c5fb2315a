using UnityEngine;

/// <summary>
/// MonoBehaviour to hide scene objects based on campaign flag.
/// Required to hide certain scene objects that get in the way of campaign game play - Spawners, etc. (spawns cannot be moved as tiles have spawn only on their "poison" side.)
/// </summary>
public class CampaignHideSceneObjects : MonoBehaviour {

	// Use this for initialization
	void  Awake()
	{
		// Subscribes on Awake so the handler is in place before the game manager raises the event.
		GameManager.OkToHideSceneObjects += this.RemoveSceneObjects;
	}
	
	// handler for the hide scene objects event
	public void RemoveSceneObjects(GameMode mode)
	{
		var campaignMatch = mode as CampaignMatch;
		if ( (null != campaignMatch) && 
			 (campaignMatch.HideUnusedSceneObjects) )
		{	
			this.gameObject.SetActive(false);				
		}		

		// remove us from connection
		GameManager.OkToHideSceneObjects -= this.RemoveSceneObjects;
	}
}
