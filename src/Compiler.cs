/// <summary>
/// Marks a value as deliberately unused, which quiets the compiler's warnings about it.
/// </summary>
public static class Compiler
{
	public static void Unused(object value)
	{
	}
}
