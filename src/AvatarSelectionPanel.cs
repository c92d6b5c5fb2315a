/*
 * Shows a carousel of avatars, filled through a caller-supplied callback, and updates the next
 * button, description label and difficulty display whenever a different avatar becomes centered.
 * Initialize must run before the first Update, because Update invokes the stored highlight,
 * description and difficulty delegates without null checks. PopulateList runs from Start and again
 * from OnFlowPopped. The m_listPopulationActive flag makes a second run wait until the first
 * finishes, and OnDisable clears it. OnNextClicked hands the centered avatar to the next-step
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarSelectionPanel : Panel {

    public GameObject CampaignStarsGroup;
    public UILabel CampaignStarsLabel;
    public UILabel CampaignLongNameLabel;
    [SerializeField] AvatarListVisual m_avatarVisualPrefab;
    [SerializeField] BootyButton m_nextButton;
    [SerializeField] Carousel m_carousel;


    Action<AvatarDefinition> m_onNextStep;
    Action<Carousel, AvatarListVisual> m_initializeCarousel;
    Func<AvatarDefinition, bool> m_highlightCenteredAvatar;
	Func<AvatarDefinition, string> m_getAvatarSelectionDescription = null;
    Func<AvatarDefinition, int> m_getAvatarDifficutly;
    /// <summary>
    /// True while PopulateList is between disposing and rebuilding the carousel; other runs poll it
    /// and wait.
    /// </summary>
    bool m_listPopulationActive = false;




	public void Initialize(Action<AvatarDefinition> onNextStep, Action<Carousel, AvatarListVisual> initializeCarousel, Func<AvatarDefinition, bool> highlightCenteredAvatar, Func<AvatarDefinition, string> getAvatarSelectionDescription, Func<AvatarDefinition, int>  getAvatarSelectionDifficulty)
	{
		m_onNextStep = onNextStep;
		m_initializeCarousel = initializeCarousel;
		m_highlightCenteredAvatar = highlightCenteredAvatar;
		m_getAvatarSelectionDescription = getAvatarSelectionDescription;
		m_getAvatarDifficutly = getAvatarSelectionDifficulty;
        
        // The difficulty visual starts hidden; Update shows it only once a centered avatar reports
        // a difficulty above zero.
        CampaignStarsGroup.SetActive(false);
        m_avatarDifficultyVisual.gameObject.SetActive(false);
	}

    // Use this for initialization
    void Start () 
	{
        StartCoroutine(PopulateList());
	}

    void OnFlowPopped()
    {
        StartCoroutine(PopulateList());
    }

	IEnumerator PopulateList()
	{
		// Polling once per frame keeps two populations from disposing and filling the carousel at
		// the same time.
		while (m_listPopulationActive)
		{
			yield return new WaitForEndOfFrame();
		}

		m_listPopulationActive = true;

		// Old children are fully disposed before the callback adds new ones.
		yield return StartCoroutine(m_carousel.DisposeAsync());

        if (m_initializeCarousel != null)
        {
            m_initializeCarousel(m_carousel, m_avatarVisualPrefab);
        }
		
		m_carousel.Reposition();
		m_carousel.AddHorizontalBuffers(1.5f);


		m_listPopulationActive = false;
		
	}

    /// <summary>
    /// Last centered visual handled by Update; comparing against it limits the callbacks and label
    /// updates to frames where the centre changes.
    /// </summary>
    AvatarListVisual m_listVisualBefore;
    // Update is called once per frame
    void Update () 
	{
		var listVisual = m_carousel.GetCenterChild<AvatarListVisual>();
		
		if (listVisual != null && m_listVisualBefore != listVisual)
		{
			m_nextButton.Highlighted = m_highlightCenteredAvatar(listVisual.AvatarDefinition);
            // The next button is clickable only when the callback highlights the centered avatar.
            m_nextButton.Activated = m_nextButton.Highlighted;
            
			var descriptionText = m_getAvatarSelectionDescription(listVisual.AvatarDefinition);

            // The description callback supplies a localization key, which is resolved to display
            // text here.
            CampaignLongNameLabel.text = LocalizationManager.Instance.GetString(descriptionText);

            int difficulty = m_getAvatarDifficutly(listVisual.AvatarDefinition);
            m_avatarDifficultyVisual.SetDifficulty(difficulty);

            m_avatarDifficultyVisual.gameObject.SetActive(difficulty > 0);

            m_listVisualBefore = listVisual;
		}
	}

    void OnNextClicked()
    {
        var listVisual = m_carousel.GetCenterChild<AvatarListVisual>();
        // With an empty carousel nothing is centered and the click is ignored.
        if (listVisual != null)
        {
            m_onNextStep(listVisual.AvatarDefinition);
        }
    }


    [SerializeField]
    private AvatarDifficultyVisual m_avatarDifficultyVisual = null;

    void OnDisable()
	{
		// Deactivating the object stops the running coroutine, so the flag is reset here to keep
		// the next PopulateList from waiting forever.
		m_listPopulationActive = false;
	}
}
