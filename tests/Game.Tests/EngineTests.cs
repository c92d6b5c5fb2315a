using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The engine stand-in rules the game rides on.</summary>
public class EngineTests
{
	public class Waiter : MonoBehaviour
	{
		public int m_resumedAt = -1;
		public GameObject m_child;
		public Holder m_holder;
		public int m_count;

		public IEnumerator WaitOneSecond()
		{
			yield return new WaitForSeconds(1f);
			m_resumedAt = Time.frameCount;
		}
	}

	public class Holder : MonoBehaviour
	{
		public Waiter m_owner;
	}

	[Fact]
	public void CoroutineWaitForSecondsResumesAfterTheRightFrames()
	{
		EngineHost.Reset();
		EngineHost.FrameDelta = 0.1f;
		Waiter w = new GameObject("w").AddComponent<Waiter>();
		int start = Time.frameCount;
		w.StartCoroutine(w.WaitOneSecond());
		EngineHost.RunUntil(() => w.m_resumedAt >= 0, 100);
		EngineHost.FrameDelta = 1f / 30f;
		Assert.Equal(10, w.m_resumedAt - start);
	}

	[Fact]
	public void InstantiateCopiesTreeAndRemapsInnerReferences()
	{
		EngineHost.Reset();
		GameObject root = new GameObject("root");
		GameObject child = new GameObject("child");
		child.transform.parent = root.transform;
		Waiter w = root.AddComponent<Waiter>();
		Holder h = child.AddComponent<Holder>();
		w.m_child = child;
		w.m_holder = h;
		w.m_count = 5;
		h.m_owner = w;
		GameObject copy = (GameObject)Object.Instantiate(root);
		Waiter cw = copy.GetComponent<Waiter>();
		Assert.Equal(5, cw.m_count);
		Assert.NotSame(child, cw.m_child);
		Assert.Same(copy.transform, cw.m_child.transform.parent);
		Assert.Same(cw, cw.m_holder.m_owner);
	}

	[Fact]
	public void DestroyedObjectEqualsNullAfterTheFrame()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("doomed");
		Object.Destroy(go);
		Assert.True(go != null);
		EngineHost.Step();
		Assert.True(go == null);
		Assert.Null(GameObject.Find("doomed"));
	}

	[Fact]
	public void PrefabLoadsWithComponentsAndFieldValues()
	{
		EngineHost.Reset();
		string data = Path.Combine(Path.GetTempPath(), "engine-tests-" + System.Guid.NewGuid().ToString("N"));
		EngineHost.Initialize(data);
		File.WriteAllText(Path.Combine(data, "Resources", "Thing.prefab"),
			"{\"name\":\"Thing\",\"components\":[{\"type\":\"EngineTests+Waiter\",\"fields\":{\"m_count\":7,\"m_child\":{\"ref\":\"Kid\"},\"m_holder\":{\"ref\":\"Kid\"}}}]," +
			"\"children\":[{\"name\":\"Kid\",\"components\":[{\"type\":\"EngineTests+Holder\",\"fields\":{\"m_owner\":{\"ref\":\"\"}}}]}]}");
		GameObject prefab = (GameObject)Resources.Load("Thing");
		Waiter w = prefab.GetComponent<Waiter>();
		Assert.Equal(7, w.m_count);
		Assert.Equal("Kid", w.m_child.name);
		Assert.Same(w, w.m_holder.m_owner);
		Directory.Delete(data, true);
	}
}
