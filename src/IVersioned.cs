/// <summary>
/// Contract returning a boolean and handing a version number back through an out parameter.
/// </summary>
public interface IVersioned
{
	bool IsVersioned(out int version);
}
