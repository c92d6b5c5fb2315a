/*
 * Searches the actions of a game, a turn, or a list of bundle groups for a match. It walks each
 * turn's bundle groups, then each bundle, then each action, and stops at the first one the
 * evaluator accepts. The game-level and turn-level overloads only unwrap down to the bundle-group
 * overload. There are two kinds of search: per bundle, or per action filtered by type. It also
 * offers a type filter that returns an array.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public static class GameActionBundleUtil
{
	public delegate bool GameActionBundleEvaluator(GameActionBundle bundle);

	public static bool FindInGameAction<T>(GameDefinition game, Func<T,bool> evaluator) where T : GameAction
	{
		foreach (var turn in game.Turns)
		{
			if ( FindInGameAction<T>(turn, evaluator) )
			{
				return true;
			}
		}

		return false;
	}

	public static bool FindInGameAction<T>(IEnumerable<IEnumerable<GameActionBundle>> bundleGroups, Func<T,bool> evaluator) where T : GameAction
	{
		foreach( IEnumerable<GameActionBundle> bundles in bundleGroups )
		{
			foreach( GameActionBundle bundle in bundles )
			{
				foreach( GameAction action in bundle.GetActions() )
				{
					// An action of another type becomes null and is skipped, so the evaluator only
					// ever sees instances of T.
					var specific_action = action as T;

					if( specific_action != null && evaluator(specific_action) )
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	public static bool FindInGameAction<T>(TurnDefinition turn, Func<T,bool> evaluator) where T : GameAction
	{
		return FindInGameAction<T>( turn.m_actions, evaluator );
	}

	public static bool FindInGameActionBundle( GameDefinition game, GameActionBundleEvaluator evaluator )
	{
		foreach (var turn in game.Turns)
		{
			if ( FindInGameActionBundle(turn, evaluator) )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Checks bundles in group order and returns on the first match. An empty input yields false.
	/// </summary>
	public static bool FindInGameActionBundle( IEnumerable<IEnumerable<GameActionBundle>> bundleGroups, GameActionBundleEvaluator evaluator )
	{
		foreach( IEnumerable<GameActionBundle> bundles in bundleGroups )
		{
			foreach( GameActionBundle bundle in bundles )
			{
				if( evaluator(bundle) )
				{
					return true;
				}
			}
		}

		return false;
	}

	public static bool FindInGameActionBundle( TurnDefinition turn, GameActionBundleEvaluator evaluator )
	{
		return FindInGameActionBundle( turn.m_actions, evaluator );
	}

	/// <summary>
	/// Keeps the input order, and returns an empty array when nothing matches.
	/// </summary>
	public static T[] GetActionsOfType<T>( IEnumerable<GameAction> actions ) where T : GameAction
	{
		List<T> arrmove = new List<T>();
		foreach(var act in actions)
			if (act is T)
				arrmove.Add((T)act);
		
		return arrmove.ToArray();
	}

	/// <summary>
	/// An extension-method form of the per-action search over a flat sequence of actions.
	/// </summary>
	public static bool FindInGameAction<T>(this IEnumerable<GameAction> actions, Func<T,bool> evaluator) where T : GameAction
	{
		foreach( GameAction action in actions )
		{
			var specific_action = action as T;
			if( specific_action != null && evaluator(specific_action) )
			{
				return true;
			}
		}
		
		return false;
	}
}
