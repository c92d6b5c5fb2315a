/*
 * Pages through tutorial images as a modal prompt. Each page is a texture loaded from Resources
 * under Tutorial/ by name. Previous and next step the page index and reload it, and close hides
 * the prompt and runs the optional dismiss callback.
 */
using UnityEngine;

public class TutorialOverlays : ModalPrompt {

    [SerializeField]
    private string[] m_pageNames = new string[] {};
    
    [SerializeField]
    private GameObject m_nextButton;
    [SerializeField]
    private GameObject m_previousButton;
    [SerializeField]
    private GameObject m_closeButton;
	
	[SerializeField]
	private GameObject m_displayPage;
	
	[SerializeField]
	private UITexture m_displayTexture;
	
	Texture2D m_lastLoadedTexture;
    
    int m_pageIndex = 0;

    System.Action m_onDismissed;

    /// <summary>
    /// m_pageNames needs at least one entry, since index 0 is loaded at once.
    /// </summary>
    public void Initialize(System.Action onDismissed = null)
    {
        m_onDismissed = onDismissed;
        SetupPage();
    }

    void SetupPage()
    {
        m_displayPage.SetActive(true);
        string name = "Tutorial/" + m_pageNames[m_pageIndex];
        Texture2D page = Resources.Load(name) as Texture2D;
        m_displayTexture.mainTexture = page;
		
		if (m_lastLoadedTexture)
		{
			Destroy(m_lastLoadedTexture);
			m_lastLoadedTexture = page;
		}
		
		
        // Show/hide buttons
        m_previousButton.SetActive(m_pageIndex > 0);
        m_nextButton.SetActive(m_pageIndex+1 < m_pageNames.Length);
        m_closeButton.SetActive(m_pageIndex+1 == m_pageNames.Length);
    }

    void OnPreviousPressed()
    {
        m_pageIndex--;
        SetupPage();
    }

    void OnNextPressed()
    {
        m_pageIndex++;
        SetupPage();
    }
    void OnClosePressed()
    {
		Close();
		
		if (m_lastLoadedTexture)
		{
			Destroy(m_lastLoadedTexture);
			m_lastLoadedTexture = null;
		}
		
        if (m_onDismissed != null)
        {
            m_onDismissed();
        }
    }
}
