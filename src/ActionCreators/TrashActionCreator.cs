/*
 * Returns a GameActionTrash whatever tile is targeted.
 */
namespace ActionCreators
{
    public class TrashActionCreator : ActionCreator<BaseCard, INoStatInfo>
    {
        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            return new GameActionTrash();
        }
    }
}
