/*
 * Shows the local profile's avatar on a new-game button and forwards clicks to the GameListPanel
 * given in Initialize, which must be called before any click.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour
{
    [SerializeField]
    private UISprite m_avatarSprite = null;

    [SerializeField]
    private UILabel m_levelLabel = null;

    private GameListPanel m_GameListPanel;

    // Use this for initialization
    public void Start()
    {
        var avatarDef = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindById(GameSession.Profile.Backend.AvatarId);
        // An avatar id with no definition leaves the sprite and atlas as they were set on the
        // object.
        if (avatarDef != null)
        {
            m_avatarSprite.spriteName = avatarDef.SpriteName;
            m_avatarSprite.atlas = avatarDef.Atlas;
        }

        m_levelLabel.text = "OBSOLETE!";
    }

    public void Initialize(GameListPanel gameListPanel)
    {
        m_GameListPanel = gameListPanel;
    }

    public void OnClick()
    {
        m_GameListPanel.OnNewGamePressed();
    }
}
