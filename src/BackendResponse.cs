/*
 * Unwraps a successful JSON reply before subclasses decode it. An optional "v" entry is compared
 * with the protocol version the subclass expects. If compatible, Payload is replaced by the inner
 * "p" dictionary; otherwise a WrongVersion error is set. Subclass constructors run after this, so
 * they see either the inner payload or an error.
 */
using System;
using System.Collections.Generic;


public class BackendResponse : JsonResponse
{
    // Constructors
    protected BackendResponse(string content, BackendError error, int protocolVersion)
        : base(content, error)
    {
        m_protocolVersion = protocolVersion;

        if (base.Success && null != Payload)
        {
            bool compatibleVersion = true;
            if (Payload.ContainsKey("v"))
            {
                // For example, with an expected protocol version of 1, a reply with v = 2 fails 2
                // <= 1 and gets WrongVersion.
                m_version = int.Parse(Payload["v"].ToString());
                compatibleVersion = Version <= m_protocolVersion;
            }
            
            if (compatibleVersion)
            {
                try
                {
                    SetError(BackendError.None);
                    // The error is cleared before the lookup. A missing "p" throws
                    // KeyNotFoundException and becomes ParsingFailed, while a "p" that is not a
                    // dictionary leaves Payload null, so subclasses skip decoding.
                    Payload = Payload["p"] as Dictionary<string, object>;
                } catch (KeyNotFoundException k)
                {
                    string message = string.Format("Could not interpret server response. Exception: {0}", k.Message);
                    SetError(BackendError.ParsingFailed, message);
                }
                catch (Exception e)
                {
                    string message = string.Format("Catastrophic TeldeTor parsing failure. Exception: {0}", e.Message);
                    SetError(BackendError.ParsingFailed, message);
                }
            }
            else
            {
                string message = string.Format("ERROR Wrong Version: expected {0} but received {1}", m_protocolVersion, m_version);
                SetError(BackendError.WrongVersion, message);
            }
        }
    }

    protected BackendResponse()
        : this(string.Empty, BackendError.None, 1)
    {
    }

    // Properties
    public int Version
    {
        get { return m_version; }
    }

    public virtual bool IsVersioned(out int version)
    {
        version = Version;
        return true;
    }

    // Data member
    private readonly int m_protocolVersion;
    /// <summary>
    /// Stays 1 when the reply has no "v" entry, because the initializer runs before the constructor
    /// body.
    /// </summary>
    private readonly int m_version = 1;

    // Faked response used as a stub so no injector is needed during testing
    internal static BackendResponse CreateDummyResponse()
    {
        return new BackendResponse(null, BackendError.None, 1);
    }
}
