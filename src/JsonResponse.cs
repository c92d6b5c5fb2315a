/*
 * Parses a successful HTTP response body as a JSON object into Payload, downgrading the response
 * to ParsingFailed with the exception message when parsing throws.
 */
using System;
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine;

public class JsonResponse : HttpResponse
{
    internal JsonResponse()
        : this(null, BackendError.Unknown)
    { ; }

    public JsonResponse(string content, BackendError error)
        : base(content, error)
    {
        Payload = null;
        // Failed responses and null content skip parsing and keep a null Payload with their
        // original error.
        if (base.Success && Content != null)
        {
            try
            {
                var reader = new JsonFx.Json.JsonReader(Content);
                var payload = reader.Deserialize<Dictionary<string, object>>();
                Payload = payload;
                SetError(BackendError.None, null);
            }
            catch (Exception e)
            {
                Payload = null;
                SetError(BackendError.ParsingFailed, e.Message);
            }
        }
    }

    public Dictionary<string, object> Payload { get; protected set; }

    public string GetPayloadString(string label)
    {
        string Ret = null;
        object tmpObj = null;
        // Returns null for an empty label, a missing key or a null value; otherwise the value's
        // ToString().
        if (!string.IsNullOrEmpty(label) && (Payload != null) && Payload.TryGetValue(label, out tmpObj) && tmpObj != null)
        {
            Ret = tmpObj.ToString();
        }
        return Ret;
    }
}
