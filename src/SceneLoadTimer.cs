/*
 * Times scene loads as a singleton that survives scene changes. OnLevelLoad starts a Stopwatch
 * keyed by scene index, and Unity's OnLevelWasLoaded stops and removes it. Any later copy destroys
 * itself in Awake because the static m_exists flag is already set.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

public class SceneLoadTimer : Singleton<SceneLoadTimer> {
	
	private static bool m_exists = false;
	
	public void Awake() {
		if(m_exists) {
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
		else {
			InitializeSingletonInstance(this);
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			
			m_exists = true;
		}
	}
	
	private Dictionary<int, Stopwatch> m_timers = new Dictionary<int, Stopwatch>();
	public void OnLevelLoad(int index) {
		Stopwatch watch = new Stopwatch();
		watch.Start();
		
		// Assigning by index replaces any timer already running for the same scene index.
		m_timers[index] = watch;
	}
	
	public void OnLevelWasLoaded(int index) {
		if(!m_exists) {
			return;
		}
		
		Stopwatch watch;
		if(m_timers.TryGetValue(index, out watch))
		{
			watch.Stop();
			m_timers.Remove(index);
		}
	}
}
