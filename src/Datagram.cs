/// <summary>
/// What the frontend hands to the next game scene: a saved or new game, or a campaign scenario.
/// The game scene takes it once when it starts.
/// </summary>
public class Datagram
{
    private static Datagram s_pending;

    public readonly GameDataBundle GameData;
    public readonly CampaignScenario Scenario;

    private Datagram(GameDataBundle gameData, CampaignScenario scenario)
    {
        GameData = gameData;
        Scenario = scenario;
    }

    public static void Create(GameDataBundle gameData)
    {
        s_pending = new Datagram(gameData, null);
    }

    public static void Create(CampaignScenario scenario)
    {
        s_pending = new Datagram(null, scenario);
    }

    /// <summary>
    /// Returns the pending datagram, or null if none was sent, and clears it.
    /// </summary>
    public static Datagram Take()
    {
        Datagram datagram = s_pending;
        s_pending = null;
        return datagram;
    }
}
