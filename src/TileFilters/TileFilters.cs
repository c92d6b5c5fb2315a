/*
 * Tile and entity validators used by targeters to decide which board tiles count as valid targets.
 * Leaf filters each test one thing: terrain and tile type, occupant properties, spawn ownership,
 * or whether a given component is present. TwoFilters, TwoOrFilters and ThreeFilters chain leaf
 * filters with optional per-filter inversion, and the empty subclasses at the end fix particular
 * combinations so they can be used as generic arguments. Every ValidateTile takes the tile and the
 * acting team index, though several filters ignore that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TileFilters
{
	[Serializable]
	public class SpecialTiles : ITileValidator
	{
		/// <summary>
		/// Team index used when no team applies; TileGlobal passes the same -1 value when its base
		/// is not an entity.
		/// </summary>
		public static int NoTeamIndex = -1;

		[SerializeField]
		private bool m_allowOnSpawnTile = true;

		[SerializeField]
		private bool m_allowOnVictoryPoint = true;

		[SerializeField]
		private bool m_allowOnUpgradeTile = true;

		[SerializeField]
		private bool m_allowOccupiedTiles = true;

		[SerializeField]
		private bool m_allowOnLand = true;

		/// <summary>
		/// Unlike the allow flags, setting this one excludes tiles.
		/// </summary>
		[SerializeField]
		private bool m_forbidOnHarbor = true;

		/// <summary>
		/// Passes no flags, so every field ends up false and the true field initializers are
		/// overwritten.
		/// </summary>
		public SpecialTiles()
			: this(0)
		{
		}

		/// <summary>
		/// Each TileDescriptor bit turns on one option; EnableFiltering is not read here.
		/// </summary>
		public SpecialTiles(TileDescriptor flags)
		{
			m_allowOnSpawnTile = (TileDescriptor.Spawn & flags) != 0;
			m_allowOnVictoryPoint = (TileDescriptor.Victory & flags) != 0;
			m_allowOnUpgradeTile = (TileDescriptor.Upgrade & flags) != 0;
			m_allowOccupiedTiles = (TileDescriptor.Occupied & flags) != 0;
			m_allowOnLand = (TileDescriptor.Land & flags) != 0;
			m_forbidOnHarbor = (TileDescriptor.Harbor & flags) != 0;
		}

		public SpecialTiles(SpecialTiles other)
		{
			m_allowOnSpawnTile = other.m_allowOnSpawnTile;
			m_allowOnVictoryPoint = other.m_allowOnVictoryPoint;
			m_allowOnUpgradeTile = other.m_allowOnUpgradeTile;
			m_allowOccupiedTiles = other.m_allowOccupiedTiles;
			m_allowOnLand = other.m_allowOnLand;
			m_forbidOnHarbor = other.m_forbidOnHarbor;
		}

		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			// With land disallowed, only water tiles pass.
			if (!m_allowOnLand && !tile.IsWater())
			{
				return false;
			}

			// Only the static blocker counts as occupying here; other occupants do not.
			if (!m_allowOccupiedTiles && tile.StaticBlocker != null)
			{
				return false;
			}

			if (!m_allowOnUpgradeTile && IsUpgradeTile(tile))
			{
				return false;
			}

			if (!m_allowOnVictoryPoint && tile.GetComponent<VictoryPointTile>() != null)
			{
				return false;
			}

			// Spawn tiles are rejected only when they belong to a different team than teamIndex,
			// so the acting team's own spawn stays valid.
			if (!m_allowOnSpawnTile && tile.GetComponent<SpawnTile>() != null && tile.GetComponent<SpawnTile>().m_teamIndex != teamIndex)
			{
				return false;
			}

			if (m_forbidOnHarbor)
			{
				HarborTile harborTile = tile.GetComponent<HarborTile>();
				// Uses the game manager's player team index rather than the teamIndex argument, so
				// only the player's own harbor passes.
				if (harborTile != null && harborTile.TeamIndex != Singleton<GameManager>.Instance.PlayerTeamIndex)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Packs the options back into TileDescriptor bits, with EnableFiltering set from
		/// setFilterFlag; for example, only spawn and land allowed with the flag false gives
		/// Spawn|Land.
		/// </summary>
		internal int ToInt32(bool setFilterFlag)
		{
			TileDescriptor tileDescriptor = 0;
			Dictionary<TileDescriptor, bool> dictionary = new Dictionary<TileDescriptor, bool>
			{
				{
					TileDescriptor.EnableFiltering,
					setFilterFlag
				},
				{
					TileDescriptor.Spawn,
					m_allowOnSpawnTile
				},
				{
					TileDescriptor.Victory,
					m_allowOnVictoryPoint
				},
				{
					TileDescriptor.Upgrade,
					m_allowOnUpgradeTile
				},
				{
					TileDescriptor.Occupied,
					m_allowOccupiedTiles
				},
				{
					TileDescriptor.Land,
					m_allowOnLand
				},
				{
					TileDescriptor.Harbor,
					m_forbidOnHarbor
				}
			};
			foreach (KeyValuePair<TileDescriptor, bool> item in dictionary)
			{
				if (item.Value)
				{
					tileDescriptor |= item.Key;
				}
			}
			return (int)tileDescriptor;
		}

		protected bool IsUpgradeTile(BaseTile tile)
		{
			// Upgrade tiles are recognised through the three known UpgradeTile instantiations; any
			// other type argument is not detected.
			return tile.GetComponent<UpgradeTile<IHealthInfo>>() != null || tile.GetComponent<UpgradeTile<IMoveInfo>>() != null || tile.GetComponent<UpgradeTile<IDamageInfo>>() != null;
		}
	}

	/// <summary>
	/// Accepts entities by movement type, team relation, health and mobility. As a tile filter, it
	/// passes a tile when any occupant is accepted.
	/// </summary>
	[Serializable]
	public class UnitOnTile : ITileValidator, IEntityValidator
	{
		[SerializeField]
		private bool m_onlyAllowCertainMovementTypes;

		[SerializeField]
		private bool m_requireEnemy;

		[SerializeField]
		private bool m_requireAlly;

		[SerializeField]
		private bool m_requireEnemyOrAlly;

		[SerializeField]
		private bool m_requireHealthFacet = true;

		[SerializeField]
		private bool m_requireDamagedUnit;

		[SerializeField]
		private bool m_requirePushableUnit;

		[SerializeField]
		private bool m_requireTeleportableUnit;

		[SerializeField]
		private MovementType[] m_acceptableMovementTypes = new MovementType[0];

		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			// An empty tile never passes.
			foreach (BaseEntity occupant in tile.Occupants)
			{
				if (ValidateEntity(occupant))
				{
					return true;
				}
			}
			return false;
		}

		public bool ValidateEntity(BaseEntity entity)
		{
			// With the restriction off, every movement type is accepted; with it on and an empty
			// list, no entity passes.
			bool movementTypeAccepted = !m_onlyAllowCertainMovementTypes;
			for (int i = 0; i < m_acceptableMovementTypes.Length; i++)
			{
				if (m_acceptableMovementTypes[i] == entity.GetMovementType())
				{
					movementTypeAccepted = true;
					break;
				}
			}
			if (!movementTypeAccepted)
			{
				return false;
			}
			bool valid = true;
			// When enemy-or-ally is set, the separate ally and enemy requirements are skipped, so
			// either side passes.
			if (!m_requireEnemyOrAlly)
			{
				if (m_requireAlly)
				{
					valid &= Singleton<GameManager>.Instance.IsOnSelectedUnitTeam(entity.Team);
				}
				if (m_requireEnemy)
				{
					valid &= !Singleton<GameManager>.Instance.IsOnSelectedUnitTeam(entity.Team);
				}
			}
			// Later checks are combined with AND, so any single failure makes the entity invalid.
			if (m_requireHealthFacet)
			{
				valid &= (entity.GetComponent<HealthFacet>() != null);
			}
			if (m_requireDamagedUnit)
			{
				valid &= (entity.GetComponent<HealthFacet>() != null && entity.GetComponent<HealthFacet>().IsDamaged());
			}
			if (m_requirePushableUnit)
			{
				valid &= entity.CanBePushed();
			}
			if (m_requireTeleportableUnit)
			{
				valid &= entity.CanBeTeleported();
			}
			return valid;
		}
	}

	[Serializable]
	public class UnoccupiedAlliedSpawnTile : ITileValidator
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			// Needs a spawn tile owned by the player's team with nothing on it; the teamIndex
			// argument is not used.
			return tile.GetComponent<SpawnTile>() != null && tile.GetComponent<SpawnTile>().m_teamIndex == Singleton<GameManager>.Instance.PlayerTeamIndex && !tile.IsOccupied();
		}
	}

	[Serializable]
	public class AlliedSpawnTile : ITileValidator
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			return tile.GetComponent<SpawnTile>() != null && tile.GetComponent<SpawnTile>().m_teamIndex == Singleton<GameManager>.Instance.PlayerTeamIndex;
		}
	}

	/// <summary>
	/// Passes only when the tile's static blocker has a RumjetComponent reporting no rumjets; tiles
	/// without a blocker or without the component fail.
	/// </summary>
	public class UnitWithoutRumjet : ITileValidator
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			if (tile.StaticBlocker != null)
			{
				RumjetComponent rumjet = tile.StaticBlocker.GetComponent<RumjetComponent>();
				if (rumjet != null)
				{
					return !rumjet.HasRumjets;
				}
			}
			return false;
		}
	}

	public class UnitAlreadyAttacked : ITileValidator
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			// Passes when the blocker has no attack actions left and is not immobilized.
			if (tile.StaticBlocker != null && tile.StaticBlocker.m_currentActionAvailability[UnitActionCategory.Attack] == 0 && !tile.StaticBlocker.GetCopyOfPathfindingInfo().m_isImmobilized)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Empty tiles pass; any occupant carrying a MineComponent fails the tile.
	/// </summary>
	public class NoMineOnTile : ITileValidator
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			BaseEntity[] occupants = tile.Occupants;
			foreach (BaseEntity baseEntity in occupants)
			{
				if (baseEntity.GetComponent<MineComponent>() != null)
				{
					return false;
				}
			}
			return true;
		}
	}

	public class NoCycloneOnTile : ITileValidator
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			BaseEntity[] occupants = tile.Occupants;
			foreach (BaseEntity baseEntity in occupants)
			{
				if (baseEntity.GetComponent<CycloneExecutor>() != null)
				{
					return false;
				}
			}
			return true;
		}
	}

	public class NoWhirpoolOnTile : ITileValidator
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			BaseEntity[] occupants = tile.Occupants;
			foreach (BaseEntity baseEntity in occupants)
			{
				if (baseEntity.GetComponent<WhirlpoolExecutor>() != null)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Both filters must pass after optional inversion; &amp;&amp; short-circuits, so filter 2 runs
	/// only when filter 1 passed.
	/// </summary>
	[Serializable]
	public class TwoFilters<Type1, Type2> : ITileValidator where Type1 : ITileValidator, new() where Type2 : ITileValidator, new()
	{
		[SerializeField]
		private bool m_invertFilter1;

		[SerializeField]
		private Type1 m_filter1;

		[SerializeField]
		private bool m_invertFilter2;

		[SerializeField]
		private Type2 m_filter2;

		public TwoFilters()
		{
			// The new() constraint makes default instances available, so the filters are never
			// null before serialized values are applied.
			m_filter1 = Activator.CreateInstance<Type1>();
			m_filter2 = Activator.CreateInstance<Type2>();
		}

		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			return (m_invertFilter1 ? (!m_filter1.ValidateTile(tile, teamIndex)) : m_filter1.ValidateTile(tile, teamIndex)) && (m_invertFilter2 ? (!m_filter2.ValidateTile(tile, teamIndex)) : m_filter2.ValidateTile(tile, teamIndex));
		}
	}

	/// <summary>
	/// Same layout as TwoFilters, but a tile passes if either filter passes (after inversion);
	/// filter 2 is skipped once filter 1 succeeds.
	/// </summary>
	[Serializable]
	public class TwoOrFilters<Type1, Type2> : ITileValidator where Type1 : ITileValidator, new() where Type2 : ITileValidator, new()
	{
		[SerializeField]
		private bool m_invertFilter1;

		[SerializeField]
		private Type1 m_filter1;

		[SerializeField]
		private bool m_invertFilter2;

		[SerializeField]
		private Type2 m_filter2;

		public TwoOrFilters()
		{
			m_filter1 = Activator.CreateInstance<Type1>();
			m_filter2 = Activator.CreateInstance<Type2>();
		}

		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			return (m_invertFilter1 ? (!m_filter1.ValidateTile(tile, teamIndex)) : m_filter1.ValidateTile(tile, teamIndex)) || (m_invertFilter2 ? (!m_filter2.ValidateTile(tile, teamIndex)) : m_filter2.ValidateTile(tile, teamIndex));
		}
	}

	[Serializable]
	public class ThreeFilters<Type1, Type2, Type3> : ITileValidator where Type1 : ITileValidator, new() where Type2 : ITileValidator, new() where Type3 : ITileValidator, new()
	{
		[SerializeField]
		private bool m_invertFilter1;

		[SerializeField]
		private Type1 m_filter1;

		[SerializeField]
		private bool m_invertFilter2;

		[SerializeField]
		private Type2 m_filter2;

		[SerializeField]
		private bool m_invertFilter3;

		[SerializeField]
		private Type3 m_filter3;

		public ThreeFilters()
		{
			m_filter1 = Activator.CreateInstance<Type1>();
			m_filter2 = Activator.CreateInstance<Type2>();
			m_filter3 = Activator.CreateInstance<Type3>();
		}

		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			// Evaluates in order and stops at the first filter that fails.
			if (!(m_invertFilter1 ? (!m_filter1.ValidateTile(tile, teamIndex)) : m_filter1.ValidateTile(tile, teamIndex)) || !(m_invertFilter2 ? (!m_filter2.ValidateTile(tile, teamIndex)) : m_filter2.ValidateTile(tile, teamIndex)) || !(m_invertFilter3 ? (!m_filter3.ValidateTile(tile, teamIndex)) : m_filter3.ValidateTile(tile, teamIndex)))
			{
				return false;
			}
			return true;
		}
	}

	public class ContainsOccupantWithComponent<ComponentType> : ITileValidator where ComponentType : MonoBehaviour
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			BaseEntity[] occupants = tile.Occupants;
			foreach (BaseEntity baseEntity in occupants)
			{
				if (baseEntity.GetComponent<ComponentType>() != null)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Counts matching occupants and returns as soon as the second is found; one match or an empty
	/// tile fails.
	/// </summary>
	[Serializable]
	public class ContainsAtLeastTwoOccupantsWithComponent<ComponentType> : ITileValidator where ComponentType : MonoBehaviour
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			int matches = 0;
			for (int i = 0; i < tile.Occupants.Length; i++)
			{
				if (tile.Occupants[i].GetComponent<ComponentType>() != null)
				{
					matches++;
					if (matches == 2)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	[Serializable]
	public class TsunamiSpecialValidator : ITileValidator
	{
		/// <summary>
		/// Needs a water tile with no pushable non-flying occupant and no immobilized blocking
		/// non-flying occupant. At least one neighbouring tile must hold a pushable non-flying
		/// unit. Flying units never block or satisfy it.
		/// </summary>
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			if (!tile.IsWater())
			{
				return false;
			}
			BaseEntity[] occupants = tile.Occupants;
			foreach (BaseEntity baseEntity in occupants)
			{
				if (baseEntity.CanBePushed() && baseEntity.GetMovementType() != MovementType.Flying)
				{
					return false;
				}
				if (baseEntity.IsBlocking() && baseEntity.GetCopyOfPathfindingInfo().m_isImmobilized && baseEntity.GetMovementType() != MovementType.Flying)
				{
					return false;
				}
			}
			foreach (BaseTile value in tile.Neighbors.Values)
			{
				BaseEntity[] neighborOccupants = value.Occupants;
				// Skips empty neighbours before scanning their occupants.
				if (neighborOccupants.Length <= 0)
				{
					continue;
				}
				foreach (BaseEntity neighbor in neighborOccupants)
				{
					if (neighbor.CanBePushed() && neighbor.GetMovementType() != MovementType.Flying)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	[Serializable]
	public class ProximityToUnitValidator : ITileValidator
	{
		/// <summary>
		/// Search radius handed to HexWorld.GetTilesInRange around the tested tile.
		/// </summary>
		[SerializeField]
		private int m_distance = 1;

		[SerializeField]
		private UnitOnTile m_adjacentTile = new UnitOnTile();

		[SerializeField]
		private SpecialTiles m_thisTile = new SpecialTiles();

		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			// The tile itself must pass its own SpecialTiles rules before nearby tiles are
			// searched.
			if (!m_thisTile.ValidateTile(tile, teamIndex))
			{
				return false;
			}
			return Singleton<HexWorld>.Instance.GetTilesInRange(tile, m_distance, false).Any((BaseTile nearbyTile) => m_adjacentTile.ValidateTile(nearbyTile, teamIndex));
		}
	}

	[Serializable]
	public class CurseOnTileValidator : ITileValidator
	{
		public bool ValidateTile(BaseTile tile, int teamIndex)
		{
			// True when any occupant is a persistent curse effect; an empty tile fails.
			return tile.Occupants.Any((occupant) => occupant.IsPersistantCurseEffect());
		}
	}

	/// <summary>
	/// Each subclass below fixes a filter combination as a concrete type, so it can serve as a
	/// generic FilterType with a parameterless constructor.
	/// </summary>
	[Serializable]
	public class UnitOnTileWithSpecialCases : TwoFilters<SpecialTiles, UnitOnTile>
	{
	}

	[Serializable]
	public class UnitWithoutRumjetOnTile : TwoFilters<UnitWithoutRumjet, UnitOnTile>
	{
	}

	[Serializable]
	public class TileOrUnitOnTile : TwoOrFilters<SpecialTiles, UnitOnTile>
	{
	}

	[Serializable]
	public class TileContainingOccupantWithComponent<ComponentType> : TwoFilters<SpecialTiles, ContainsOccupantWithComponent<ComponentType>> where ComponentType : MonoBehaviour
	{
	}

	[Serializable]
	public class UnitOnTileAndHasAttacked : TwoFilters<UnitAlreadyAttacked, UnitOnTile>
	{
	}

	[Serializable]
	public class TileWithoutAMine : TwoFilters<SpecialTiles, NoMineOnTile>
	{
	}

	[Serializable]
	public class SpecialTilesWithoutCyclone : TwoFilters<SpecialTiles, NoCycloneOnTile>
	{
	}

	/// <summary>
	/// All three filters must pass.
	/// </summary>
	[Serializable]
	public class UnitOnTileWithSpecialCasesWithoutWhirpool : ThreeFilters<SpecialTiles, UnitOnTile, NoWhirpoolOnTile>
	{
	}
}
