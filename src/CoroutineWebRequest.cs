using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// Runs one HTTP request as a coroutine, maps the outcome to a BackendError, and raises
/// OnNetworkDown once errors have run past MaxConsecutiveErrors.
/// </summary>
public class CoroutineWebRequest
{
    private const int DEFAULT_MAX_CONSECUTIVE_ERRORS = 3;

    public int MaxConsecutiveErrors { get; set; }
    private int consecutiveErrors = 0;

    public delegate void OnNetworkDownHandler();
    public event OnNetworkDownHandler OnNetworkDown;

    /// <summary>
    /// The name argument is not used.
    /// </summary>
    public CoroutineWebRequest(string name)
    {
        MaxConsecutiveErrors = DEFAULT_MAX_CONSECUTIVE_ERRORS;
    }

    private class RequestThread
    {
        public string Action;
        public string Url;
        public byte[] PostData;
        public WebHeaders Headers;

        public HTTP.Request Request;
        public float timeoutSeconds;

        public RequestThread(string action, string url, byte[] postData, WebHeaders headers, float inTimeoutSeconds)
        {
            Action = action;
            Url = url;
            PostData = postData;
            Headers = headers;
            timeoutSeconds = inTimeoutSeconds;
        }

        public IEnumerator Send()
        {
            Request = new HTTP.Request(Action, Url, PostData);

            bool canUseKeepAlive = false;
            bool keepAliveSpecified = false;

            // POST always gets a Content-Length header, "0" when there is no body; the header
            // collection is created when the caller gave none.
            if (Action.CompareTo(HttpRequest.HTTP_POST) == 0)
            {
                //make sure the POST requests have the content-length field specified
                if (Headers == null)
                {
                    Headers = new WebHeaders();
                }
                if (!Headers.ContainsKey(HttpRequest.HTTP_HEADER_CONTENT_LENGTH))
                {
                    Headers.Add(HttpRequest.HTTP_HEADER_CONTENT_LENGTH,
                        PostData == null ? "0" : PostData.Length.ToString());
                }
            }

            if (Headers != null)
            {
                foreach (var kvp in Headers)
                {
                    Request.headers.Set(kvp.Key, kvp.Value);
                    if (kvp.Key.ToLower() == HttpRequest.HTTP_HEADER_KEEP_ALIVE.ToLower())
                    {
                        bool ignoreCase = true;
                        if (string.Compare(kvp.Key, HttpRequest.HTTP_HEADER_KEEP_ALIVE, ignoreCase) == 0)
                        {
                            keepAliveSpecified = true;
                        }
                    }
                }
                // Keep-Alive is only added when a Content-Length is present, so in practice this
                // covers POSTs and any request whose caller set it.
                canUseKeepAlive = Headers.ContainsKey(HttpRequest.HTTP_HEADER_CONTENT_LENGTH);
            }

            if (canUseKeepAlive && !keepAliveSpecified)
            {
                // The timeout is rounded to whole seconds for the header; for example, 7.6 becomes
                // "8".
                int wholeSeconds = System.Convert.ToInt32(timeoutSeconds);
                Request.headers.Set(HttpRequest.HTTP_HEADER_KEEP_ALIVE, wholeSeconds.ToString());
            }

            Request.timeout = timeoutSeconds;

            bool received = false;
            yield return Request.Send((response) =>
            {
                received = true;
            });

            // Keeps waiting frame by frame until the send callback fires, in case Send's
            // enumerator finishes before the response arrives.
            while (!received)
            {
                yield return true;
            }
        }
    }

    public void Start<T>(string action, string url, WebHeaders headers, byte[] postData, float timeoutSeconds, Func<string, BackendError, T> callback)
    {
        CoroutineKeeper.Instance().StartCoroutine(LaunchWebRequest(action, url, headers, postData, timeoutSeconds, callback));
    }

    private IEnumerator LaunchWebRequest<T>(string action, string url, WebHeaders headers, byte[] postData, float timeoutSeconds, Func<string, BackendError, T> callback)
    {
        var requestThread = new RequestThread(action, url, postData, headers, timeoutSeconds);
        // Waits for the request coroutine on the shared keeper before reading the result.
        yield return CoroutineKeeper.Instance().StartCoroutine(requestThread.Send());

        string responseStr = string.Empty;
        BackendError error;

        // NOTE!  Logic for error and exception handling must be set up such that if the Request object is null
        //   (e.g. CoroutineWebRequest didn't even build an attempted URL request), while if Web.Request IS valid,
        //   then the leaf node logic of the callback should have specific and guaranteed access to the same
        //   Web.Response object that is stored at Web.Request.response.  If any case in the code results in
        //   a dependent variable in the callback leaf logic (e.g. and instance of Web.Response or any subclass
        //   thereof) to be null, a second Unity exception will occur, one that will not be signalled in the stated
        //   'traceback.'  Listen for ERROR 'Object Is Null' exceptions in Debug logging to find such cases.  This
        //   bug was especially pervasive in the use of the System.TimeOut exception, as that exception does not
        //   have access to a Web.Response-equivalent logic.

        if (requestThread.Request.exception != null)
        {
            var errorStr = requestThread.Request.exception.ToString();
            var additionalStr = string.Empty;
            if (requestThread.Request != null && requestThread.Request.response != null && requestThread.Request.response.Bytes != null)
            {
                additionalStr = requestThread.Request.response.Text;
            }
            if (errorStr.Contains("SocketException"))
            {
                // A DNS failure or no connectivity counts as no Internet, while a socket error
                // with connectivity counts as an unresponsive server.
                if (errorStr.Contains("No such host is known") || !GameSession.IsInternetAvailable())
                {
                    error = BackendError.InternetConnectionFailed;
                }
                else
                {
                    error = BackendError.BackendServerUnresponsive;
                }
            }
            else if (requestThread.Request.exception.GetType() == typeof(System.TimeoutException))
            {
                if (GameSession.IsInternetAvailable())
                {
                    error = BackendError.BackendServerUnresponsive;
                }
                else
                {
                    error = BackendError.InternetConnectionFailed;
                }
            }
            else
            {
                error = BackendError.BadRequest;
            }
        }
        else if (requestThread.Request.response.status == (int)HttpStatusCode.Unauthorized)
        {
            responseStr = requestThread.Request.response.Text;
            error = BackendError.InvalidSessionOrPlayer;
        }
        else if (requestThread.Request.response.status == (int)HttpStatusCode.NotFound)
        {
            responseStr = requestThread.Request.response.Text;
            error = BackendError.InvalidatedSession;
        }
        else if (requestThread.Request.response.status != (int)HttpStatusCode.OK &&
            requestThread.Request.response.status != (int)HttpStatusCode.Created)
        {
            responseStr = requestThread.Request.response.Text;
            error = BackendError.BadRequest;
        }
        else
        {
            responseStr = requestThread.Request.response.Text;
            error = BackendError.None;
        }

        if (callback != null)
        {
            // The callback runs before the error count changes, so an OnNetworkDown handler sees
            // the request's error only after its callback has run.
            callback(responseStr, error);
        }

        if (error != BackendError.None)
        {
            // With the default of 3, the fourth error in a row raises OnNetworkDown; the count
            // resets only when a listener exists, so with no listener it keeps growing.
            if (++consecutiveErrors > MaxConsecutiveErrors)
            {
                if (OnNetworkDown != null)
                {
                    consecutiveErrors = 0;
                    OnNetworkDown();
                }
            }
        }
        else
        {
            // Any success resets the count, so only unbroken runs of errors count toward network
            // down.
            consecutiveErrors = 0;
        }

        yield return null;
    }
}
