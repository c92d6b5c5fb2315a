/*
 * Selectable unit. On selection it builds ability overlays, marks its own tile and its move
 * targets with movement indicators, flags tiles that are costly or force a stop, moves to the
 * selection layer and scales up. Deselect reverses the layer, the scale and the compass.
 * Separately, one water highlight and one land highlight follow the unit through OnTileChanged,
 * and they are shown only when the player setting and m_highlightEnabled are both on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class Unit : Selectable<BaseEntity>
{
	/// <summary>
	/// Index 0 is the water highlight and index 1 the land one, and OnTileChanged picks by this
	/// order.
	/// </summary>
	private GameObject[] m_unitHighlights = new GameObject[2];
    private bool m_highlightEnabled;

	#region Component Overrides
	public override void Awake()
	{
		base.Awake();

		m_unitHighlights[0] = (GameObject)GameObject.Instantiate(Singleton<EffectsDatabase>.Instance.WaterTileOccupiedPrefab);
		m_unitHighlights[1] = (GameObject)GameObject.Instantiate(Singleton<EffectsDatabase>.Instance.LandTileOccupiedPrefab);

		m_compass = (GameObject)GameObject.Instantiate(Singleton<EffectsDatabase>.Instance.MovementCompassPrefab);
		m_compass.SetActive(false);

		// Both highlights exist before the subscription, because OnTileChanged reads both entries.
		m_base.OnTileChanged += OnTileChanged;
    }
	#endregion

	#region ISelectable implementation
    public override bool CanPerformAbilities()
    {
        // Only units on the player's team that are still in the game may use abilities.
        return m_base.Team == GameManager.Instance.PlayerTeam && m_base.IsStillInGame();
    }

	public override void Select()
	{
		CreateAndInitializeOverlay(false);

		// Play Selected sound
		m_base.PlayAudio("selected");
	}

	public bool KeepSelected()
	{
		Deselect();
		CreateAndInitializeOverlay(true);
		// True when at least one overlay survived the reselection filter, counting the marker on
		// the unit's own tile.
		return m_overlay.Any();
	}

	public override void Deselect()
	{
		base.Deselect();

		// Only need to do this here because the Deselect happens and then shortly afterwards we hit the TileManager.HighlightAttackable function which handles really hitting the tiles correctly.
		Util.SetMeshLayerRecursively(gameObject, "Reflection");

		// Tween Scale back to standard size
		TweenScale myTween = TweenScale.Begin(gameObject, 0.2f, Vector3.one);
		myTween.method = UITweener.Method.EaseInOut;

		m_compass.SetActive(false);
		// The name has to match the one passed to StartCoroutine in CreateAndInitializeOverlay, or
		// the spin is not stopped.
		StopCoroutine("RotateCompass");
	}
	#endregion

	private void CreateAndInitializeOverlay(bool isReselection)
	{
        MoveUnit moveUnit = GetComponent<MoveUnit>();
        bool canMove = moveUnit != null && moveUnit.CanPerformAbility();

		if (canMove)
		{
			StartCoroutine("RotateCompass");
		}

		CreateActionOverlay(
			ability =>
			{
				if (ability.CanPerformAbility())
				{
					return true;
				}
				else if (ability == moveUnit)
				{ 
					// Move cannot be performed now. On a reselection it stays shown only while a
					// Move action is still available, and on a fresh selection it is always shown.
					if (isReselection && m_base.IsActionAvailable(UnitActionCategory.Move))
					{
						// We are a re-selection and the position still has action available, so keep displaying the overlay.
						return true;
					}
					else if (!isReselection)
					{
						// We are a new selection and NOT a re-selection, return the move action as an available action.
						return true;
					}
				}
				
				return false;
			});

		// The tiles whose mapped ability is this move component. A HashSet is used so adding the
		// unit's own tile cannot duplicate it.
		var tilesToHighlight = new HashSet<BaseTile>(m_actions.Where(kvp => kvp.Value.m_action == moveUnit ).Select(kvp => kvp.Key));

		// The own-tile indicator appears when there are move targets or the unit can still move,
		// and it replaces any ability overlay already on that tile.
		if (tilesToHighlight.Any() || canMove)
        {
            var indicatorOverlayPrefab = EffectsDatabase.Instance.GetMovementIndicatorPrefab();
			var curOverlay = ObjectPool.Instantiate(indicatorOverlayPrefab);
			curOverlay.transform.position = m_base.Tile.transform.position;
			curOverlay.transform.rotation = HexWorld.Instance.RotationFromSpherePos(curOverlay.transform.position, 0);
			m_overlay[m_base.Tile] = curOverlay;

			tilesToHighlight.Add(m_base.Tile);
		}

		var pathfindingInfo = m_base.GetCopyOfPathfindingInfo();

		foreach (var overlayPair in m_overlay)
		{
			var tile = overlayPair.Key;
			// A tile is bad when its basic movement cost for this unit is above 1. Otherwise an
			// occupant's zone marker that requires a stop makes it bad.
			var badTile = tile.GetBasicMovementCost(m_base.GetMovementType()) > 1;

			for (int i = 0; i < tile.Occupants.Length && !badTile; ++i)
			{
				var entity = tile.Occupants[i];
				var marker = entity.GetComponent<ZoneMarker>();
				if (marker != null && marker.m_zone != null)
				{
					if (marker.m_zone.EntityMustStop(pathfindingInfo))
					{
						badTile = true;
					}
				}
			}

			var indicator = overlayPair.Value.GetComponent<MoveIndicator>();
			if (indicator != null)
			{
                indicator.Initialize(tile.IsWater(), badTile, canMove, tile, tilesToHighlight);
			}
		}

	    
		Util.SetMeshLayerRecursively(gameObject, "Selection");

		// Tween Scale Up to 'standard' size
		TweenScale myTween = TweenScale.Begin(gameObject, 0.2f, new Vector3(1.13f, 1.13f, 1.13f));
		myTween.method = UITweener.Method.EaseInOut;
	}

	#region Private Methods

	private void OnTileChanged(BaseTile newTile)
	{
		// Disable all the highlight boxes
		for (int i = 0; i < m_unitHighlights.Length; ++i)
		{
			m_unitHighlights[i].SetActive(false);
		}

		// Nothing tto do
		if (newTile == null)
		{
			return;
		}

		// We are only using two 
		int index = newTile.IsWater() ? 0 : 1;
        // The field starts false, so nothing is shown until UpdateHighlightTiles passes true.
        bool enable = PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.HighlightShipTilesOn) && this.m_highlightEnabled;
        m_unitHighlights[index].SetActive(enable);
		m_unitHighlights[index].transform.position = newTile.transform.position;
		m_unitHighlights[index].transform.rotation = newTile.transform.rotation; 
	}

    private void UpdateHighlightTiles(bool enabled) 
    {
        this.m_highlightEnabled = enabled;
        // Applies the new visibility to the current tile at once instead of waiting for the next
        // tile change.
        this.OnTileChanged(m_base.Tile); // force the highlight tiles to trigger their enable/disable based on the outcome of the above evaluation.

        for (int i = 0; i < m_unitHighlights.Length; ++i)
		{
			// Green for units of the visible current player and red otherwise; hidden highlights
			// are colored too.
			var color = m_base.Team == GameManager.Instance.VisibleCurrentPlayer ? Color.green : Color.red;
			var highlights = m_unitHighlights[i].GetComponentsInChildren<Renderer>();
			foreach( var v in highlights )
			{
                v.material.color = color;
			}
		}
	}

	private IEnumerator RotateCompass()
	{
		m_compass.SetActive(true);
		m_compass.transform.parent = m_base.Tile.transform;
		// Sits at the tile center on water and half a unit higher on land.
		m_compass.transform.localPosition = m_base.Tile.IsWater() ? Vector3.zero : new Vector3(0, .5f, 0);
		m_compass.transform.localRotation = Quaternion.identity;

		while (true)
		{
			// Turns 30 degrees per second about the local up axis until StopCoroutine ends the
			// loop.
			m_compass.transform.localEulerAngles += Vector3.up * 30 * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	private GameObject m_compass; 
	#endregion
}
