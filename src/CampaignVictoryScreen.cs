/*
 * Holds the labels, stars, buttons, star effect and audio settings for the campaign victory and
 * defeat screen, with the effects grouped into the VFX and SFX containers.
 */
using System;
using UnityEngine;

// This widget contains the campaign victory / defeat screen widgets
public class CampaignVictoryScreen : Panel
{
    [Serializable]
    public class VisualEffects
    {
        public GameObject StarFillEffect;
    }
    [Serializable]
    public class SoundEffects
    {
        public AudioClip StarFillSound;
        public AudioClip Gong;

        public MusicManager.LoopingTrackInfo VictoryLoopingAudio = new MusicManager.LoopingTrackInfo();
        public MusicManager.LoopingTrackInfo DefeatLoopingAudio = new MusicManager.LoopingTrackInfo();
    }

    public UILabel Title_Label;
	public UILabel Victory_Label;
    public UILabel Turns_Label;
    public UILabel Hint_label;
    public CampaignStars Stars;
    public GameObject Buttons;
    public BootyButton ReturnToMapButton;
    public BootyButton RetryButton;
    public BootyButton NextPuzzleButton;

    public VisualEffects VFX = new VisualEffects();
    public SoundEffects SFX = new SoundEffects();
    
    public CampaignVictoryScreen()
    {

    }

    public override void OnBackPressed()
    {
        // A back press works as a click on the return-to-map button, reusing its OnClick handler.
        // It does this only while the button row is active; otherwise the press is ignored.
        if( Buttons.activeSelf ) {
            ReturnToMapButton.SendMessage("OnClick");
        }
    }
}
