/// <summary>
/// An object that both writes itself out and reads itself back in the same form.
/// </summary>
public interface IFullyEncodable : IEncodable, IDecodable
{
}
