/*
 * Achievement checks that each inspect the recorded actions of a TurnDefinition or GameDefinition
 * and return whether a condition was met. Most pass a predicate to
 * GameActionBundleUtil.FindInGameAction or FindInGameActionBundle and return what it reports.
 * Counters and sets captured by those lambdas carry state between predicate calls, and each check
 * call starts them fresh. A few checks walk turn.m_actions directly, a sequence of turn sets
 * holding bundles of actions, so they can keep state per turn set. Player ownership means an
 * entity's Team equals GameManager's PlayerTeam, and a victory tile is a HexWorld tile with a
 * VictoryPointTile component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// Normally a sin to add more methods to a class, but I think it'll be somewhat easier to locate if
// every achievement is in one place and doesn't have to be split too far.
public static class GameplayAchievements
{
	/// <summary>
	/// Compared against Card.GetAchievementCardType(); of these values, only D1Card_PowderKeg is
	/// tested below.
	/// </summary>
	public enum CardType
	{
		None,
		D1Card_PowderKeg,
		D1Card_Tsunami,
		D1Card_BlownAway,
		D1Card_ChainLightning
	}
	
	/// <summary>
	/// Compared against BaseEntity.GetAchievementEntityType() to recognise ship and curse kinds in
	/// the checks below.
	/// </summary>
	public enum EntityType
	{
		None,
		D1Ship_Sloop,
		D1Ship_Blimp,
		D1Ship_Keelhauler,
		D1Ship_ManOWar,
		D1Ship_Submarine,
		D1Ship_AnchorYanker,
		D1Ship_Scowitzer,
		D1Ship_Rumjet,
		D1Ship_Cutter,
		D1Ship_Sporkapult,
		D1Ship_Deckstacker,
		D1Ship_Nautilus,
		D1Ship_Apothoferry,
		D1Curse_Cyclone,
		D1Curse_DropAnchor,
		D1Curse_Mine,
		D1Curse_RoyalFlush,
		D1Curse_Outrider,
		D1Curse_Dispel
	}

    /// <summary>
    /// True when a single bundle holds at least two kill shots whose attacker is a Keelhauler; the
    /// attacker's team is not checked.
    /// </summary>
    public static bool Broadside(TurnDefinition turn) {
	    return GameActionBundleUtil.FindInGameActionBundle(turn, new GameActionBundleUtil.GameActionBundleEvaluator(bundle => {
		    int keelhaulerKillShotsInBundle = 0;
		    foreach (GameActionBaseEntityCombat combatAction in GameActionBundleUtil.GetActionsOfType<GameActionBaseEntityCombat>(bundle.GetActions())) {
			    if (combatAction.IsKillShot() && BaseEntity.GetEntityFromID(combatAction.m_attackerID).GetAchievementEntityType() == EntityType.D1Ship_Keelhauler) {
				    keelhaulerKillShotsInBundle++;
				}
			}
			return keelhaulerKillShotsInBundle > 1;
		}));
    }
	
    /// <summary>
    /// Counts every combat action made by each player-owned Submarine across the whole game, kills
    /// or not, keyed by entity. The predicate turns true when one submarine reaches its third
    /// action, since the count goes 1, 2, 3.
    /// </summary>
    public static bool SilentRunning(GameDefinition game) {
	    Dictionary<BaseEntity, int> killsPerSubmarine = new Dictionary<BaseEntity, int>();
	    return GameActionBundleUtil.FindInGameAction<GameActionBaseEntityCombat>(game, new Func<GameActionBaseEntityCombat,bool>(combatAction => {
		    BaseEntity attacker = BaseEntity.GetEntityFromID(combatAction.m_attackerID);
		    if (attacker.GetAchievementEntityType() == EntityType.D1Ship_Submarine && attacker.Team == Singleton<GameManager>.Instance.PlayerTeam) {
			    if (killsPerSubmarine.ContainsKey(attacker)) {
				    killsPerSubmarine[attacker]++;
				    if (killsPerSubmarine[attacker] == 3) {
					    return true;
					}
				} else {
					killsPerSubmarine[attacker] = 1;
				}
			}
			return false;
		}));
    }
	
    /// <summary>
    /// Matches a heal that starts from exactly 1 health and is done by a Blimp; the healer ID must
    /// be above -1 before the entity lookup is made.
    /// </summary>
    public static bool SupplyDrop(TurnDefinition turn) {
	    return GameActionBundleUtil.FindInGameAction<GameActionRestoreHealth>(turn, new Func<GameActionRestoreHealth,bool>(healAction => {
		    return healAction.m_originalHealth == 1 && healAction.m_healerEntityID > -1 && BaseEntity.GetEntityFromID(healAction.m_healerEntityID).GetAchievementEntityType() == EntityType.D1Ship_Blimp;
		}));
    }
	
    /// <summary>
    /// Runs in two passes: the first predicate always returns false, so it only gathers the GUIDs
    /// of Sloops spawned this turn. The second pass then looks for a victory point captured by one
    /// of them.
    /// </summary>
    public static bool SloopRace(TurnDefinition turn) {
	    HashSet<int> justSpawnedSloops = new HashSet<int>();
	    GameActionBundleUtil.FindInGameAction<GameActionSpawn>(turn, new Func<GameActionSpawn,bool>(spawnAction => {
		    if (spawnAction.m_spawnedEntity.GetAchievementEntityType() == EntityType.D1Ship_Sloop) {
			    justSpawnedSloops.Add(spawnAction.m_spawnedEntity.GUID);
			}
			return false;
		}));
		return GameActionBundleUtil.FindInGameAction<GameActionVictoryPoint>(turn, new Func<GameActionVictoryPoint,bool>(victoryPoint => {
			return justSpawnedSloops.Contains(victoryPoint.m_capturingEntity);
		}));
    }
	
    public static bool DrinksOnTheHouse(GameDefinition game) {
	    Dictionary<BaseEntity, int> buffsPerRumjet = new Dictionary<BaseEntity, int>();
	    return GameActionBundleUtil.FindInGameAction<GameActionRumjet>(game, new Func<GameActionRumjet,bool>(rumjetAction => {
		    BaseEntity rumjet = BaseEntity.GetEntityFromID(rumjetAction.m_rumjetGiverEntityID);
		    if (rumjet.Team == Singleton<GameManager>.Instance.PlayerTeam) {
			    if (buffsPerRumjet.ContainsKey(rumjet)) {
				    buffsPerRumjet[rumjet]++;
				    if (buffsPerRumjet[rumjet] == 3) {
					    return true;
					}
				} else {
					buffsPerRumjet[rumjet] = 1;
				}
			}
			return false;
		}));
    }
    
	/// <summary>
	/// Mine hits are matched only against IDs recorded in earlier bundles of the same turn set,
	/// because the bundle's own IDs are added after its loop ends.
	/// </summary>
	public static bool ItsATrap(TurnDefinition turn) {
		foreach (IEnumerable<GameActionBundle> turnSet in turn.m_actions) {
			// Reset for each turn set, so a Cutter hit in one set cannot pair with a mine in
			// another.
			List<int> cutterTilesWithDamageStillPendingEnemyMines = new List<int>();
			foreach (GameActionBundle turnBundle in turnSet) {
				HashSet<int> cutterTilesWithDamage = new HashSet<int>();
				HashSet<int> cutterTiles = new HashSet<int>();
				foreach (GameAction action in turnBundle.GetActions()) {
					GameActionBaseEntityCombat combatAction = action as GameActionBaseEntityCombat;
					if (combatAction != null) {
						BaseEntity attacker = BaseEntity.GetEntityFromID(combatAction.m_attackerID);
						if (attacker.GetAchievementEntityType() == EntityType.D1Ship_Cutter && attacker.Team == Singleton<GameManager>.Instance.PlayerTeam) {
							// Records the defender IDs hit by a player Cutter; the intersect below
							// keeps only those also moved by a push in this bundle.
							cutterTilesWithDamage.Add(combatAction.m_defenderID);
						} else if (attacker.GetAchievementEntityType() == EntityType.D1Curse_Mine && cutterTilesWithDamageStillPendingEnemyMines.Contains(combatAction.m_defenderID)) {
							return true;
						}
					}
					GameActionMove moveAction = action as GameActionMove;
					if (moveAction != null && moveAction.m_pushMovement) {
						cutterTiles.Add(moveAction.m_moverID);
					}
				}
				cutterTilesWithDamage.IntersectWith(cutterTiles);
				cutterTilesWithDamageStillPendingEnemyMines.AddRange(cutterTilesWithDamage);
			}
		}
		return false;
	}
	
    /// <summary>
    /// The first pass always returns false and only collects tile indexes; the second pass matches
    /// a victory point action on one of those tiles.
    /// </summary>
    public static bool AllYourBase(TurnDefinition turn) {
	    List<int> victoryTilesEnemyUnitsPulledOffOf = new List<int>();
		GameActionBundleUtil.FindInGameActionBundle(turn, new GameActionBundleUtil.GameActionBundleEvaluator(bundle => {
			bool anchorYankerAction = false;
			bool pulledEnemyOffVictoryTile = false;
			int sourceIndexOfUnitPulledOnTile = -1;
			foreach (GameAction action in bundle.GetActions()) {
			    GameActionBaseEntityCombat combatAction = action as GameActionBaseEntityCombat;
				if (combatAction != null) {
					BaseEntity attacker = BaseEntity.GetEntityFromID(combatAction.m_attackerID);
					// Any player AnchorYanker combat action in the bundle sets this flag,
					// whichever order the actions arrive in.
					anchorYankerAction |= attacker.GetAchievementEntityType() == EntityType.D1Ship_AnchorYanker && attacker.Team == Singleton<GameManager>.Instance.PlayerTeam;
				} else {
					GameActionMove moveAction = action as GameActionMove;
					if (moveAction != null) {
						// Any move leaving a victory tile counts, and only the last such source in
						// a bundle is kept.
						if (Singleton<HexWorld>.Instance.Tiles[moveAction.m_source].GetComponent<VictoryPointTile>() != null) {
							sourceIndexOfUnitPulledOnTile = moveAction.m_source;
							pulledEnemyOffVictoryTile = true;
						}								
					}
				}
			}
			
			if (anchorYankerAction && pulledEnemyOffVictoryTile) {
				victoryTilesEnemyUnitsPulledOffOf.Add(sourceIndexOfUnitPulledOnTile);
			}
			
			return false;
		}));
		
		return GameActionBundleUtil.FindInGameAction<GameActionVictoryPoint>(turn, new Func<GameActionVictoryPoint,bool>(victoryPointAction => {
			return victoryTilesEnemyUnitsPulledOffOf.Contains(victoryPointAction.m_tileIndex);
		}));
    }

    /// <summary>
    /// Within one bundle, a Powder Keg card must be played and some kill shot must deal exactly 1
    /// damage; the two may come in either order.
    /// </summary>
    public static bool FinishHim(TurnDefinition turn) {
	    return GameActionBundleUtil.FindInGameActionBundle(turn, new GameActionBundleUtil.GameActionBundleEvaluator(bundle => {
		    bool killShotDone = false;
		    bool powderKegUsed = false;
		    foreach (GameAction action in bundle.GetActions()) {
			    GameActionCombat combatAction = action as GameActionCombat;
				if (combatAction != null) {
					killShotDone |= combatAction.IsKillShot() && combatAction.m_damage == 1;
				} else {
					GameActionCard cardAction = action as GameActionCard;
					if (cardAction != null) {
						// The card is resolved through its shuffled-deck index to the prefab's
						// Card component.
						Card card = CardInstance.GetCardInstanceFromID(cardAction.IndexWithinShuffledDeck).m_prefab.GetComponent<Card>();
						powderKegUsed |= card.GetAchievementCardType() == CardType.D1Card_PowderKeg;
					}									
				}
			}
			return powderKegUsed && killShotDone;
		}));
    }

    /// <summary>
    /// Totals damage per enemy Man O' War HealthFacet across the turn; friendly or other ships
    /// return false before the total is touched.
    /// </summary>
    public static bool SinkingOfTheTitanic(TurnDefinition turn) {
	    Dictionary<HealthFacet, int> damageDoneToGalleons = new Dictionary<HealthFacet, int>();
	    return GameActionBundleUtil.FindInGameAction<GameActionCombat>(turn, new Func<GameActionCombat,bool>(combatAction => {
		    HealthFacet galleon = BaseEntity.GetComponentFromID<HealthFacet>(combatAction.m_defenderID);
			if (galleon.m_base.GetAchievementEntityType() != EntityType.D1Ship_ManOWar || galleon.m_base.Team == Singleton<GameManager>.Instance.PlayerTeam) {
				return false;
			}
			if (damageDoneToGalleons.ContainsKey(galleon)) {
				damageDoneToGalleons[galleon] += combatAction.m_damage;
			} else {
				damageDoneToGalleons[galleon] = combatAction.m_damage;
			}
			// Needs both a kill shot and a running total at least the ship's full health. For
			// example, with 5 total health, hits of 2 then 3 reach 5 and pass on the killing hit.
			return combatAction.IsKillShot() && damageDoneToGalleons[galleon] >= galleon.GetHealthTotal();
		}));
    }
	
	/// <summary>
	/// Matches an upgrade on a player unit only once its Health, Movement and Damage stats all
	/// report upgraded; any one missing fails.
	/// </summary>
	public static bool WithGreatPower(TurnDefinition turn) {
		return GameActionBundleUtil.FindInGameAction<GameActionUpgrade>(turn, new Func<GameActionUpgrade,bool>(action => {
		    BaseEntity upgradedUnit = BaseEntity.GetEntityFromID(action.EntityID);
			if (upgradedUnit.Team != Singleton<GameManager>.Instance.PlayerTeam) {
				return false;
			}
			
			BaseObject.Category[] statsToCheck = new[] { BaseObject.Category.Health, BaseObject.Category.Movement, BaseObject.Category.Damage };
			foreach (BaseObject.Category category in statsToCheck) {
				if (!upgradedUnit.IsStatUpgraded(category)) {
					return false;
				}
			}
			return true;
		}));
	}

    /// <summary>
    /// A kill shot on a non-player entity whose defender tile is a victory tile.
    /// </summary>
    public static bool GetOffMeBooty(TurnDefinition turn) {
	    return GameActionBundleUtil.FindInGameAction<GameActionCombat>(turn, new Func<GameActionCombat,bool>(combatAction => {
		    return combatAction.IsKillShot() && BaseEntity.GetEntityFromID(combatAction.m_defenderID).Team != Singleton<GameManager>.Instance.PlayerTeam && Singleton<HexWorld>.Instance.Tiles[combatAction.m_defenderTileIndex].GetComponent<VictoryPointTile>() != null;
		}));
	}

    /// <summary>
    /// Counts kill shots on non-player entities; the predicate is true whenever the count equals
    /// exactly 2 at the action being examined.
    /// </summary>
    public static bool Shipwrecked(TurnDefinition turn) {
	    int killCount = 0;
	    return GameActionBundleUtil.FindInGameAction<GameActionCombat>(turn, new Func<GameActionCombat,bool>(combatAction => {
		    if (combatAction.IsKillShot() && BaseEntity.GetEntityFromID(combatAction.m_defenderID).Team != Singleton<GameManager>.Instance.PlayerTeam) {
				killCount++;
			}
			return killCount == 2;
		}));
	}
	
    /// <summary>
    /// Same counting as Shipwrecked, but needing three enemy kills in one turn.
    /// </summary>
    public static bool RagingTyphoon(TurnDefinition turn) {
	    int killCount = 0;
	    return GameActionBundleUtil.FindInGameAction<GameActionCombat>(turn, new Func<GameActionCombat,bool>(combatAction => {
		    if (combatAction.IsKillShot() && BaseEntity.GetEntityFromID(combatAction.m_defenderID).Team != Singleton<GameManager>.Instance.PlayerTeam) {
				killCount++;
			}
			return killCount == 3;
		}));
    }
	
    /// <summary>
    /// Per turn set, needs a player mover with a HealthFacet ending on a victory tile and some card
    /// action. The bundle loop stops after the first bundle that ends without any card played so
    /// far.
    /// </summary>
    public static bool TharSheBlows(TurnDefinition turn) {
		foreach (IEnumerable<GameActionBundle> turnSet in turn.m_actions) {
			bool victoryMovementMade = false;
			bool cardPlayed = false;
			foreach (GameActionBundle turnBundle in turnSet) {
				foreach (GameAction action in turnBundle.GetActions()) {
				    IMoveAction moveAction = action as IMoveAction;
					if (moveAction != null && BaseEntity.GetEntityFromID(moveAction.PrimaryEntityID).Team == Singleton<GameManager>.Instance.PlayerTeam) {
						BaseEntity mover = BaseEntity.GetEntityFromID(moveAction.PrimaryEntityID);
						if (mover.Team == Singleton<GameManager>.Instance.PlayerTeam && mover.GetComponent<HealthFacet>() != null) {
							victoryMovementMade |= Singleton<HexWorld>.Instance.Tiles[moveAction.EndTileIndex].GetComponent<VictoryPointTile>() != null;
							// A qualifying move skips the card test, so a move action never also
							// counts as the card.
							continue;
						}									
					}
					cardPlayed |= action is GameActionCard;
				}
				if (!cardPlayed) {
					break;
				}
			}
			if (victoryMovementMade && cardPlayed) {
				return true;
			}
		}
		return false;
	}
	
    /// <summary>
    /// Tracks each entity's action kinds as bit flags: 1 for combat and 2 for support. An entity
    /// that attacks (1) and later supports (2) holds 1|2 = 3, which passes. An action matching both
    /// types takes only 2, because the support test runs last.
    /// </summary>
    public static bool MultiTasking(TurnDefinition turn) {
	    Dictionary<BaseEntity, int> entityActions = new Dictionary<BaseEntity, int>();
	    return GameActionBundleUtil.FindInGameAction<GameAction>(turn, new Func<GameAction,bool>(action => {
		    BaseEntity entity = null;
		    int actionType = 0;
			GameActionBaseEntityCombat combatAction = action as GameActionBaseEntityCombat;
			if (combatAction != null) {
				entity = BaseEntity.GetEntityFromID(combatAction.m_attackerID);
				actionType = 1;
			}
			ISupportAction deckstackerAction = action as ISupportAction;
			if (deckstackerAction != null) {
				entity = BaseEntity.GetEntityFromID(deckstackerAction.SupportingEntityID);
				actionType = 2;
			}
			if (entity == null) {
				return false;
			}
			if (!entityActions.ContainsKey(entity)) {
				entityActions[entity] = actionType;
			} else {
				entityActions[entity] |= actionType;
			}
			return entityActions[entity] == 3;			
		}));
	}
	
    /// <summary>
    /// True once the turn has held three victory point actions, whoever scored them.
    /// </summary>
    public static bool DasBooty(TurnDefinition turn) {
	    int victoryPoints = 0;
	    return GameActionBundleUtil.FindInGameAction<GameActionVictoryPoint>(turn, new Func<GameActionVictoryPoint,bool>(victoryPoint => {
		    victoryPoints++;
		    return victoryPoints == 3;
		}));
    }
}
