/*
 * At start, tints an attached UISprite with the player team's UI color, not with the color of the
 * object's own team. Without a sprite it does nothing.
 */
using UnityEngine;

public class TeamColoredUISprite : MonoBehaviour {

    // Use this for initialization
    public void Start() {
        UISprite sprite = gameObject.GetComponent<UISprite>();
        if( sprite != null )
        {
            sprite.color = Singleton<GameManager>.Instance.PlayerTeam.GetUIColor();
        }
    }
}
