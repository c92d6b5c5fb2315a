/*
 * Turns verb-specific calls into URL strings and body bytes and hands them all to one
 * CoroutineWebRequest. That object runs the request on a coroutine and later invokes the caller's
 * callback with the response text and a BackendError. Get, Post, Put and PostMultipart each build
 * the URL with PrepQuery (host, slash, method, then any query string) and then call Request. Param
 * renders one query pair and Multipart renders one form part.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class HttpRequest
{
    public class Param
    {
        public readonly string Name;
        public readonly object Value;

        public Param(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string FormatForURL()
        {
            // Value goes through string.Format first, so a null value becomes an empty string
            // before encoding; the name is inserted without encoding.
            string encodedValue = HTTP.URL.Encode(string.Format("{0}", Value));
            return string.Format("{0}={1}", Name, encodedValue);
        }
    }

    public class Multipart
    {
        public string Name;
        public object Value;
        public string ContentType;
        public string ContentTransferEncoding;

        public Multipart(string name, object val, string contentType, string contentXferEncoding = null)
        {
            Name = name;
            ContentType = contentType;
            Value = val;
            if (contentXferEncoding != null)
            {
                ContentTransferEncoding = contentXferEncoding;
            }
        }

        /// <summary>
        /// Value.ToString() is called on the stored object, so a part needs a non-null value; the
        /// transfer-encoding line appears only when one was given to the constructor.
        /// </summary>
        public override string ToString()
        {
            string s;
            if (ContentTransferEncoding != null)
            {
                s = string.Format("name=\"{0}\"\r\n{1} : {2}\r\n{3} : {4}\r\n\r\n{5}\r\n",
                Name, HTTP_HEADER_CONTENT_TYPE, ContentType, HTTP_HEADER_CONTENT_TRANSFER_ENCODING,
                ContentTransferEncoding, Value.ToString());
            }
            else
            {
                s = string.Format("name=\"{0}\"\r\n{1} : {2}\r\n\r\n{3}\r\n", Name,
                HTTP_HEADER_CONTENT_TYPE, ContentType, Value.ToString());
            }
            return s;
        }
    }

    public const string HTTP_GET = "GET";
    public const string HTTP_PUT = "PUT";
    public const string HTTP_POST = "POST";
    public const string HTTP_HEAD = "HEAD";
    public const string HTTP_DELETE = "DELETE";
    public const string HTTP_OPTIONS = "OPTIONS";
    public const string HTTP_TRACE = "TRACE";
    public const string HTTP_CONNECT = "CONNECT";
    public const string HTTP_HEADER_CONTENT_TYPE = "Content-Type";
    public const string HTTP_HEADER_CONTENT_LENGTH = "Content-Length";
    public const string HTTP_HEADER_CONTENT_TRANSFER_ENCODING = "Content-Transfer-Encoding";
    public const string HTTP_HEADER_KEEP_ALIVE = "Keep-Alive";
    public const string HTTP_HEADER_USER_AGENT = "User-Agent";

    protected string m_Host;
    /// <summary>
    /// Every request from this instance goes through this single object, so its consecutive-error
    /// count and OnNetworkDown event cover all verbs and methods together.
    /// </summary>
    private CoroutineWebRequest m_WebRequestMonitor;

    public HttpRequest(string host)
    {
        m_Host = host;
        m_WebRequestMonitor = new CoroutineWebRequest(m_Host);
    }

    public string Host() { return m_Host; }

    public static string FormatUrlParameters(IEnumerable<HttpRequest.Param> parameters)
    {
        string urlParameters = string.Empty;
        // Null or empty input gives an empty string, so no stray '?' is appended; otherwise pairs
        // are joined with '&', e.g. two params give "?a=1&b=2".
        if (parameters != null && parameters.Any())
        {
            urlParameters = "?" + string.Join("&",
                (from p in parameters select p.FormatForURL()).ToArray());
        }
        return urlParameters;
    }

    protected string PrepQuery(string address, string method, Param[] parameters)
    {
        // For address "api", method "games" and one Param("id", 5) this yields "api/games?id=5";
        // with no parameters it is just "api/games".
        string query = string.Format("{0}/{1}{2}", address, method,
            FormatUrlParameters(parameters));
        return query;
    }

    public virtual void Get<T>(string method, WebHeaders headers,
        Param[] parameters, float timeoutSeconds,
        Func<string, BackendError, T> callback)
    {
        string query = PrepQuery(m_Host, method, parameters);

        Request<T>(HTTP_GET, query, headers, null, timeoutSeconds, callback);
    }


    public virtual void Post<T>(string method,
        WebHeaders headers, Param[] parameters, string jsonInput,
        float timeoutSeconds, Func<string, BackendError, T> callback)
    {
        string query = PrepQuery(m_Host, method, parameters);
        // A null jsonInput sends no body, and CoroutineWebRequest then still adds Content-Length 0
        // for POST; non-null text is sent as UTF-8 bytes.
        Request<T>(HTTP_POST, query, headers, jsonInput == null ?
            null : Encoding.UTF8.GetBytes(jsonInput),
            timeoutSeconds, callback);
    }

    public virtual void PostMultipart<T>(string method,
        WebHeaders headers, Multipart[] parts,
        float timeoutSeconds, HttpResponse response, Func<string, BackendError, T> callback)
    {
        // Query parameters are not accepted here; the URL is only host and method.
        string query = PrepQuery(m_Host, method, null);

        byte[] postBody = null;
        string body = string.Empty;

        if (parts != null && parts.Length > 0)
        {
            foreach (Multipart p in parts)
            {
                // Each part is prefixed by a fixed "--frontier" line and the body ends with
                // "--frontier--"; no Content-Type header is added here, so any header naming this
                // boundary comes from the caller's headers.
                body += string.Format("--frontier\r\n");
                body += p.ToString();
            }
            body += string.Format("--frontier--\r\n");
        }
        //post body
        postBody = Encoding.UTF8.GetBytes(body);
        Request<T>(HTTP_POST, query, headers,
            postBody, timeoutSeconds, callback);
    }

    public virtual void Put<T>(string method,
WebHeaders headers,
Param[] parameters, byte[] postInput,
float timeoutSeconds, Func<string, BackendError, T> callback)
    {
        String query = PrepQuery(m_Host, method, parameters);

        Request<T>(HTTP_PUT, query, headers, postInput, timeoutSeconds, callback);
    }

    public void Request<T>(string action, string url, WebHeaders headers, byte[] postData,
        float timeoutSeconds, Func<string, BackendError, T> callback)
    {
        m_WebRequestMonitor.Start(action, url, headers, postData, timeoutSeconds, callback);
    }
}
