/// <summary>
/// Contract for versioned types that fill their state from a NetworkDecoder.
/// </summary>
public interface IDecodable : IVersioned
{
    void Decode(NetworkDecoder decoder);
}
