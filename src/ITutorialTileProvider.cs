/// <summary>
/// Marks steps that target one tile of the board.
/// </summary>
public interface ITutorialTileProvider
{
}
