using UnityEngine;

/// <summary>
/// Base for the scene managers reached as Singleton&lt;T&gt;.Instance. Each registers itself in Awake;
/// nothing is created on demand, so Instance is null (in Unity's sense) until one has, and again
/// once it is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;

	public static T Instance
	{
		get { return m_instance; }
	}

	/// <summary>
	/// True while a registered instance is alive.
	/// </summary>
	public static bool Initialized()
	{
		return m_instance != null;
	}

	protected void InitializeSingletonInstance(T instance)
	{
		m_instance = instance;
	}
}
