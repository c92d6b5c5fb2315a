/*
 * Represents one queued download. A loader obtained from ContentLoaderManager.GetLoader runs
 * Download as a coroutine, which polls the manager every frame until this loader reaches the head
 * of the queue and receives the shared WWW, then yields it until the download finishes. Dispose,
 * or the finalizer, removes the loader from the manager's queue.
 */
using UnityEngine;
using System;
using System.Collections;

public class ContentLoader : IDisposable
{
    public ContentLoader(string url)
    {
        m_url = url;
        m_disposed = false;
    }

    public string URL { get { return m_url; } }

#region Idisposable

    ~ContentLoader()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

#endregion

    public WWW TryAndGetWWW() 
    {
        return ContentLoaderManager.Instance.GetWWW(this);
    }

    public IEnumerator Download()
    {
        WWW downloader = null;
        while(downloader == null)
        {
            // This returns null while another loader is ahead in the queue.
            downloader = TryAndGetWWW();
            if(downloader == null)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        yield return downloader;
        yield break;
    }

    protected virtual void Dispose(bool disposing)
    {
        if(!m_disposed)
        {
            // Runs on both the explicit and the finalizer path, so the queue entry is dropped even
            // if Dispose is never called.
            ContentLoaderManager.Instance.ReleaseLoader(this);
            if (disposing)
            {
            }
            m_disposed = true;
        }
    }

    private bool m_disposed;

    private string m_url = string.Empty;
}
