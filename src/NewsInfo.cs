using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Saved through ISerializable, so the key names written in GetObjectData are the file format;
/// renaming a key breaks reading data that is already stored.
/// </summary>
[Serializable]
public class NewsInfo : ISerializable
{  
    // ISerializable workarounds    
    public NewsInfo(SerializationInfo info, StreamingContext context)
    {        
        m_lastViewedNewsETag = (string)info.GetValue("NewsVersion", typeof(string));

        // The count is written before the entries, so the keys Badges_00000000 up to
        // Badges_{count-1} are expected to exist.
        int count = (int)info.GetValue("NumEntries", typeof(int));
        this.m_alreadyViewedBadges = new List<string>();
        
        for (int i = 0; i < count; i++)
        {
            // The index is zero-padded to eight digits, so entry 5 becomes "Badges_00000005"; it
            // must match GetObjectData exactly.
            string key = string.Format("Badges_{0}", i.ToString("D8"));
            this.m_alreadyViewedBadges.Add((string)info.GetValue(key, typeof(string))); 
        }

        // Only the viewed badges and the news ETag persist; alert state is rebuilt from backend
        // data, so validity starts false until CreateBadgeAlertDict runs.
        m_badgeAlertPathList = new List<string>();
        m_storePageBadgeAlerts = new Dictionary<string, int>();
        m_receivedBackendInfo = false;
    }

    // ISerializable workarounds
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {      
        info.AddValue("NewsVersion", this.m_lastViewedNewsETag);

        info.AddValue("NumEntries", this.m_alreadyViewedBadges.Count);
        for (int i = 0; i < this.m_alreadyViewedBadges.Count; i++)
        {
            string key = string.Format("Badges_{0}", i.ToString("D8"));
            info.AddValue(key, this.m_alreadyViewedBadges[i]);
        }
    }

    public NewsInfo()
    {
        m_lastViewedNewsETag = string.Empty;
        m_alreadyViewedBadges = new List<string>();
        m_badgeAlertPathList = new List<string>();
        m_storePageBadgeAlerts = new Dictionary<string, int>();
        m_receivedBackendInfo = false;
    }

    public string LastViewedNewsETag { get { return m_lastViewedNewsETag; } }

    private string m_lastViewedNewsETag;

    public Dictionary<string, int> StorePageBadgeAlerts { get { return m_storePageBadgeAlerts; } }

    // Badge alert info built from the backend badge paths.
    private Dictionary<string, int> m_storePageBadgeAlerts;

    // got the backend store badge alert json
    private bool m_receivedBackendInfo;
    public bool BadgeAlertInfoIsValid { get { return m_receivedBackendInfo; } }

    // List of already seen badges that we've previously received through our backend.
    private List<string> m_alreadyViewedBadges;


    private List<string> m_badgeAlertPathList;

    /// <summary>
    /// Stores whatever tag is passed, including null, which GetObjectData would then write as is.
    /// </summary>
    public void SetLastestNewsVersion(string eTag)
    {
        m_lastViewedNewsETag = eTag;
    }

    /// <summary>
    /// Every pending alert counts as seen, so a later CreateBadgeAlertDict with the same paths
    /// yields no alerts for these badges.
    /// </summary>
    public void ClearBadgeAlerts()
    {
        // move badge alert path list to seen badges before clearing
        foreach (string path in m_badgeAlertPathList)
        {
            // A path is split on '/', and its last segment is the badge name; the segments before
            // it are the pages that show the badge.
            string[] pathLocations = path.Split('/');
            if (!m_alreadyViewedBadges.Contains(pathLocations[pathLocations.Length - 1]))
            {
                m_alreadyViewedBadges.Add(pathLocations[pathLocations.Length - 1]);
            }
        }

        m_badgeAlertPathList.Clear();
        m_storePageBadgeAlerts.Clear();
    }

    // Any time we show a badge page, we need to mark the contents of that page as seen
    public void AddViewedBadgePage(string badgePageName)
    {
        // list of badges we've seen
        List<string> viewedBadges = new List<string>();

        // list of pages that each badge is on that we've seen
        Dictionary<string, List<string>> viewedBadgesIndividualPages = new Dictionary<string, List<string>>();

        // list of entries we need to remove from the badge alert path tracker
        List<string> badgesToRemove = new List<string>();

        foreach (string badgePath in m_badgeAlertPathList)
        {
            string[] pathLocations = badgePath.Split('/');
            // Matches only the page directly holding the badge, e.g. "store/chests/gold" matches
            // page "chests"; a path with no '/' throws here.
            if (pathLocations[pathLocations.Length - 2] == badgePageName)
            {
                // save this badge to metrics list
                if (!viewedBadges.Contains(pathLocations[pathLocations.Length - 1]))
                {
                    viewedBadges.Add(pathLocations[pathLocations.Length - 1]);

                    if (!viewedBadgesIndividualPages.ContainsKey(pathLocations[pathLocations.Length - 1]))
                    {
                        viewedBadgesIndividualPages.Add(pathLocations[pathLocations.Length - 1], new List<string>());
                    }
                }

                badgesToRemove.Add(badgePath);

                foreach (string pathName in pathLocations)
                {
                    // The per-badge list makes sure each page count drops once per badge, even if
                    // several paths for one badge share a page.
                    if (!viewedBadgesIndividualPages[pathLocations[pathLocations.Length - 1]].Contains(pathName))
                    {
                        viewedBadgesIndividualPages[pathLocations[pathLocations.Length - 1]].Add(pathName);

                        if (m_storePageBadgeAlerts.ContainsKey(pathName))
                        {                        
                            // A count of 1 is removed rather than set to zero, so any key left in
                            // StorePageBadgeAlerts means an alert is still showing.
                            if (m_storePageBadgeAlerts[pathName] == 1)
                            {
                                m_storePageBadgeAlerts.Remove(pathName);
                            }
                            else
                            {
                                m_storePageBadgeAlerts[pathName]--;
                            }
                        }
                    }
                }
            }
        }

        // remove all badges we've seen
        foreach (string badgePath in badgesToRemove)
        {
            // Removal waits until after the loop because changing m_badgeAlertPathList while
            // enumerating it throws.
            m_badgeAlertPathList.Remove(badgePath);
        }

        // viewedBadges is already free of duplicates, but a name already in m_alreadyViewedBadges
        // can be added again here.
        m_alreadyViewedBadges.AddRange(viewedBadges);
    }

    /// <summary>
    /// Rebuilds the alert counts from scratch. Each page's count is the number of distinct unseen
    /// badges under it; a badge listed twice under a page still counts once.
    /// </summary>
    public void CreateBadgeAlertDict(List<string> backendBadgePaths)
    {
        m_storePageBadgeAlerts.Clear();

        // need to make a copy of the backend paths before we remove seen badges
        m_badgeAlertPathList = new List<string>(backendBadgePaths);

        Dictionary<string, List<string>> newPathChain = new Dictionary<string, List<string>>();
        
        // remove already viewed badges from the path list and ensure each badge has an entry in our processing dictionary
        foreach (string path in backendBadgePaths)
        {
            // The method iterates the original list and removes from the copy, which is why the
            // copy is needed.
            string[] pathList = path.Split('/');
            if (m_alreadyViewedBadges.Contains(pathList[pathList.Length - 1]))
            {
                m_badgeAlertPathList.Remove(path);
            }

            // Seen badges also get an entry, so the lookups in the second loop never throw for any
            // badge left in the list.
            if (!newPathChain.ContainsKey(pathList[pathList.Length - 1]))
            {
                newPathChain.Add(pathList[pathList.Length - 1], new List<string>());
            }
        }

        foreach (string badgePath in m_badgeAlertPathList)
        {
            string[] pathLocations = badgePath.Split('/');
            List<string> backendPathList = new List<string>();
            // The last segment is the badge itself and is left out, so "store/chests/gold" adds 1
            // to both "store" and "chests".
            for (int i = 0; i < (pathLocations.Length - 1); i++)
            {
                backendPathList.Add(pathLocations[i]);
            }

            // filter paths if we've already seen them
            foreach (string path in backendPathList)
            {
                if (!newPathChain[pathLocations[pathLocations.Length-1]].Contains(path))
                {
                    newPathChain[pathLocations[pathLocations.Length - 1]].Add(path);

                    if (m_storePageBadgeAlerts.ContainsKey(path))
                    {
                        m_storePageBadgeAlerts[path]++;
                    }
                    else
                    {
                        m_storePageBadgeAlerts.Add(path, 1);
                    }
                }
            }
        }

        // Set only after the dictionary is complete, so BadgeAlertInfoIsValid never reports a
        // half-built state.
        m_receivedBackendInfo = true;
    }
}
