/*
 * Runs an automated series of AI-versus-AI matches and writes per-turn timing statistics to a
 * shared text log. DoNextMatch takes the next entry from the static Scenarios table, builds an
 * offline header and launches the game. The constructor then logs that scenario, and StartNextTurn
 * times each turn with a Stopwatch. RecordStats files the seconds under the active player's AI
 * difficulty, and CreateEndOfGameState reports the match and calls DoNextMatch again. Update skips
 * action playback so turns move on quickly, and once Scenarios runs out UploadReport is called.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;


/// <summary>
/// Subclass of AIMatch that runs each AI turn as it comes in to get some performance metrics
/// Should only be used in special development levels, never in production
/// </summary>

public partial class AITestMode : AIMatch
{
    /// <summary>
    /// Count of matches launched so far. DoNextMatch increments it before the match's constructor
    /// runs, so the current scenario is Scenarios[TestIndex - 1].
    /// </summary>
    private static int TestIndex = 0;

    /// <summary>
    /// Match table walked in order by DoNextMatch. The static constructor fills it, and
    /// InitializeShortAITest may cut it to one entry.
    /// </summary>
    private static Scenario[] Scenarios = null;

    /// <summary>
    /// Shared across all matches: it gets the header from the static constructor, one line per
    /// match and every Report block.
    /// </summary>
    private static StringBuilder Log = new StringBuilder();
    /// <summary>
    /// Turn durations per difficulty gathered over every match in the run, while m_turnTimes holds
    /// only the current match.
    /// </summary>
    private static Dictionary<BackendPlayer.AIType, List<double>> TurnTimes = new Dictionary<BackendPlayer.AIType, List<double>>();
    private Dictionary<BackendPlayer.AIType, List<double>> m_turnTimes = new Dictionary<BackendPlayer.AIType, List<double>>();

    /// <summary>
    /// Null until the first StartNextTurn; from then on it measures the turn in progress.
    /// </summary>
    private Stopwatch m_stopwatch;

    /// <summary>
    /// Logs a line such as "1: level, Easy (avatar) vs Easy (avatar)" for the scenario DoNextMatch
    /// just picked; entries 0 and 1 are the seats in header.PlayerOrder.
    /// </summary>
    public AITestMode(BackendGameHeader header, GameDefinition game) : base(header, game)
    {
        var scenario = Scenarios[TestIndex - 1];
        Log.AppendLine(string.Format("{0}: {1}, {2} ({3}) vs {4} ({5})",
            TestIndex, Application.loadedLevelName, scenario.Difficulties[0].ToString(), scenario.Avatars[0], scenario.Difficulties[1].ToString(), scenario.Avatars[1]));
    }


    /// <summary>
    /// Runs once per process, so the scenario table and the log header are written only once for
    /// the whole run. The header holds platform, build tag and time, plus server and bundle
    /// locations when online settings are initialized.
    /// </summary>
    static AITestMode()
    {
        Scenarios = new Scenario[]
        {
            // Map 30
            new Scenario { Map = 30, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Easy, BackendPlayer.AIType.Easy },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 30, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Normal, BackendPlayer.AIType.Normal },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 30, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Hard, BackendPlayer.AIType.Hard },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},

            // Map 60
            new Scenario { Map = 60, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Easy, BackendPlayer.AIType.Easy },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 60, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Hard, BackendPlayer.AIType.Hard },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 60, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Normal, BackendPlayer.AIType.Normal },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},

            // Map 70
            new Scenario { Map = 70, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Easy, BackendPlayer.AIType.Easy },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 70, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Normal, BackendPlayer.AIType.Normal },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 70, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Hard, BackendPlayer.AIType.Hard },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},

            // Map 150
            new Scenario { Map = 150, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Easy, BackendPlayer.AIType.Easy },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 150, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Normal, BackendPlayer.AIType.Normal },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 150, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Hard, BackendPlayer.AIType.Hard },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},

            // Map 160
            new Scenario { Map = 160, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Easy, BackendPlayer.AIType.Easy },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 160, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Normal, BackendPlayer.AIType.Normal },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 160, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Hard, BackendPlayer.AIType.Hard },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},

            // Map 80
            new Scenario { Map = 80, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Easy, BackendPlayer.AIType.Easy },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 80, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Normal, BackendPlayer.AIType.Normal },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
            new Scenario { Map = 80, Difficulties = new BackendPlayer.AIType[]{ BackendPlayer.AIType.Hard, BackendPlayer.AIType.Hard },  Avatars = new string[]{ "avatar.captain_biggs", "avatar.captain_biggs" }},
        };

        Log.AppendLine("Platform: " + PlatformSettingsManager.GetActualRuntimePlatformBasedOnHardware());
        Log.AppendLine("Build: and.live:65466");
        Log.AppendLine("Time: " + DateTimeOffset.UtcNow);
        if (OnlineDefines.Initialized)
        {
            Log.AppendLine("Server address: " + OnlineDefines.LiveServerAddress);
            Log.AppendLine("Asset bundle location: " + OnlineDefines.AssetBundleUriRoot);
        }
        Log.AppendLine();
    }

    /// <summary>
    /// The first call only creates the stopwatch. Later calls stop it, record the turn that just
    /// ended and reset it, all before base.StartNextTurn advances the turn. The stopwatch restarts
    /// only after base.StartNextTurn returns.
    /// </summary>
    protected override void StartNextTurn()
    {
        if (m_stopwatch != null)
        {
            m_stopwatch.Stop();
            RecordStats();
            m_stopwatch.Reset();
        }
        else
        {
            m_stopwatch = new Stopwatch();
        }
        base.StartNextTurn();
        m_stopwatch.Start();
    }

    protected override void CreateEndOfGameState()
    {
        // Needs StartNextTurn to have run at least once this match, since m_stopwatch is created
        // there. This records the last turn, which has no following StartNextTurn.
        m_stopwatch.Stop();
        RecordStats();

        // Winner is printed as a 1-based account index, so account index 0 prints P1.
        Log.AppendLine(string.Format("Winner: P{0}. Score: {1} - {2}", Header.GetAccountIndex(Header.WinnerId) + 1,
            GameManager.Instance.Teams[0].VictoryPoints, GameManager.Instance.Teams[1].VictoryPoints));
        Log.AppendLine(string.Format("Total Turns: {0}", Game.Turns.Count));
        // Each list here has at least one entry, which Report needs, because RecordStats creates a
        // list only when adding to it.
        foreach (var kvp in m_turnTimes)
        {
            Report(kvp.Value, string.Format("Difficulty: {0}", kvp.Key.ToString()));
        }
        base.CreateEndOfGameState();

        // Chains the run: after the base end-of-game state is built, the next scenario is
        // launched, or the report is uploaded if none remain.
        DoNextMatch();
    }

    public override void Update()
    {
        base.Update();

        // Speeds the test by jumping to the end of action playback. An AI turn is skipped only
        // once it has stopped thinking and is performing actions, so its decision time still
        // counts. Any other GameTurn is skipped outright.
        var state = CurrentGameState as AITurnState;
        var turn = CurrentGameState as GameTurn;

        if (state != null && !state.Thinking && state.PerformingActions())
        {
            state.SkipToEnd();
        }

        if (state == null && turn != null)
        {
            turn.SkipToEnd();
        }
    }

    private void RecordStats()
    {
        // Difficulty is read for GameManager.Instance.PlayerTeam at call time, so the time is
        // filed under whichever player that team is when StartNextTurn or CreateEndOfGameState
        // calls this.
        var difficulty = Header.Players[GameManager.Instance.PlayerTeam.AccountId].AI;
        Action<Dictionary<BackendPlayer.AIType, List<double>>> recordTime = delegate (Dictionary<BackendPlayer.AIType, List<double>> times) 
        {
            if (!times.ContainsKey(difficulty))
            {
                times[difficulty] = new List<double>();
            }
            times[difficulty].Add(m_stopwatch.Elapsed.TotalSeconds);
        };
        // The same elapsed value goes into both this match's table and the run-wide static one.
        recordTime(m_turnTimes);
        recordTime(TurnTimes);
    }

    public static void InitializeAITest()
    {
        // Each call subscribes UploadReport to DebugEx.OnError, so an error raised there triggers
        // the upload before the run finishes.
        DebugEx.OnError += UploadReport;
        DoNextMatch();
    }

    public static void InitializeShortAITest()
    {
        // Keeps only the first scenario, so it must run before DoNextMatch has moved TestIndex
        // past it.
        Scenarios = new Scenario[] { Scenarios[0] };
        InitializeAITest();
    }

    public static void DoNextMatch()
    {
        // TestIndex at or past the end means every scenario has run, so no further match is
        // started.
        if (TestIndex >= Scenarios.Length)
        {
            UploadReport();
            return;
        }

        var scenario = Scenarios[TestIndex];
        ++TestIndex;
        BackendGameHeader header = null;
        header = BackendGameHeader.CreateOfflineHeader(new MapId(scenario.Map));
        // Difficulties and Avatars are indexed by seat order, so each needs at least
        // header.PlayerOrder.Length entries.
        for (int i = 0; i < header.PlayerOrder.Length; ++i)
        {
            header.Players[header.PlayerOrder[i]].AI = scenario.Difficulties[i];
            header.Players[header.PlayerOrder[i]].AvatarId = new ItemId(scenario.Avatars[i]);
        }
        GameDefinition definition = GameDefinition.Create(header);
        // LaunchMatch is a static coroutine, so it is hosted on the CoroutineKeeper instance.
        CoroutineKeeper.Instance().StartCoroutine(LaunchMatch(new GameDataBundle(definition, header, GameModeEnum.AITest)));
    }

    private static IEnumerator LaunchMatch(GameDataBundle bundle)
    {
        // Waits for the end of the current frame before loading, then turns interstitials off so
        // nothing interrupts the automated match.
        yield return new WaitForEndOfFrame();

        PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.ShowInterstitials, false);

        SceneLoader.LaunchGame(bundle);
    }

    /// <summary>
    /// Computes min, max, total, mean and median of the timings in seconds. numbers must be
    /// non-empty: an empty list makes the mean 0/0 and the median lookup fail.
    /// </summary>
    static private void Report(List<double> numbers, string category)
    {
        double min = double.MaxValue;
        double max = double.MinValue;
        double total = 0;
        for (int i = 0; i < numbers.Count; ++i)
        {
            if (numbers[i] < min)
            {
                min = numbers[i];
            }
            if (numbers[i] > max)
            {
                max = numbers[i];
            }
            total += numbers[i];
        }
        double average = total / numbers.Count;

        var sorted = from n in numbers orderby n ascending select n;
        int mid_index = sorted.Count() / 2;
        // An even count averages the two middle values: 4, 1, 3, 2 sorts to 1, 2, 3, 4, mid_index
        // is 2, and the median is (3 + 2) / 2 = 2.5. An odd count takes the middle value, so 5, 1,
        // 3 gives 3.
        double median = sorted.Count() % 2 == 0 ? (sorted.ElementAt(mid_index) + sorted.ElementAt(mid_index - 1)) / 2 : sorted.ElementAt(mid_index);

        Log.AppendLine(category);
        Log.AppendLine(string.Format("Minimum time: {0:0.00}", min));
        Log.AppendLine(string.Format("Maximum time: {0:0.00}", max));
        Log.AppendLine(string.Format("Total time: {0:0.00}", total));
        Log.AppendLine(string.Format("Average time: {0:0.00}", average));
        Log.AppendLine(string.Format("Median time: {0:0.00}", median));
        Log.AppendLine(string.Format("Entries: {0}", numbers.Count));
        Log.AppendLine();
    }

    /// <summary>
    /// One match setup: a map number and, for each seat in PlayerOrder, an AI difficulty and an
    /// avatar item id.
    /// </summary>
    private class Scenario
    {
        public int Map;
        public BackendPlayer.AIType[] Difficulties;
        public string[] Avatars;
    }
}
