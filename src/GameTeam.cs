/*
 * Holds one player's state for a match: account id, deck, ships, action points and avatar. Player
 * details and score are not cached; they are read through the account id from the current game
 * mode's header on every access. The constructor needs that header to already hold this account's
 * entries. It then resets the score, looks up the avatar definition and instantiates it. The team
 * keeps the components found on the new instance.
 */
using System.Text;using System.Collections.Generic; using UnityEngine;

public class GameTeam
{
    private readonly AccountId          m_accountId;
    public DeckInstance                 Deck;
    public List<GameObject>             Ships = new List<GameObject>();
    public int                          m_actionPoints;

    public GameTeam( AccountId accountId, DeckInstance deckInstance )
    {
        m_accountId = accountId;
        Deck        = deckInstance;

        // Writes through to the shared header's mutable values, so building a team zeroes that
        // account's stored score.
        VictoryPoints = 0;

        AvatarDefinition    avatarPrefab    = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindById( m_gamePlayer.AvatarId );

        if ( avatarPrefab == null )
        {
            Debug.LogError( "Could not find avatar: " + m_gamePlayer.AvatarId );

            // On a failed lookup, the error is logged and a second lookup that accepts a default
            // is tried.
            avatarPrefab = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault( m_gamePlayer.AvatarId );
        }

        GameObject avatarInstance   = (GameObject)Object.Instantiate( avatarPrefab.gameObject );
        Avatar                  = avatarInstance.GetComponent< AvatarDefinition >();
        // Avatar and Perk refer to the new instance, not the prefab. Perk is null when the avatar
        // has no AvatarPerk component, which is why turn setup checks it.
        Perk                    = avatarInstance.GetComponent< AvatarPerk >();
    }

    private BackendPlayer        m_gamePlayer { get { return Singleton<GameManager>.Instance.Mode.Header.Players[m_accountId]; } }
    private BackendPlayerMutableValue   m_mutableValue { get { return Singleton<GameManager>.Instance.Mode.Header.MutableValues[m_accountId]; } }


    public int Handicap { get { return m_gamePlayer.Handicap; } }
    public AvatarDefinition    Avatar { get; private set; }
    public AvatarPerk          Perk { get; private set; }
    public int                 PerkUses { get; set; }
    public AccountId           AccountId { get { return m_gamePlayer.AccountId; } }
    public Color               GetColor() { return m_gamePlayer.PlayerColor; }
    public Color               GetUIColor() { return m_gamePlayer.PlayerUIColor; }


    public int                      VictoryPoints
    {
        get { return m_mutableValue.Score; }
        set { m_mutableValue.Score = value; }
    }

    /// <summary>
    /// Kept separately from VictoryPoints, and it is the value shown on the player panel at turn
    /// start.
    /// </summary>
    public int                      VisualVictoryPoints { get; set; }
    /// <summary>
    /// Recomputed from the avatar level on each read.
    /// </summary>
    public int                      MaxActionPoints { get { return AvatarData.GetMaxActionPoints( m_gamePlayer.AvatarLevel ); } }
}
