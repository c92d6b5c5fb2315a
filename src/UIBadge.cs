/*
 * Only holds a badge's label and sprite for other code to fill in.
 */
using UnityEngine;

public class UIBadge : MonoBehaviour {

    public UILabel Label;
    public UISprite Sprite;
}
