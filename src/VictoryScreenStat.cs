/*
 * Groups a stat's heading label with per-player value labels and symbols.
 */
using P31RestKit;
using UnityEngine;

public class VictoryScreenStat : MonoBehaviour
{
	public UILabel	 Label;
	public UILabel[] Stats;
	public UISprite[]Symbols;
}
