using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AvatarDefinition is a super class of parameters that define how the avatar appears and behaves in the single player.  
/// </summary>
public class AvatarDefinition : InventoryItemDefinition {
    /// <summary>
    /// The row in the CampaignMap.xls spreadsheet where this avatar determines which row they enter basic engagements.
    /// </summary>
    public int AvatarIndex;

    /// <summary>
    /// The deck this avatar uses to battle the player.
    /// </summary>
    public FactionDefinition Deck;
    
    /// <summary>
    /// A list of DeckConfigs defining the cards, along with their slot costs, levels and gear that this avatar will use across all difficulty levels.
    /// </summary>
    [HideInInspector]
    public List<DeckConfig.CardConfig> CursePreferences = new List<DeckConfig.CardConfig>();
    
    /// <summary>
    /// A list of decks of cards, along with their slot costs, levels and gear this avatar will use for a particular difficulty level.
    /// </summary>
    [HideInInspector]
    public List<AvatarDefinition.AIDeck> AIDecks = new List<AvatarDefinition.AIDeck>();
    
    /// <summary>
    /// The attribute applies to the AIDeck class below, despite the comment placed between them.
    /// </summary>
    [Serializable]

    /// <summary>
    /// Pairs difficultly level (captain and above), with a list of cards.
    /// </summary>
    public class AIDeck {
        /// <summary>
        /// The AI_Type tells the backend the deck difficulty. This is what the avatar will use against the player. Difficulty must match the AI Type or the backend will spit out an error.
        /// </summary>
        public BackendPlayer.AIType Difficulty;
        /// <summary>
        /// A list of DeckConfigs defining the cards, along with their slot costs, levels and gear this avatar will use in a particular encounter.
        /// </summary>
        public DeckConfig Deck = DeckConfig.CreateAIDeckConfig();
    }
    
    /// <summary>
    /// A list DeckConfigs that the avatar will use against the player
    /// </summary>
    [HideInInspector]
    public List<DeckConfig.CardConfig> ShipPreferences = new List<DeckConfig.CardConfig>();

    /// <summary>
    /// A list of QuipPools. 
    /// </summary>
    public QuipPool[] QuipPools = new QuipPool[0];

    /// <summary>
    /// The attribute applies to QuipPool; the default format yields names like ai_quip_007 for
    /// index 7.
    /// </summary>
    [Serializable]
    /// <summary>
    /// Sets how many possible exact quips for each quip grouping. 
    /// </summary>
    public class QuipPool
    {
        /// <summary>
        /// How many possible quips there are in this group.
        /// </summary>
        public int QuipCount;
        /// <summary>
        /// Format string used to look up a particular quip within this group.
        /// </summary>
        public string QuipFormatString = "ai_quip_{0:000}";
    }
    /// <summary>
    /// The name of the avatar's sprite. 
    /// </summary>
    public string SpriteName;
    public string FullBodySpriteName;
    public string SelectionOverlaySpriteName;
    public string SelectionNameplateSpriteName;
    public UIAtlas Atlas;
    public string SpecialAbilityDesc;
    public string SpecialAbilityName;
    public string UnlockCaptainDescription;
    public AudioClip[] SpeechBubbleSFX;
    public CampaignMap SinglePlayerCampaignMap;
    public List<CampaignScenario> SinglePlayerScenarioFiles = new List<CampaignScenario>();

    /// <summary>
    /// Defaults to three empty slots.
    /// </summary>
    public Unit[] StartingFleet = new Unit[3];
}
