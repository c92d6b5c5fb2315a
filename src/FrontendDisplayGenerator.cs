using UnityEngine;

/// <summary>
/// Attach to a game object to continuously create new FrontendDisplays as
/// defined by the FrontendDisplayDefinitionDB. When a prefab time expires, it
/// is destroyed and a new one is created.
/// </summary>
public class FrontendDisplayGenerator : Singleton<FrontendDisplayGenerator>
{
    /// <summary>
    /// Item that was previously created.
    /// </summary>
    private GameObject m_currentDisplay;

    /// <summary>
    /// Reference to the FrontendDisplayDefinitionDB.
    /// </summary>
    private FrontendDisplayDefinitionDB m_database;

    /// <summary>
    /// Timer private member variable used when deciding when to switch to a new
    /// prefab.
    /// </summary>
    private float m_timer;

    /// <summary>
    /// Does initialization for the Singleton.
    /// </summary>
    public void Awake()
    {
        InitializeSingletonInstance(this);
    }

    /// <summary>
    /// Does all the work, including checking the timer, destroying the currently
    /// displayed object, and creating a new one using the FrontendDisplayDefinitionDB.
    /// </summary>
    public void Update()
    {
        // The timer starts at zero, so the first Update tries to create a display immediately.
        m_timer -= Time.deltaTime;
        if ( m_timer <= 0.0f )
        {
            // Destroy old and null it
            if ( m_currentDisplay != null )
            {
                GameObject.Destroy( m_currentDisplay );
                m_currentDisplay = null;
            }

            // Get the database
            if ( m_database == null && GameSession.AssetBundles.AssetBundlesLoadedSuccessfully )
            {
                m_database = ResourceDefinitionDB<FrontendDisplay, FrontendDisplayDefinitionDB>.Instance();
            }

            // Next item
            if (m_database != null)
            {
                FrontendDisplay display = m_database.GetRandomDisplayPrefab();

                if (display != null)
                {
                    // Create the object, have it follow this script and have this script parent it
                    m_currentDisplay = GameObject.Instantiate(display.gameObject, transform.position, transform.rotation) as GameObject;
                    // Parented to this object so the display follows it and is destroyed with it.
                    m_currentDisplay.transform.parent = transform;

                    // Set new timers
                    m_timer = display.m_displayTime;
                }
            }
        }
    }

    /// <summary>
    /// Resets all the member variables, including destroying any objects that
    /// had been created and reloading the database. Should be used when bundles
    /// have been loaded.
    /// </summary>
    public void Reset()
    {
        GameObject.Destroy(m_currentDisplay);
        m_currentDisplay = null;
        m_timer = 0.0f;
        m_database = null;
    }
}
