/*
 * Returns a one-action bundle that gives a use-unit action, with the Attack category and a value
 * of -1, to the target tile's blocking unit.
 */
using UnityEngine;


namespace ActionCreators
{
	[System.Serializable]
	public class GiveAnotherAttackCreator : ActionCreator<BaseCard, INoStatInfo>
	{
		public override GameActionObjectBase CreateAction (BaseTile tile)
		{

			GameActionUseUnit useAction = new GameActionUseUnit(tile.StaticBlocker.GUID, UnitActionCategory.Attack, -1);

			return new GameActionBundle(new GameActionObjectBase[]{useAction});
		}
	}
}
