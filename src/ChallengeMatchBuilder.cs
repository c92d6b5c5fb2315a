/*
 * Builds an asynchronous challenge match against a chosen opponent, given either as a player or as
 * a public profile that Initialize turns into a player with fixed defaults. Initialize continues
 * into the base only when an opponent exists, and StartGame sends the challenge and returns to the
 * games list on success.
 */
using UnityEngine;

public class ChallengeMatchBuilder : OnlineMatchBuilder
{
    readonly bool m_isFriendMatch;
    BackendPlayer m_opponent;
    readonly BackendPublicProfile m_opponentProfile;

    public ChallengeMatchBuilder( BackendPlayer opponent, bool isFriendMatch )
    {
        this.m_opponent = opponent;
        this.m_isFriendMatch = isFriendMatch;
    }
    
    public ChallengeMatchBuilder( BackendPublicProfile opponentProfile, bool isFriendMatch )
    {
        this.m_opponentProfile = opponentProfile;
        this.m_isFriendMatch = isFriendMatch;
    }

    public override void Initialize()
    {
        // Only profile-based builders get a player made here; a player passed to the constructor
        // is kept.
        if( m_opponent == null && m_opponentProfile != null )
            m_opponent = new BackendPlayer( m_opponentProfile.CertainAccountId, m_opponentProfile.DisplayName, null, m_opponentProfile.AvatarId, m_opponentProfile.AvatarLevel, 0, 0, BackendGameHeader.BALANCED_HAND_RANDOM_DECK_SHUFFLE_VERSION, BackendPlayer.AIType.Easy, 0, 0, 0, 0, 0 );

        if( m_opponent != null )
            base.Initialize();
        else if( m_isFriendMatch )
            UI.Alert( "Avast!", "Your friend may have an invalid profile." );
        else
            UI.Alert( "Avast!", "This player may have an invalid profile." );
    }

    protected override void StartGame()
    {
        base.StartGame();

        if( m_opponent.Valid() )
        {
            var loading = UI.Loading( "Sending...", "Please wait while we send your challenge." );
                
            GameSession.CreateChallenge( m_opponent, BackendGameType.DefaultAsync, m_isFriendMatch, gameError => {
                
                // The loading popup is closed before either outcome is handled.
                loading.Close();                    

                // RoomToChallenge is treated like success: both it and None return to the games
                // list, and every other reason goes to the error handler.
                if( gameError.Reason != BackendGameError.ErrorReason.None && gameError.Reason != BackendGameError.ErrorReason.RoomToChallenge )
                    HandleGameCreationError( gameError );
                else
                    ReturnToGamesList();

            });

        }
        else
        {
            UI.Alert( "Avast!", "Your friend appears not to have played Age of Booty online yet!" );
        }
    }
}
