/// <summary>
/// Base class for responses to TeldeTor Game methods.
/// </summary>
public class BackendGameResponseBase : BackendResponse, IValidatable, IDecodable, IVersioned
{
    public const string OK = "OK";
    public const string OK_UpToDate = "OK_UpToDate";

    // Properties
    public string Outcome;
    public BackendGameHeader GameHeader;
    
    /// <summary>
    /// The base constructor has already swapped Payload for the inner "p" dictionary, so decoding
    /// starts at the game fields. A failed or version-mismatched response stays undecoded.
    /// </summary>
    protected BackendGameResponseBase(string content, BackendError error, int protocolVersion)
        : base(content, error, protocolVersion)
    {
        if (Success && (null != Payload))
        {
            JsonDecoder decoder = new JsonDecoder(Payload);
            Decode(decoder);
        }
    }
    
    /// <summary>
    /// OK_UpToDate passes without any header, while OK also needs a header whose own Valid holds;
    /// any other outcome fails.
    /// </summary>
    bool IValidatable.Valid()
    {
        bool valid =
                (OK_UpToDate == Outcome ||
                 (OK == Outcome && null != GameHeader && GameHeader.Valid())) &&
                 !string.IsNullOrEmpty(Outcome);

        return valid;
    }

    public virtual void Decode(NetworkDecoder decoder)
    {
        Outcome = decoder.ReadString("outcome");
        string headerName = "game_header";
        // At protocol version 1 the header is read from "game_headers" instead of "game_header".
        if (Version == 1)
        {
            headerName = "game_headers";
        }
        GameHeader = decoder.Read<BackendGameHeader>(headerName);
    }
}
