/*
 * Presentation settings for one panel, wrapped in a MonoBehaviour so a GameObject can carry them.
 * The top header is shown by default and its title starts empty.
 */
using System;
using UnityEngine;

[Serializable]
public class PanelConfigOptions
{
    public bool ShowTopHeader = true;
    public string TopHeaderTitle = string.Empty;

    public bool ShowBottomStoreBar;
    public bool HideBackButton;
    public bool RequireOnline;
    public bool ShowBackgroundPoster;

    public MusicManager.LoopingTrackInfo LoopingTrack = new MusicManager.LoopingTrackInfo();
}

public class PanelConfigOptionsContainer: MonoBehaviour
{
    public PanelConfigOptions Options = new PanelConfigOptions();
}
