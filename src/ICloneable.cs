/// <summary>
/// A typed deep copy; see Util.SafeClone and Util.CloneArrayOf.
/// </summary>
public interface ICloneable<T>
{
	T Clone();
}
