/// <summary>
/// Marks a behaviour whose coroutines keep running when SceneLoader stops all coroutines before a
/// level load.
/// </summary>
public interface IDoNotStopCoroutinesOnLevelLoad
{
}
