/// <summary>
/// Contract with a single parameterless check returning whether the implementer is valid.
/// </summary>
public interface IValidatable 
{
	bool Valid();
}
