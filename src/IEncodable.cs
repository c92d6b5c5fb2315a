/// <summary>
/// Contract for versioned types that write their state to a NetworkEncoder.
/// </summary>
public interface IEncodable : IVersioned
{
    void Encode(NetworkEncoder encoder);
}
