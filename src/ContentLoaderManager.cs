using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ContentLoaderManager
{
    private ContentLoaderManager()
    {
        m_contentLoaderQueue = new List<ContentLoader>();
        m_activeDownload = null;
    }

    private static ContentLoaderManager g_instance = new ContentLoaderManager();
    public static ContentLoaderManager Instance { get { return g_instance; } }

    public ContentLoader GetLoader(string url)
    {
        var loader = new ContentLoader(url);
        m_contentLoaderQueue.Add(loader);
        return loader;
    }

    internal void ReleaseLoader(ContentLoader loader)
    {
        // The result is non-null only when this loader is the head of the queue, so only the
        // head's release disposes m_activeDownload.
        if(loader.TryAndGetWWW() != null)
        {
            m_activeDownload.Dispose();
            m_activeDownload = null;
            GarbageCollect();
        }

        var removed = m_contentLoaderQueue.Remove(loader);
    }

    internal WWW GetWWW(ContentLoader loader)
    {
        WWW content = null;
        // Any loader that is not first gets null and keeps polling.
        if(0 < m_contentLoaderQueue.Count && loader == m_contentLoaderQueue.First())
        {
            if(m_activeDownload == null)
            {
                GarbageCollect();
                // The WWW stays in m_activeDownload until the head loader is released.
                m_activeDownload = new WWW(loader.URL);
            }
            content = m_activeDownload;
        }

        return content;
    }

    private void GarbageCollect()
    {
        if(PlatformSettingsManager.GetCurrentPlatformSettings().bLowMemoryDevice)
        {
            System.GC.Collect();
        }
    }

    private List<ContentLoader> m_contentLoaderQueue;
    private WWW m_activeDownload;
}
