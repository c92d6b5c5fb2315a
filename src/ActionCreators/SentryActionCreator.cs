/*
 * Triggered sentry check. For an entity outside the player team, a static blocker on the tile that
 * ZoneOfControl says must stop produces a GameActionSentry against that blocker; in every other
 * case the result is null.
 */
namespace ActionCreators
{
    [System.Serializable]
    public class SentryActionCreator : ActionCreator<BaseEntity, INoStatInfo>
    {
        [UnityEngine.SerializeField]
        private ZoneOfControl m_zoneOfControl;

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            // Sentries owned by the player team never fire.
            if (m_base.Team == Singleton<GameManager>.Instance.PlayerTeam)
                return null;

            if (tile.StaticBlocker != null && m_zoneOfControl.EntityMustStop(tile.StaticBlocker.GetCopyOfPathfindingInfo()))
            {
                return new GameActionSentry(m_base.GUID, tile.StaticBlocker.GUID);
            }
            return null;
        }
    }
}
