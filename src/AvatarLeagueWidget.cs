/*
 * Holds the sprite and label that AvatarRapSheet fills with a player's league icon and skill
 * points.
 */
using UnityEngine;

public class AvatarLeagueWidget : MonoBehaviour
{
	public UISprite LeagueSprite;
	public UILabel SkillLabel;
}
