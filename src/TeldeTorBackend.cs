using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using JsonFx.Json;
using Measurement;

/// <summary>
/// REST APIs for communicating with the game backend.
/// </summary>
public class TeldeTorBackend : BackendImpl
{
    /// <summary>
    /// Initialize the backend transport.
    /// </summary>
    /// <param name="host">The base address of the host.</param>
    /// <param name="protocolVersion">The version of the RESTful backend API to use.</param>
    public TeldeTorBackend(string host, string protocolVersion) : base(host, protocolVersion)
    {
        // Every request from this backend goes through this single HttpRequest bound to host.
        m_HttpRequest = new HttpRequest(host);
    }

    /// <summary>
    /// Chooses which header set BuildHeaders produces. None yields null headers.
    /// </summary>
    public enum Headers
    {
        None,
        Full,
        NoToken,
        PlainText,
        MultiPart,
    }

    private const string m_AccessKey = "YOUR_ACCESS_KEY";
    private const string m_SecretKey = "YOUR_SECRET_KEY";

    // App ID is hard coded here until we enable multi-app backend stuff
    private static readonly string m_AppId = "YOUR_APP_ID";

    /// <summary>
    /// The http request object.
    /// </summary>
    protected HttpRequest m_HttpRequest;

    /// <summary>
    /// The kind of server this is.
    /// </summary>
    internal override Backend.ServerType ServerType { get { return Backend.ServerType.Live; } }

    #region HTTP methods

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.  Failure is defined as an http status response other than success (i.e. OK(200)).
    /// </summary>
    /// <typeparam name="T">Type of the response to deliver to the function on success.  Type must implement both IJsonEncodable and IValidatable.</typeparam>
    /// <param name="session">The backend session to associate with.</param>
    /// <param name="resource">Base path to the target service (e.g. "auth").</param>
    /// <param name="headers">The type of headers to generate.</param>
    /// <param name="parameters">A list of RESTful parameters to be formatted as an http post.  (e.g. "?first_arg=value&second_arg=value")</param>
    /// <param name="timeoutSeconds">The number of seconds to wait before giving up on the http request.</param>
    /// <param name="ignoreNoInternetConnectionError">Do not add an 'error popup' to be displayed to the user if there is no internet connection detected.</param>
    /// <param name="callback">A function to invoke with a parsed response from the REST service indicating what happened to the put attempt.  Called once http request finished without success or without timeout.</param>
    private void Get<T>(SessionId session, string resource, Headers headers, HttpRequest.Param[] parameters, float timeoutSeconds, bool ignoreNoInternetConnectionError, Func<string, BackendError, T> callback)
    {
        // Construct a new WebHeaders object for this request
        WebHeaders webHeaders = BuildHeaders(headers, resource, "GET", session, parameters);

        // Send the request with these headers
        m_HttpRequest.Get<T>(resource, webHeaders, parameters, timeoutSeconds,
            (responseData, error) => HandleBackendRESTErrorState(responseData, error, ignoreNoInternetConnectionError, callback));
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.  Failure is defined as an http status response other than success (i.e. OK(200)).
    /// </summary>
    /// <typeparam name="T">Type of the response to deliver to the function on success.  Type must implement both IJsonEncodable and IValidatable.</typeparam>
    /// <param name="session">The backend session to associate with.</param>
    /// <param name="resource">Base path to the target service (e.g. "auth").</param>
    /// <param name="headers">The type of headers to generate.</param>
    /// <param name="parameters">A list of RESTful parameters to be formatted as an http post.  (e.g. "?first_arg=value&second_arg=value")</param>
    /// <param name="data">A chunk of text or binary data that will be added to the request.  Not all request types with a body (e.g. POST, PUT) can have extra data.</param>
    /// <param name="timeoutSeconds">The number of seconds to wait before giving up on the http request.</param>
    /// <param name="ignoreNoInternetConnectionError">Do not add an 'error popup' to be displayed to the user if there is no internet connection detected.</param>
    /// <param name="callback">A function to invoke with a parsed response from the REST service indicating what happened to the put attempt.  Called once http request finished without success or without timeout.</param>
    private void Post<T>(SessionId session, string resource, Headers headers, HttpRequest.Param[] parameters, string data, float timeoutSeconds, bool ignoreNoInternetConnectionError, Func<string, BackendError, T> callback)
    {
        // Construct a new WebHeaders object for this request
        WebHeaders webHeaders = BuildHeaders(headers, resource, "POST", session);

        // Send the request with these headers
        m_HttpRequest.Post<T>(resource, webHeaders, parameters, data, timeoutSeconds,
            (responseData, error) => HandleBackendRESTErrorState(responseData, error, ignoreNoInternetConnectionError, callback));
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.  Failure is defined as an http status response other than success (i.e. OK(200)).
    /// </summary>
    /// <typeparam name="T">Type of the response to deliver to the function on success.  Type must implement both IJsonEncodable and IValidatable.</typeparam>
    /// <param name="session">The backend session to associate with.</param>
    /// <param name="resource">Base path to the target service (e.g. "auth").</param>
    /// <param name="headers">The type of headers to generate.</param>
    /// <param name="parts">A collection of HttpRequest.Multipart objects that will be put together and posted as a multipart/mixed request to the service indicated.</param>
    /// <param name="timeoutSeconds">The number of seconds to wait before giving up on the http request.</param>
    /// <param name="ignoreNoInternetConnectionError">Do not add an 'error popup' to be displayed to the user if there is no internet connection detected.</param>
    /// <param name="response">An HttpResoponse object to provide non-blocking real-time feedback of the results of the post as it goes.</param>
    /// <param name="callback">A function to invoke with a parsed response from the REST service indicating what happened to the put attempt.  Called once http request finished without success or without timeout.</param>
    private void PostMultipart<T>(SessionId session, string resource, Headers headers, HttpRequest.Multipart[] parts, float timeoutSeconds, bool ignoreNoInternetConnectionError, HttpResponse response, Func<string, BackendError, T> callback)
    {
        // Construct a new WebHeaders object for this request
        WebHeaders webHeaders = BuildHeaders(headers, resource, "POST", session);

        // Send the request with these headers
        m_HttpRequest.PostMultipart<T>(resource, webHeaders, parts, timeoutSeconds, response,
            (responseData, error) => HandleBackendRESTErrorState(responseData, error, ignoreNoInternetConnectionError, callback));
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.  Failure is defined as an http status response other than success (i.e. OK(200)).
    /// </summary>
    /// <typeparam name="T">Type of the response to deliver to the function on success.  Type must implement both IJsonEncodable and IValidatable.</typeparam>
    /// <param name="session">The backend session to associate with.</param>
    /// <param name="resource">Base path to the target service (e.g. "auth").</param>
    /// <param name="headers">The type of headers to generate.</param>
    /// <param name="request">A string representing the JSON to be put to the web server.</param>
    /// <param name="timeoutSeconds">The number of seconds to wait before giving up on the http request.</param>
    /// <param name="ignoreNoInternetConnectionError">Do not add an 'error popup' to be displayed to the user if there is no internet connection detected.</param>
    /// <param name="callback">A function to invoke with a parsed response from the REST service indicating what happened to the put attempt.  Called once http request finished without success or without timeout.</param>
    private void Put<T>(SessionId session, string resource, Headers headers, string request, float timeoutSeconds, bool ignoreNoInternetConnectionError, Func<string, BackendError, T> callback)
    {
        // Construct a new WebHeaders object for this request
        WebHeaders webHeaders = BuildHeaders(headers, resource, "PUT", session);

        // Convert the request into a byte array
        Byte[] rawRequest = Encoding.UTF8.GetBytes(request);

        // Send the request with these headers
        HttpRequest.Param[] parameters = null;
        // PUT never sends query parameters. The body is the request string encoded as UTF-8 bytes.
        m_HttpRequest.Put<T>(resource, webHeaders, parameters, rawRequest, timeoutSeconds,
            (responseData, error) => HandleBackendRESTErrorState(responseData, error, ignoreNoInternetConnectionError, callback));
    }

    #endregion  // HTTP methods

    /// <summary>
    /// Build up a heap of web headers for this request.
    /// </summary>
    /// <param name="headers">The request.</param>
    /// <param name="resource">The resource string for the request.</param>
    /// <param name="parameters">The parameters of the request.</param>
    /// <param name="session">The session key if any.</param>
    /// <returns></returns>
    public static WebHeaders BuildHeaders(Headers headers, string resource, string httpVerb, SessionId session, HttpRequest.Param[] parameters = null)
    {
        // Construct a new WebHeaders object for this request
        WebHeaders webHeaders = null;
        
        // Send over the current time as part of the header to make a more unique header
        double unixTimestamp = GetUnixTimestamp();

        // Take the parameters into account in the header by appending them to the resource for formatting
        string resourceWithParameters = resource + HttpRequest.FormatUrlParameters(parameters);

        // Generate a new set of headers for this request
        switch (headers)
        {
            case Headers.None:
                break;

            // Simple non-security headers.  This is all that external clients will be interested in.
            case Headers.MultiPart:
                webHeaders = new WebHeaders();
                webHeaders.Add("Content-Type", "multipart/mixed; boundary=frontier");
                break;

            // Simple non-security headers.  This is all that external clients will be interested in.
            case Headers.PlainText:
                webHeaders = new WebHeaders();
                webHeaders.AddHeader("Content-Type", "text/html; charset=utf-8");
                break;

            // Full headers to use when the backend has established a valid session.
            // This is our formalized standardized header approach to start off a private
            // verifiation that both the backend and the client know about, using the timestamp
            // to make the header as unique every request as possible.
            case Headers.Full:
                webHeaders = new WebHeaders();
                // The timestamp header must carry the same value that is signed below.
                webHeaders.AddHeader("x-certain-timestamp", unixTimestamp.ToString());
                webHeaders.AddHeader("x-certain-app-id", m_AppId.ToString());

                // Only add tokens to the header if a session was passed (i.e. we already authed earlier)
                if (session != null)
                {
                    // If session is null under Full, no token header is sent and ComputeSignature
                    // signs the two-line header block instead.
                    webHeaders.AddHeader("x-certain-token", session.ToString());
                }

                // Generate a new signature using our unique timestamp
                string computedSignature = ComputeSignature(webHeaders, resourceWithParameters, unixTimestamp, httpVerb, session);

                // Add the access key and signature to the header
                webHeaders.AddHeader("certain-auth", string.Format("{0}:{1}",
                    m_AccessKey, computedSignature));
                // The auth header has the form "accessKey:signature", where the signature is
                // Base64 of an HMAC-SHA256 digest.
                break;

            case Headers.NoToken:
                webHeaders = new WebHeaders();
                webHeaders.AddHeader("x-certain-timestamp", unixTimestamp.ToString());
                webHeaders.AddHeader("x-certain-app-id", m_AppId.ToString());

                // No session is passed here, so no token line is signed, matching the headers
                // that are sent for this header type.
                string computedSignatureNoToken = ComputeSignature(webHeaders, resourceWithParameters, unixTimestamp, httpVerb, null);
                webHeaders.AddHeader("certain-auth", string.Format("{0}:{1}",
                    m_AccessKey, computedSignatureNoToken));
                break;
        }

        // Under Headers.None, or any value not matched above, this returns null.
        return webHeaders;
    }

    /// <summary>
    /// Get a unix timestamp from the current time.
    /// </summary>
    /// <returns>The unix timestamp.</returns>
    private static double GetUnixTimestamp()
    {
        // Floor keeps the value a whole number of seconds, so its ToString has no fractional part
        // and the header text matches the text that gets signed. For example, 100.7 seconds
        // becomes 100 and is sent as "100".
        return Math.Floor((DateTimeOffset.UtcNow - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalSeconds);
    }

    /// <summary>
    /// Generate a new HMAC-SHA256 signature, signed with our secret key and the current timestamp.
    /// </summary>
    /// <param name="headers">The headers for this request.</param>
    /// <param name="resource">The backend resource we are requesting (e.g. "auth").</param>
    /// <param name="timestamp">A timestamp for this request for uniqueness.</param>
    /// <param name="httpVerb">The http verb being used for this request (e.g. GET, PUT, POST, DELETE, HEAD)</param>
    /// <returns>A base64 encoded string for use in the headers.</returns>
    private static string ComputeSignature(WebHeaders headers, string resource, double timestamp, string httpVerb, SessionId session)
    {
        // Change the headers if we are authenticated
        string headerString = string.Empty;
        if (session == null)
        {
            // With no session the signed header block has only the two lines for app id and
            // timestamp, in that order. That order is alphabetical by header name, not the order
            // the headers are added to the request.
            headerString = string.Format(
                "x-certain-app-id:{0}\nx-certain-timestamp:{1}", 
                m_AppId, 
                timestamp
            );
        }
        else
        {
            // With a session the token becomes a third signed line. Whenever a session is passed,
            // the server has to see the same token in the x-certain-token header.
            headerString = string.Format(
                    "x-certain-app-id:{0}\nx-certain-timestamp:{1}\nx-certain-token:{2}", 
                    m_AppId, 
                    timestamp,
                    session.ToString()
                );
            }


        // Generate a canonical resource string
        string canonicalResource = string.Format("/{0}", resource);

        // Combine all the parts together and add a new line in between that is uniform for all code
        var parts = new []
        {
            httpVerb,                       // uppercase representation of the http verb
            timestamp.ToString(),           // the timestamp this request was generated
            headerString,                   // web headers generated above
            canonicalResource               // and the fully qualified path to this resource
        };
        // The server must rebuild this exact string, with the same field order and single "\n"
        // separators, or the signatures will not match. For a GET of "game" at timestamp 100 with
        // no session it reads "GET\n100\nx-certain-app-id:<app
        // id>\nx-certain-timestamp:100\n/game" followed by any formatted parameters.
        string stringToSign = string.Join("\n", parts);

        // Create a new hashing object using our secret key
        var hash = new HMACSHA256(Encoding.UTF8.GetBytes(m_SecretKey));

        // Calculate the hashed version
        var rawHmac = hash.ComputeHash(Encoding.UTF8.GetBytes(stringToSign));

        // Correct base64 encode this signature
        string signature = Convert.ToBase64String(rawHmac);

        return signature;
    }

    /// <summary>
    /// Decode the given (failed or successful) response from the backend into a c# object.
    /// </summary>
    /// <typeparam name="T">The type of response to decode.</typeparam>
    /// <param name="response">An instance of the response object of type T.  Any data extracted from the HTTP response will be encapsulated in this object.</param>
    private void DecodeJson<T>(T response)
        where T : JsonResponse, IDecodable, IValidatable
    {
        // Failed responses are left undecoded, and a payload is decoded only when Success is true.
        if (response.Success)
        {
            var decoder = new JsonDecoder(response.Payload);
            response.Decode(decoder);

            if (!response.Valid())     // Validate server json response
            {
            }
        }
    }

    #region TeldeTorBackend methods

    public override IEnumerator CreateSession(SocialNetwork.Brand socialBrand, AccountId socialNetworkId, SessionId session, BackendPublicProfile profile, bool blockUntilComplete, System.Action<BackendAuthResponse> callback)
    {
        // The callback sets this flag, and the blocking loop below polls it.
        bool serverTransactionComplete = false;

        // Construct a backend-consumeable json dictionary containing the information we were given about ourselves in this request
        BackendAuth auth = new BackendAuth(socialBrand, socialNetworkId, profile, GameSession.NotificationDeviceToken, GameSession.NotifyOn);

        // Look for failed InApp purchases that we should include in our json authentication response.
        if (InAppPurchaseFailureHelper.GetInAppPurchaseFailureState() == true)
        {
            // The coroutine must finish before receivedReceipts is read, or the list may not yet
            // hold the encoded receipts.
            yield return CoroutineKeeper.Instance().StartCoroutine(InAppPurchaseFailureHelper.GetEncodedReceipts());
            var transactions = InAppPurchaseFailureHelper.receivedReceipts;
            // Both arrays are sized from the same list and filled by the same index, so receipt i
            // belongs to product i.
            auth.UnredeemedStoreReceipts = new string[transactions.Count];
            auth.ProductIds = new string[transactions.Count];

            int index = 0;
            foreach ( var purchase in transactions )
            {
                auth.UnredeemedStoreReceipts[index] = purchase.purchaseToken;
                auth.ProductIds[index] = purchase.productId;
                index ++;
            }
        }

        // Encode the game auth token in a json dictionary
        var request = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(request);
        auth.Encode(encoder);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(request);

        // Send the request up to the server using our RESTful backend infrastructure
        Post(session, "auth", Headers.NoToken, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendAuthResponse response = new BackendAuthResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                // The callback runs before the flag is set, so a blocking caller resumes only
                // after its callback has returned.
                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            // Polls once per frame. If the callback never runs, this coroutine keeps waiting.
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="network">The social network brand this is for.</param>
    /// <param name="networkId">The AccountId of the player on the social network.</param>
    /// <param name="networkToken">The token which authenticates this player to the network, gained client-side from the network.</param>
    /// <param name="session">The session for this call.</param>
    /// <param name="callback">A callback to deliver server response data.</param>
    /// <returns>Enumerated response whether this call succeeded or failed on the server.</returns>
    public override IEnumerator AddSocialNetwork(SocialNetwork.Brand network, AccountId networkId, string networkToken, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.AddSocialNetworkResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var addSocialNetwork = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(addSocialNetwork);

        // The network is sent as its abbreviation, not as the enum name.
        encoder.Write("network", AbbreviationAttribute.GetAbbreviation<SocialNetwork.Brand>(network));
        encoder.Write("network_id", networkId.ToString());
        encoder.Write("network_token", networkToken);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(addSocialNetwork);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "add_social_network";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendImpl.AddSocialNetworkResponse response = new BackendImpl.AddSocialNetworkResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="network">The social network brand this is for.</param>
    /// <param name="networkId">The AccountId of the player on the social network.</param>
    /// <param name="networkToken">The token which authenticates this player to the network, gained client-side from the network.</param>
    /// <param name="session">The session for this call.</param>
    /// <param name="callback">A callback to deliver server response data.</param>
    /// <returns>Enumerated response whether this call succeeded or failed on the server.</returns>
    public override IEnumerator RemoveSocialNetwork(SocialNetwork.Brand network, AccountId networkId, string networkToken, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.RemoveSocialNetworkResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var removeSocialNetwork = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(removeSocialNetwork);

        encoder.Write("network", AbbreviationAttribute.GetAbbreviation<SocialNetwork.Brand>(network));
        encoder.Write("network_id", networkId.ToString());
        encoder.Write("network_token", networkToken);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(removeSocialNetwork);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "remove_social_network";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendImpl.RemoveSocialNetworkResponse response = new BackendImpl.RemoveSocialNetworkResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="network">The social network brand to move.</param>
    /// <param name="networkId">The AccountId of the player on the social network.</param>
    /// <param name="networkToken">The token which authenticates this player to the network, gained client-side from the network.</param>
    /// <param name="associationToken">The token from the backend used in conjunction with this player's id to sign off on this transaction.</param>
    /// <param name="fromSession">Whether the player is on a session or not now.  If they are not on a session the association token's player id will be given a new session, otherwise, the target should invoke UpdateSession to move to the new player asap.</param>
    /// <param name="session">The backend session to verify this call against.</param>
    /// <param name="callback">A function to invoke with the results of this transaction.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator MoveSocialNetwork(SocialNetwork.Brand network, AccountId networkId, string networkToken, string associationToken, bool fromSession, SessionId session, bool blockUntilComplete, System.Action<BackendAuthResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var moveSocialNetwork = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(moveSocialNetwork);

        // Associate all data with this customer
        encoder.Write("network", AbbreviationAttribute.GetAbbreviation<SocialNetwork.Brand>(network));
        encoder.Write("network_id", networkId.ToString());
        encoder.Write("network_token", networkToken);
        encoder.Write("from_session", fromSession);
        encoder.Write("association_token", associationToken);
        // The device id is sent so the backend can tie the move to this device.
        encoder.Write("device_id", Util.GetDeviceId().ToString());

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(moveSocialNetwork);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "move_social_network";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendAuthResponse response = new BackendAuthResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="associationToken">The token from the backend used in conjunction with this player's id to sign off on this transaction.</param>
    /// <param name="fromSession">Whether the player is on a session or not now.  If they are not on a session the association token's player id will be given a new session, otherwise, the target should invoke UpdateSession to move to the new player asap.</param>
    /// <param name="session">The backend session to verify this call against.</param>
    /// <param name="callback">A function to invoke with the results of this transaction.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator MergePlayers(string associationToken, bool fromSession, SessionId session, bool blockUntilComplete, System.Action<BackendAuthResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var mergePlayers = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(mergePlayers);

        // Associate all data with this customer
        encoder.Write("from_session", fromSession);
        encoder.Write("association_token", associationToken);
        encoder.Write("device_id", Util.GetDeviceId().ToString());

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(mergePlayers);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "merge_players";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendAuthResponse response = new BackendAuthResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="transactionIds">Collection of transaction ids we would like to use to look for player accounts.  For Ios: original_transaction_id 
    /// For Android: orderId.</param>
    /// <param name="session">The backend session to associate with.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the results of this call.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator FindAccountsByTransactions(string[] transactionIds, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.FindAccountsByTransactionsResponse> callback)
    {
        bool serverTransactionComplete = false;
        
        // Create our json object to pass in with the request
        var findAccountsByTransactions = new Dictionary<string, object>();

        // Encode only the parts of this object we are supposed to
        JsonEncoder encoder = new JsonEncoder(findAccountsByTransactions);

        // Associate all data with this customer
        encoder.WriteStringArray("transaction_ids", transactionIds);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(findAccountsByTransactions);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "find_accounts_by_transactions";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendImpl.FindAccountsByTransactionsResponse response = new BackendImpl.FindAccountsByTransactionsResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="session">The backend session to associate with.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the results of this call.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator GetAssociationToken(SessionId session, bool blockUntilComplete, System.Action<BackendImpl.GetAssociationTokenResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "association_token";
      Get(session, resouce, Headers.Full, null, OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendImpl.GetAssociationTokenResponse response = new BackendImpl.GetAssociationTokenResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="deviceAssociationToken">The token from the backend used to associate this device.</param>
    /// <param name="session">The backend session to verify this call against.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the results of this call.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator AssociateDeviceWithPlayerToken(string deviceAssociationToken, SessionId session, bool blockUntilComplete, System.Action<BackendAuthResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var associateDevice = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(associateDevice);

        // Encode all the details we need
        encoder.Write("device_id", Util.GetDeviceId().ToString());
        encoder.Write("device_association_token", deviceAssociationToken);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(associateDevice);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "associate_device_player_token";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendAuthResponse response = new BackendAuthResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="deviceAssociationToken">The token from the backend used to associate this device.</param>
    /// <param name="associatedPlayerId">The id of the player to associate this device with.</param>
    /// <param name="session">The backend session to verify this call against.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the results of this call.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator AssociateDevice(string deviceAssociationToken, AccountId associatedPlayerId, SessionId session, bool blockUntilComplete, System.Action<BackendAuthResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var associateDevice = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(associateDevice);

        // Encode all the details we need
        encoder.Write("device_id", Util.GetDeviceId().ToString());
        encoder.Write("device_association_token", deviceAssociationToken);
        encoder.Write("associated_player_id", associatedPlayerId.ToString());

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(associateDevice);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "associate_device";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendAuthResponse response = new BackendAuthResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="session">The backend session to verify this call against.</param>
    /// <param name="callback">A function to invoke with the results of this call.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator DisassociateDevice(SessionId session, bool blockUntilComplete, System.Action<BackendAuthResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var disassociateDevice = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(disassociateDevice);

        // Associate all data with this customer
        encoder.Write("device_id", Util.GetDeviceId().ToString());

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(disassociateDevice);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "disassociate_device";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendAuthResponse response = new BackendAuthResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Set this player's public display name.
    /// </summary>
    /// <param name="displayName">The player's new display name.</param>
    /// <param name="session">The backend session to verify this call against.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the results of this call.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator SetDisplayName(string displayName, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.SetDisplayNameResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var setDisplayName = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(setDisplayName);

        // Associate all data with this customer
        encoder.Write("display_name", displayName);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(setDisplayName);

        // Send the request up to the server using our RESTful backend infrastructure
        string resouce = "set_display_name";
      Post(session, resouce, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendImpl.SetDisplayNameResponse response = new BackendImpl.SetDisplayNameResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }    }

    /// <summary>
    /// Store the deck configuration of the given avatar on the server.
    /// </summary>
    /// <param name="avatarId">The avatar the deck configuration belongs to.</param>
    /// <param name="deckConfig">The new deck configuration.</param>
    /// <param name="session">The backend session to verify this call against.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the results of this call.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator UpdateDeckConfig(ItemId avatarId, DeckConfig deckConfig, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.UpdateDeckConfigResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var updateDeckConfig = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(updateDeckConfig);

        // Tell the backend which avatar gets which deck
        encoder.Write("avatar_id", (object)avatarId);
        encoder.Write("deck_config", deckConfig);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(updateDeckConfig);

        // Send the request up to the server using our RESTful backend infrastructure
        string resource = "update_deck_config";
        Post(session, resource, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Decode this response into its proper object
                BackendImpl.UpdateDeckConfigResponse response = new BackendImpl.UpdateDeckConfigResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Test for the online service being available to fulfill the information required to create and handle a game: stats, history, etc.
    /// </summary>
    /// <param name="session">The client session to associate with.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the results of this request.</param>
    public override IEnumerator GetGameListAvailable(SessionId session, bool blockUntilComplete, System.Action<BackendImpl.GetGameListAvailableResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Send the request up to the server using our RESTful backend infrastructure
        string resource = "game_list_available";
        HttpRequest.Param[] parameters = new HttpRequest.Param[]
        {
        };
        // true here suppresses the no-internet error popup, so this availability check can fail
        // silently.
        Get(session, resource, Headers.Full, parameters, OnlineDefines.HTTPGetTimeoutSeconds, true,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                GetGameListAvailableResponse response = new GetGameListAvailableResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Get the list of all games in progress.
    /// </summary>
    public override IEnumerator GetGameList(SessionId session, bool ignoreNoInternetConnectionError, bool blockUntilComplete, System.Action<BackendGames> callback)
    {
        bool serverTransactionComplete = false;

        string resource = "game_list";
        HttpRequest.Param[] parameters = new HttpRequest.Param[]
        {
        };
        Get(session, resource, Headers.Full, parameters, OnlineDefines.HTTPGetTimeoutSeconds, ignoreNoInternetConnectionError,
            (string responseText, BackendError error) =>
            {
                // Turn our list of active games into a BackendGames object to hold the returned list
                BackendGames games = new BackendGames(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(games);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return games;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Search for a match for the given player, returning a reference to the match.
    /// </summary>
    /// <param name="requester">The player to search the match for.</param>
    /// <param name="gameType">The type of game to search a match for.</param>
    /// <param name="session">The Backend REST API session token to validate the player's the person we think they are, or null.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the backend match response.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator FindLadderMatch(BackendPlayer requester, BackendGameType gameType, SessionId session, bool blockUntilComplete, Action<BackendLadderMatch> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var request = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(request);

        // Build the ladder match request from the requester and game type
        BackendLadderMatchRequest ladderMatchRequest = new BackendLadderMatchRequest(requester, gameType);
        ladderMatchRequest.Encode(encoder);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(request);

        // Send the request up to the server using our RESTful backend infrastructure
        string resource = "find_ladder_match";
        Post(session, resource, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendLadderMatch response = new BackendLadderMatch(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override IEnumerator RemoveLadderMatch(LadderRequestId ladderRequestId, SessionId session, bool blockUntilComplete, Action<BackendRemoveLadderMatchResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var removeLadderMatch = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(removeLadderMatch);
        encoder.Write("ladder_request_id", ladderRequestId.ToString());

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(removeLadderMatch);

        // Send the request up to the server using our RESTful backend infrastructure
        string resource = "remove_ladder_match";
        Post(session, resource, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendRemoveLadderMatchResponse response = new BackendRemoveLadderMatchResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Create a new game between two players.
    /// </summary>
    public override IEnumerator CreateGame(LadderRequestId[] ladderRequests, MapId mapId, int pointsToWin, GameDefinition gameDef, BackendAchievementProgress achievementProgress, SessionId session, bool blockUntilComplete, System.Action<BackendGameResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Create our game to turn into its encodable JSON state below
        BackendCreateGame newGame = new BackendCreateGame(ladderRequests, mapId, pointsToWin, gameDef, achievementProgress);

        // Replicant the game JSON state into a regular string dictionary so we can send it to the server.
        var createGameData = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(createGameData);
        newGame.Encode(encoder);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(createGameData);

        // Send the request up to the server using our RESTful backend infrastructure
        Post(session, "create_game", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendGameResponse response = new BackendGameResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Nudge an opponent to remind them to play when it's their turn.
    /// </summary>
    public override IEnumerator NudgeOpponent(BackendPlayer opponent, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.NudgeOpponentResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var nudgeOpponentData = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(nudgeOpponentData);

        // Tell the backend which opponent we want to nudge
        encoder.Write("id", opponent.AccountId.ToString());

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(nudgeOpponentData);

        // Send the request up to the server using our RESTful backend infrastructure
        Post(session, "nudge", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendImpl.NudgeOpponentResponse response = new BackendImpl.NudgeOpponentResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Challenge the given opponent to a match.
    /// </summary>
    public override IEnumerator CreateChallenge(BackendPlayer opponent, BackendPlayer localPlayer, BackendGameType gameType, bool isFriendChallenge, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.CreateChallengeResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Create our challenge to turn into its encodable JSON state below
        BackendCreateChallenge newChallenge = new BackendCreateChallenge(opponent.AccountId, localPlayer, opponent, gameType, isFriendChallenge);

        // Replicant the challenge JSON state into a regular string dictionary so we can send it to the server.
        var createChallengeData = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(createChallengeData);
        newChallenge.Encode(encoder);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(createChallengeData);

        // Send the request up to the server using our RESTful backend infrastructure
        Post(session, "challenge_match", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendImpl.CreateChallengeResponse response = new BackendImpl.CreateChallengeResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Accept a challenge request and start the game.
    /// </summary>
    public override IEnumerator AcceptChallenge(ChallengeRequestId challengeId, BackendPlayer localPlayer, MapId mapId, int pointsToWin, GameDefinition gameDef, BackendAchievementProgress achievementProgress, SessionId session, bool blockUntilComplete, System.Action<BackendGameResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Create our game to turn into its encodable JSON state below
        BackendAcceptChallenge newChallenge = new BackendAcceptChallenge(challengeId, localPlayer, mapId, pointsToWin, gameDef, achievementProgress);

        // Replicant the game JSON state into a regular string dictionary so we can send it to the server.
        var acceptChallengeData = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(acceptChallengeData);
        newChallenge.Encode(encoder);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(acceptChallengeData);

        // Send the request up to the server using our RESTful backend infrastructure
        Post(session, "accept_challenge", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendGameResponse response = new BackendGameResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Decline a challenge request.
    /// </summary>
    public override IEnumerator DeclineChallenge(ChallengeRequestId challengeId, SessionId session, bool blockUntilComplete, System.Action<BackendDeclineChallengeResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var declineChallengeData = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(declineChallengeData);

        // Tell the backend which challenge we want to get rid of
        encoder.Write("challenge_id", challengeId.ToString());

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(declineChallengeData);

        // Send the request up to the server using our RESTful backend infrastructure
        Post(session, "decline_challenge", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendDeclineChallengeResponse response = new BackendDeclineChallengeResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <param name="session">The backend session to associate with.</param>
    /// <param name="gameId">The id of the game to fetch.</param>
    /// <param name="lastKnownUpdate">The time of the last update of this game known to the client.</param>
    /// <param name="callback">A function to invoke with the results of this call.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator GetGame(SessionId session, GameId gameId, DateTimeOffset lastKnownUpdate, bool blockUntilComplete, System.Action<BackendGameResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Send the request up to the server using our RESTful backend infrastructure
        HttpRequest.Param[] parameters = new HttpRequest.Param[]
        {
            new HttpRequest.Param("game_id", gameId.ToString()),
            new HttpRequest.Param("last_known_update", lastKnownUpdate.ToString("o")),
        };
        Get(session, "game", Headers.Full, parameters, OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Take the received text and turn it into a response of proper BackendGameResponse type
                BackendGameResponse response = new BackendGameResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Send the latest state of a game to the server.
    /// </summary>
    /// <param name="gameDef">The game data to tell the server about.</param>
    /// <param name="rawGameHeader">Network object containing the orignial game header data.</param>
    /// <param name="latestLocalPlayerData">The player's data that applies to overwrite the our game-stored data.</param>
    /// <param name="status">This game's communicated status.</param>
    /// <param name="session">The backend session to associate with this action.</param>
    /// <param name="callback">A function to invoke with a response of type BackendGameResponse.</param>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator UpdateGame(GameDefinition gameDef, BackendGameHeader rawGameHeader, BackendPlayer latestLocalPlayerData, BackendGameStatus status, BackendAchievementProgress achievementProgress, SessionId session, bool blockUntilComplete, System.Action<BackendGameResponse> callback)
    {
        bool serverTransactionComplete = false;

        // All status changes below are made on the result of Clone, not on rawGameHeader.
        var gameHeader = rawGameHeader.Clone();
        gameHeader.GameStatus = status;
        // The turn number always follows the number of turns in gameDef, so an empty turn list
        // sends 0.
        gameHeader.TurnNumber = gameDef.Turns.Count;

        // Grab which AlphaId is our local player id & our opponent
        AccountId localAccountId = latestLocalPlayerData.AccountId;
        AccountId opponentAccountId = gameHeader.GetFirstOpponentOf(localAccountId);
        // A pending challenge leaves the local player Waiting and the opponent Invited, whatever
        // the turn count.
        if (gameHeader.PendingChallenge)
        {
            gameHeader.UpdatePlayerAccountStatus(localAccountId, BackendPlayer.StatusType.Waiting);
            gameHeader.UpdatePlayerAccountStatus(opponentAccountId, BackendPlayer.StatusType.Invited);
        }
        else
        {
            // With no turns yet the opponent moves first, so local is Waiting and opponent Active.
            // After any turn the roles are reversed: local is Active and opponent is Waiting.
            bool initialUpdate = gameDef.Turns.Count == 0;
            gameHeader.UpdatePlayerAccountStatus(localAccountId, initialUpdate ? BackendPlayer.StatusType.Waiting : BackendPlayer.StatusType.Active);
            gameHeader.UpdatePlayerAccountStatus(opponentAccountId, initialUpdate ? BackendPlayer.StatusType.Active : BackendPlayer.StatusType.Waiting);
        }

        foreach (var player in gameHeader.Players.Values)
        {
            // Outcomes are set only once a winner exists. Every player who is not the winner is
            // marked Lost.
            if (gameHeader.WinnerId != null)
            {
                player.Outcome = player.AccountId == gameHeader.WinnerId ? BackendPlayer.OutcomeType.Won : BackendPlayer.OutcomeType.Lost;
            }
        }

        // This runs last, so the local player's entry is replaced by latestLocalPlayerData. That
        // drops the status and outcome set above for that entry and keeps whatever
        // latestLocalPlayerData carries.
        gameHeader.Players[latestLocalPlayerData.AccountId] = latestLocalPlayerData;

        // Create our game to turn into its encodable JSON state below
        BackendUpdateGame updateGame = new BackendUpdateGame(gameHeader, gameDef, achievementProgress);

        // Replicant the game JSON state into a regular string dictionary so we can send it to the server.
        var request = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(request);
        updateGame.Encode(encoder);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(request);

        // Send the request up to the server using our RESTful backend infrastructure
        string function = "update_game";
        Post(session, function, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendGameResponse response = new BackendGameResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override IEnumerator SurrenderGame(GameId gameId, BackendAchievementProgress achievementProgress, SessionId session, bool blockUntilComplete, System.Action<BackendGameResponse> callback)
    {
        bool serverTransactionComplete = false;

        BackendSurrenderGame surrenderGame = new BackendSurrenderGame(gameId, achievementProgress);

        var request = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(request);
        surrenderGame.Encode(encoder);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(request);

        // Send the request up to the server using our RESTful backend infrastructure
        string function = "surrender_game";
        Post(session, function, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendGameResponse response = new BackendGameResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override IEnumerator GetLeaderboard(SessionId session, bool blockUntilComplete, System.Action<BackendLeaderboard> callback)
    {
        bool serverTransactionComplete = false;

        // Send the request up to the server using our RESTful backend infrastructure
        HttpRequest.Param[] parameters = new HttpRequest.Param[]
        {
        };
        Get(session, "leaderboard", Headers.Full, parameters, OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendLeaderboard response = new BackendLeaderboard(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override IEnumerator GetGameChatMessages(GameId gameId, int skipCount, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.GetGameChatMessagesResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Send the request up to the server using our RESTful backend infrastructure
        string resource = "game_chat_messages";
        HttpRequest.Param[] parameters = new HttpRequest.Param[]
        {
            new HttpRequest.Param("game_id", gameId.ToString()),
            new HttpRequest.Param("last_message_seen", skipCount),
        };
        Get(session, resource, Headers.Full, parameters, OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendImpl.GetGameChatMessagesResponse response = new BackendImpl.GetGameChatMessagesResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override IEnumerator AddGameChatMessage(GameId gameId, string message, SessionId session, bool blockUntilComplete, System.Action<BackendImpl.AddGameChatMessageResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Encode the request and send it up to the server using our RESTful backend infrastructure
        var request = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(request);
        encoder.Write("game_id", gameId.ToString());
        encoder.Write("message", message);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(request);

        // Send the request up to the server using our RESTful backend infrastructure
        string function = "add_game_chat_message";
        Post(session, function, Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendImpl.AddGameChatMessageResponse response = new BackendImpl.AddGameChatMessageResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to give it.
    /// If there is no progress to send, the local profile is delivered without contacting the server.
    /// </summary>
    /// <param name="session">The backend session to associate with.</param>
    /// <param name="counters">The named counters on the client.  Counters increase progress towards a goal to earn gold or achievements.</param>
    /// <param name="progress">The named progress trackers the client has.</param>
    /// <param name="blockUntilComplete">Set to true if you want to block and spin until a response has been received from the backend REST server.</param>
    /// <param name="callback">Invoke the given closure when the server responds, failing or succeeding.</param>
    /// <returns>IEnumerator for Unity integration and blocking.</returns>
    public override IEnumerator UpdateAchievements(SessionId session, Dictionary<string, object> counters, Dictionary<string, object> progress, bool blockUntilComplete, System.Action<BackendAchievementRewards> callback)
    {
        bool serverTransactionComplete = false;

        // With no progress nothing is sent. The callback runs at once with a clone of the local
        // profile, counters are ignored, and blockUntilComplete has no effect.
        if (progress.Count == 0)
        {
            // If there's nothing to send, send back your own response with your own profile
            BackendAchievementRewards response = new BackendAchievementRewards();
            response.MyProfile = GameSession.Profile.Backend.Clone();
            callback(response);
            // Stops here, so no request is made and the completion flag is never needed.
            yield break;
        }

        // Hook up our variables to the api
        var achievementProgress = new BackendAchievementProgress(counters, progress);

        // Encode the request and send it up to the server using our RESTful backend infrastructure
        var request = new Dictionary<string, object>();
        JsonEncoder encoder = new JsonEncoder(request);

        // Send our achievement progress
        encoder.Write("achievement_progress", achievementProgress);

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(request);

        // Achievements is what the backend expects.
        Post(session, "achievements", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendAchievementRewards response = new BackendAchievementRewards(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Invoke the given function, passing a successful or failed response to it.
    /// </summary>
    /// <returns>Enumerated state of whether transaction succeded or failed on the server.</returns>
    public override IEnumerator GetProductsList(SessionId session, bool ignoreNoInternetConnectionError, bool blockUntilComplete, Action<BackendImpl.GetProductsResponse> callback)
    {
        bool serverTransactionComplete = false;

        // The product types we will fetch
        string[] productTypes = new []
        {
            BackendProduct.ProductType.Pack.ToString().ToLower(),
            BackendProduct.ProductType.Chance.ToString().ToLower(),
            BackendProduct.ProductType.Avatar.ToString().ToLower(),
            BackendProduct.ProductType.Gold.ToString().ToLower(),
            BackendProduct.ProductType.Gems.ToString().ToLower(),
            BackendProduct.ProductType.Reward.ToString().ToLower(),
            BackendProduct.ProductType.Curse.ToString().ToLower(),
            BackendProduct.ProductType.Ship.ToString().ToLower(),
            BackendProduct.ProductType.Campaign.ToString().ToLower(),
        };

        // Hook up our variables to the api
        var productParams = new Dictionary<string, object>();
        // The type names are sent lowercased, for example "pack" and "gold", because the backend
        // receives them as plain strings.
        productParams["product_types"] = productTypes;

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(productParams);

        // Send the request up to the server using our RESTful backend infrastructure
        Post(session, "products", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, ignoreNoInternetConnectionError,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendImpl.GetProductsResponse response = new BackendImpl.GetProductsResponse(responseText, error);

                if (response.Success == true)
                {
                    // The product list is cached only on success, so a failed fetch leaves any
                    // earlier cached list in place. The cached category is not kept after an
                    // update.
                    DiskCache.Store<AlphanumericIdentifier>(AccountId.Default, "Products", new AlphanumericIdentifier(responseText), DiskCache.Category.NotRetainedAfterUpdate);
                }

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Test for if we should download a new product list from the service endpoint.
    /// </summary>
    /// <param name="session">A session associated with this client or null if this is a new client.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">A function to invoke with the results of this request.</param>
    public override IEnumerator GetProductListAvailable(SessionId session, bool blockUntilComplete, Action<BackendImpl.GetProductListAvailableResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Send the request up to the server using our RESTful backend infrastructure
        HttpRequest.Param[] parameters = new HttpRequest.Param[]
        {
        };
        // true here suppresses the no-internet error popup for this availability check.
        Get(session, "product_update_available", Headers.Full, parameters, OnlineDefines.HTTPGetTimeoutSeconds, true,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendImpl.GetProductListAvailableResponse response = new BackendImpl.GetProductListAvailableResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Purchase given product with the given virtual currency.
    /// </summary>
    /// <param name="productId">The product to buy.</param>
    /// <param name="callback">An invokable closure to deliver the results to after the request comes back from the server.</param>
    /// <returns>Enumerated response whether this call succeeded or failed on the server.</returns>
    public override IEnumerator PurchaseProduct(ProductId productId, int quantity, VirtualCurrency costType, SessionId session, bool blockUntilComplete, System.Action<BackendPurchaseResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Request the specific product specified
        var productParams = new Dictionary<string, object>();

        string productIdStr = productId.ToString();
        // Everything after the last '.' is treated as a suffix. For "pack01.3" with gold,
        // product_id is "pack01" and cost_name is "gold.3". If there is no '.', index is -1:
        // the non-recipe branch keeps the whole id as product_id, and
        // cost_name carries the whole id.
        int index = productIdStr.LastIndexOf('.');

        // remove quantity suffix if present
        if (costType == VirtualCurrency.recipe)
        {
            // A recipe purchase keeps the full id, suffix included, as product_id, while cost_name
            // still takes the text after the last '.'.
            productParams["product_id"] = productIdStr;
        }
        else
        {
            productParams["product_id"] = index >= 0 ? productIdStr.Substring(0, index) : productIdStr;
        }

        productParams["quantity"] = quantity;

        // specify the cost type. gold, recipe, gem

        productParams["cost_name"] = string.Format("{0}.{1}", costType, productIdStr.Substring(index+1));

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(productParams);

        // Send our request on its way
        Post(session, "purchase_product", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendPurchaseResponse response = new BackendPurchaseResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Redeem given coupon with given id.
    /// </summary>
    /// <param name="couponId">The coupon with the rewards to redeem for the player.</param>
    /// <param name="blockUntilComplete">Set to true if you want to spin while the function waits for a response from the server.</param>
    /// <param name="callback">An invokable closure to deliver the results to after the request comes back from the server.</param>
    /// <returns>Enumerated response whether this call succeeded or failed on the server.</returns>
    public override IEnumerator RedeemCoupon(string couponId, SessionId session, bool blockUntilComplete, System.Action<BackendPurchaseResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Request the specific product specified
        var productParams = new Dictionary<string, object>();
        productParams["coupon_id"] = couponId;

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(productParams);

        // Send our request on its way
        Post(session, "redeem_coupon", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendPurchaseResponse response = new BackendPurchaseResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Redeem purchased product receipt from the store.
    /// </summary>
    /// <param name="receipt">A string specfic to a store we can use with them to confirm a purchase of an item happened after a player purchases it.</param>
    /// <param name="productId">The product id we associate with this transaction.</param>
    /// <param name="callback">An invokable closure to deliver the results to after the request comes back from the server.</param>
    /// <returns>Enumerated response whether this call succeeded or failed on the server.</returns>
    public override IEnumerator RedeemProduct(string receipt, ProductId productId, SessionId session, bool blockUntilComplete, System.Action<BackendPurchaseResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var productParams = new Dictionary<string, object>();
        productParams["receipt_data"] = receipt;
        productParams["product_id"] = productId.ToString();
        // NotifyOn supplies the network value that goes with the receipt.
        productParams["network"] = GameSession.NotifyOn.ToString();

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(productParams);

        // Send our request on its way
        Post(session, "redeem_product", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Convert the output from the server to an object
                BackendPurchaseResponse response = new BackendPurchaseResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override IEnumerator SetClientValue(string key, int value, SessionId session, bool blockUntilComplete, System.Action<BackendPurchaseResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var clientValueParams = new Dictionary<string, object>();
        clientValueParams["value"] = value;
        clientValueParams["value_name"] = key;

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(clientValueParams);

        // Send our request on its way
        Post(session, "set_client_value", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (responseText, error) =>
            {
                // Convert the output from the server to an object
                BackendPurchaseResponse response = new BackendPurchaseResponse(responseText, error);

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override IEnumerator ClearNotifications(SessionId session, bool blockUntilComplete, Action<JsonResponse> callback)
    {
        bool serverTransactionComplete = false;

        // Hook up our variables to the api
        var productParams = new Dictionary<string, object>();

        // Write the properties out into a string builder for json processing
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.Write(productParams);

        // Send our request on its way
        Post(session, "clear_notifications", Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                JsonResponse response = new JsonResponse(responseText, error);

                if (response.Success == true)
                {
                    // The badge count is reset only when the server confirms success. A failure is
                    // logged and the count is left as it was.
                    GameSession.SetNotificationBadgeCount(0);
                }
                else
                {
                    Debug.LogError("ClearNotifications returned a failure.");
                }

                // Invoke the callback they passed to us and let them know the result of their request
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override IEnumerator Acknowledge(SessionId session, string ackToken, bool blockUntilComplete, System.Action<JsonResponse> callback)
    {
        // An empty or null token sends nothing, and the callback is never invoked.
        if (string.IsNullOrEmpty(ackToken) == false)
        {
            bool serverTransactionComplete = false;

            // Hook up our variables to the api
            var productParams = new Dictionary<string, object>();

            // Write the properties out into a string builder for json processing
            StringBuilder sb = new StringBuilder();
            JsonWriter jsonWriter = new JsonWriter(sb);
            jsonWriter.Write(productParams);

            // Send our request on its way
            Post(session, string.Format("ack/{0}", ackToken), Headers.Full, null, sb.ToString(), OnlineDefines.HTTPGetTimeoutSeconds, false,
                (string responseText, BackendError error) =>
                {
                    JsonResponse response = new JsonResponse(responseText, error);

                    // Invoke the callback they passed to us and let them know the result of their request
                    if (callback != null)
                    {
                        callback(response);
                    }

                    // Flip the flag on our iterator so we can say that the server call has finished
                    serverTransactionComplete = true;

                    return response;
                });

            // If blocking, wait for the server transaction to complete before returning
            if (blockUntilComplete == true)
            {
                while (serverTransactionComplete == false)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }

    #endregion  // TeldeTorBackend methods

    #region Other private methods

    /// <summary>
    /// Subscribe to various custom metrics, tracking them with the Metric Manager.
    /// </summary>
    private static void UpdateCustomMetrics(BackendPublicProfile profile)
    {
        // A null profile leaves every metric unchanged.
        if (profile != null)
        {
            MetricsManager.SetCustomMetric(CustomMetric.GemBalance, profile.Gems);
            MetricsManager.SetCustomMetric(CustomMetric.GoldBalance, profile.Gold);
            // Games played is wins plus losses, and plus/minus is wins minus losses. For example,
            // 7 wins and 3 losses give 10 and 4.
            MetricsManager.SetCustomMetric(CustomMetric.GamesPlayed, profile.Wins + profile.Losses);
            MetricsManager.SetCustomMetric(CustomMetric.PlusMinus, profile.Wins - profile.Losses);
        }
    }

    #endregion  // Other private methods

    public override IEnumerator DebugForceFailure(string method, int failureValue, SessionId session, bool blockUntilComplete, Action<DebugForceFailureResponse> callback)
    {
        bool serverTransactionComplete = false;

        HttpRequest.Param[] parameters = new HttpRequest.Param[]
        {
            new HttpRequest.Param("failure_code", failureValue.ToString()),
        };

        // method is used directly as the resource, so it is what gets signed and requested.
        Get(session, method, Headers.Full, parameters, OnlineDefines.HTTPGetTimeoutSeconds, false,
            (string responseText, BackendError error) =>
            {
                // Invoke the callback they passed to us and let them know the result of their request
                DebugForceFailureResponse response = new DebugForceFailureResponse(responseText, error);
                callback(response);

                // Flip the flag on our iterator so we can say that the server call has finished
                serverTransactionComplete = true;

                return response;
            });

        // If blocking, wait for the server transaction to complete before returning
        if (blockUntilComplete == true)
        {
            while (serverTransactionComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
