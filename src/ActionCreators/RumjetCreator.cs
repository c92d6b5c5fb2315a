/*
 * Creates a rumjet action from this entity to the static blocker on the targeted tile, which must
 * be present.
 */
namespace ActionCreators
{
    public class RumjetCreator : ActionCreator<BaseEntity, INoStatInfo>
    {
        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            return new GameActionRumjet(m_base.GUID, tile.StaticBlocker.GUID);
        }
    }
}
