// Stand-in for the Unity engine: the player loop (frames, message calls, coroutines, invokes, destroy, instantiate, scenes)
// and EngineHost, the face the host program and tests drive it through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>What the host program (and tests) call to run the engine headless.</summary>
	public static class EngineHost
	{
		public static float FrameDelta { get; set; } = 1f / 30f;
		public static bool IsQuitRequested => Engine.s_Quit;
		public static IEnumerable<GameObject> RootObjects => Engine.s_Objects.Where(g => g.transform.parent == null).ToArray();

		public static void Initialize(string dataFolder)
		{
			Engine.s_Data = Path.GetFullPath(dataFolder);
			foreach (string d in new[] { "Resources", "StreamingAssets", "Persistent", "Cache" })
				Directory.CreateDirectory(Path.Combine(Engine.s_Data, d));
		}

		/// <summary>
		/// The device's name lookup: requests to the host name go to the address ("127.0.0.1:5080").
		/// </summary>
		public static void MapHostName(string name, string address) => Network.s_Hosts[name] = address;

		/// <summary>
		/// The device's certificate store: a root the device trusts beside the system's ones.
		/// </summary>
		public static void TrustCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 root)
		{
			lock (Network.s_Trusted) Network.s_Trusted.Add(root);
		}

		public static void RegisterScene(int buildIndex, string name, Action builder) => Engine.s_Scenes[buildIndex] = (name, builder);

		public static void Step() => Engine.Step();

		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		public static void Reset()
		{
			foreach (GameObject go in Engine.s_Objects.ToArray()) Engine.DestroyNow(go);
			Engine.s_Objects.Clear();
			Engine.s_Coroutines.Clear();
			Engine.s_Invokes.Clear();
			Engine.s_Destroys.Clear();
			Engine.s_Scenes.Clear();
			Engine.s_PendingLevel = null;
			Engine.s_Quit = Engine.s_QuitSent = false;
			Engine.s_Level = 0;
			Engine.s_Data = AppContext.BaseDirectory;
			Engine.s_LevelName = "";
			Time.Reset();
			FrameDelta = 1f / 30f;
			PlayerPrefs.s_Prefs = null;
			Resources.s_Cache.Clear();
			AssetBundle.s_Loaded.Clear();
			Network.s_Hosts.Clear();
			lock (Network.s_Trusted) Network.s_Trusted.Clear();
			Application.Reset();
			Input.touches = new Touch[0];
			Social.Active = new LocalSocialPlatform();
		}
	}

	internal static class Engine
	{
		/// <summary>The data folder; until the host sets one, the program's folder (where Resources are copied).</summary>
		internal static string s_Data = AppContext.BaseDirectory;
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly Dictionary<int, (string name, Action builder)> s_Scenes = new Dictionary<int, (string, Action)>();
		internal static (int index, bool additive, AsyncOperation op)? s_PendingLevel;
		internal static int s_Level;
		internal static string s_LevelName = "";
		internal static bool s_Quit, s_QuitSent;
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (s_Types.TryGetValue(name, out Type t)) return t;
			if (s_Types.Count == 0)
			{
				try { Assembly.Load("Game"); } catch (IOException) { }
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return s_Types[name] = t;
			}
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name, object arg) => FindMethod(type, name, arg != null);
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (s_Methods.TryGetValue((type, name, withArg), out MethodInfo m)) return m;
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(f).Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).ToArray();
				m = ms.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
			}
			return s_Methods[(type, name, withArg)] = m;
		}

		/// <summary>Calls a message method (any access level) if the object has one; exceptions are logged as Unity does.</summary>
		internal static bool Call(object target, string name, object arg = null) => Call(target, FindMethod(target.GetType(), name, arg), arg);
		static bool Call(object target, MethodInfo m, object arg)
		{
			if (m == null) return false;
			try
			{
				object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions o)
		{
			bool found = false;
			foreach (GameObject go in targets.Where(g => g.Live).ToArray())
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour && !c.m_Destroyed)
						found |= Call(c, name, value);
			if (!found && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(string name, object arg = null)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.m_Destroyed && mb.m_GameObject.Live) Call(mb, name, arg);
		}

		static MonoBehaviour[] Behaviours() => s_Objects.ToArray().SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToArray();

		internal static IEnumerable<Object> FindAll(Type type)
		{
			if (typeof(GameObject) == type) return s_Objects.Where(g => g.activeInHierarchy).ToArray();
			return s_Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components)
				.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray();
		}

		/// <summary>Brings Awake/OnEnable/OnDisable up to date after activation, enabling or parenting changed.</summary>
		internal static void Refresh(Object o)
		{
			if (o is GameObject go)
			{
				foreach (Transform t in go.transform.Walk())
					foreach (Component c in t.gameObject.m_Components.ToArray()) Refresh(c);
				return;
			}
			if (!(o is MonoBehaviour mb) || mb.m_Destroyed) return;
			GameObject g = mb.m_GameObject;
			if (g.Live && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			bool want = g.Live && mb.m_Enabled && !mb.m_Destroyed;
			if (want != mb.m_OnEnabled)
			{
				mb.m_OnEnabled = want;
				Call(mb, want ? "OnEnable" : "OnDisable");
			}
			if (!g.Live) StopCoroutines(mb, c => true);
		}

		internal static void Step()
		{
			Time.Advance(EngineHost.FrameDelta);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_OnEnabled && !mb.m_Started && !mb.m_Destroyed)
				{
					mb.m_Started = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_OnEnabled && mb.m_Started && !mb.m_Destroyed) Call(mb, "Update");
			foreach (InvokeEntry i in s_Invokes.ToArray())
			{
				if (i.m_Owner.m_Destroyed) s_Invokes.Remove(i);
				if (i.m_Owner.m_Destroyed || i.m_Time > Time.s_Time + 1e-5) continue;
				if (i.m_Repeat > 0) i.m_Time += i.m_Repeat;
				else s_Invokes.Remove(i);
				Call(i.m_Owner, i.m_Method);
			}
			RunCoroutines(false);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_OnEnabled && mb.m_Started && !mb.m_Destroyed) Call(mb, "LateUpdate");
			RunCoroutines(true);
			foreach (var d in s_Destroys.ToArray())
				if (d.Value <= Time.s_Time + 1e-5)
				{
					s_Destroys.Remove(d);
					DestroyNow(d.Key);
				}
			if (s_PendingLevel != null)
			{
				LoadLevel();
				// What the loaded scene destroyed while waking is gone before its first frame.
				foreach (var d in s_Destroys.Where(d => d.Value <= Time.s_Time + 1e-5).ToArray())
				{
					s_Destroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
			if (s_Quit && !s_QuitSent)
			{
				s_QuitSent = true;
				Broadcast("OnApplicationQuit");
			}
			if (WWW.s_Pending > 0) System.Threading.Thread.Sleep(10);
		}

		static void LoadLevel()
		{
			var (index, additive, op) = s_PendingLevel.Value;
			s_PendingLevel = null;
			if (!additive)
				foreach (GameObject go in s_Objects.ToArray())
					if (go.transform.parent == null && !go.m_KeepOnLoad) DestroyNow(go);
			s_Level = index;
			s_LevelName = s_Scenes[index].name;
			Time.s_LevelLoad = Time.s_Time;
			try { s_Scenes[index].builder?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			if (op != null) op.m_Done = true;
			Broadcast("OnLevelWasLoaded", index);
		}

		internal static void RequestLevel(string name, int index, bool additive, AsyncOperation op = null)
		{
			if (name != null) index = s_Scenes.Where(s => s.Value.name == name).Select(s => s.Key).DefaultIfEmpty(-1).First();
			if (!s_Scenes.ContainsKey(index))
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_PendingLevel = (index, additive, op);
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name = null)
		{
			if (routine == null) return null;
			if (!owner.m_GameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = name };
			c.m_Stack.Push(routine);
			Advance(c);
			if (!c.m_Done) s_Coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_Coroutines.Where(c => c.m_Owner == owner && which(c)).ToArray())
			{
				c.m_Done = true;
				s_Coroutines.Remove(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
			s_Invokes.Add(new InvokeEntry { m_Owner = owner, m_Method = method, m_Time = Time.s_Time + time, m_Repeat = repeat });

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || c.m_Owner.m_Destroyed)
				{
					s_Coroutines.Remove(c);
					continue;
				}
				if (!Ready(c, endOfFrame)) continue;
				Advance(c);
				if (c.m_Done) s_Coroutines.Remove(c);
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (w)
			{
				case WaitForSeconds s: return Time.s_Time + 1e-5 >= c.m_ResumeAt;
				case Coroutine o: return o.m_Done;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount > c.m_Frame;
			}
		}

		static void Advance(Coroutine c)
		{
			while (c.m_Stack.Count > 0)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					moved = false;
					c.m_Stack.Clear();
					break;
				}
				if (!moved)
				{
					c.m_Stack.Pop();
					continue;
				}
				object w = top.Current;
				if (w is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Wait = w;
				c.m_Frame = Time.frameCount;
				if (w is WaitForSeconds s) c.m_ResumeAt = Time.s_Time + s.m_Seconds;
				return;
			}
			c.m_Done = true;
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				Transform[] all = go.transform.Walk().ToArray();
				foreach (Transform t in all)
					foreach (Component c in t.gameObject.m_Components.ToArray()) Kill(c);
				foreach (Transform t in all)
				{
					t.gameObject.m_Destroyed = true;
					s_Objects.Remove(t.gameObject);
				}
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				Kill(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.m_OnEnabled)
				{
					mb.m_OnEnabled = false;
					Call(mb, "OnDisable");
				}
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, x => true);
				s_Invokes.RemoveAll(i => i.m_Owner == mb);
			}
			c.m_Destroyed = true;
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(src.transform, map).gameObject;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from)
				{
					CopyFields(from, pair.Value, map, 0);
					FillDefaults(pair.Value);
				}
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position ?? src.transform.localPosition;
			root.transform.localRotation = rotation ?? src.transform.localRotation;
			Refresh(root);
			return (Object)map[original];
		}

		static Transform CloneTree(Transform src, Dictionary<object, object> map)
		{
			GameObject s = src.gameObject, d = new GameObject(s.name, false);
			d.m_ActiveSelf = s.m_ActiveSelf;
			d.tag = s.tag;
			d.layer = s.layer;
			d.isStatic = s.isStatic;
			map[s] = d;
			map[src] = d.transform;
			d.transform.localPosition = src.localPosition;
			d.transform.localRotation = src.localRotation;
			d.transform.localScale = src.localScale;
			foreach (Component c in s.m_Components.Skip(1))
			{
				if (c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = d;
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
				d.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.m_Children)
			{
				Transform t = CloneTree(ch, map);
				t.m_Parent = d.transform;
				d.transform.m_Children.Add(t);
			}
			return d.transform;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity would serialize (all fields for the engine's own types).</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] r)) return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly;
					if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
						list.Add(f);
				}
			return s_Fields[type] = list.ToArray();
		}

		/// <summary>As Unity's serializer leaves them: no null arrays, lists, strings or serializable class objects.</summary>
		internal static void FillDefaults(object o, int depth = 0)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				Type t = f.FieldType;
				if (f.DeclaringType.Namespace == "UnityEngine" || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
				object v = f.GetValue(o);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract
						&& !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
					else continue;
					f.SetValue(o, v);
				}
				foreach (object e in v is IList l ? l.Cast<object>() : new[] { v })
					if (e != null && !(e is Object) && !(e is string) && e.GetType().IsClass && e.GetType().IsDefined(typeof(SerializableAttribute), false)) FillDefaults(e, depth + 1);
			}
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object v = f.GetValue(from);
				if (v is IDictionary && f.DeclaringType.Namespace == "UnityEngine") f.SetValue(to, Activator.CreateInstance(v.GetType(), v));
				else if (CopyValue(ref v, f.FieldType, map, depth)) f.SetValue(to, v);
			}
		}

		static bool CopyValue(ref object v, Type type, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || type.IsPrimitive || type.IsEnum) return true;
			if (v is Object o)
			{
				if (map.TryGetValue(o, out object m)) v = m;
				return true;
			}
			if (type.IsValueType) return true;
			if (depth > 7) return false;
			if (v is Array a)
			{
				Type et = a.GetType().GetElementType();
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = a.GetValue(i);
					if (CopyValue(ref e, et, map, depth + 1)) n.SetValue(e, i);
				}
				v = n;
				return true;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				IList n = (IList)Activator.CreateInstance(vt);
				foreach (object x in (IList)v)
				{
					object e = x;
					if (CopyValue(ref e, et, map, depth + 1)) n.Add(e);
				}
				v = n;
				return true;
			}
			if (!vt.IsDefined(typeof(SerializableAttribute), false) || v is Delegate || v is IDictionary) return false;
			object c = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
			CopyFields(v, c, map, depth + 1);
			v = c;
			return true;
		}
	}

	internal sealed class InvokeEntry
	{
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal double m_Time;
		internal float m_Repeat;
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_Frame;
		internal double m_ResumeAt;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone => m_Done;
	}

	public static class Time
	{
		internal static double s_Time, s_Real, s_LevelLoad;
		static float s_Delta;
		static int s_Frame;
		public static float time => (float)s_Time;
		public static float deltaTime => s_Delta;
		/// <summary>
		/// Gives the last frame's delta unchanged, so it always equals deltaTime in this stub,
		/// unlike Unity, where smoothDeltaTime is a smoothed value over recent frames.
		/// </summary>
		public static float smoothDeltaTime => s_Delta;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount => s_Frame;
		public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoad);
		/// <summary>
		/// Sums the fixed FrameDelta of every step instead of reading the wall clock, unlike Unity.
		/// After 90 steps at the default 1/30 it reads 3 seconds, however long those steps really
		/// took.
		/// </summary>
		public static float realtimeSinceStartup => (float)s_Real;

		/// <summary>
		/// Each step moves time by the host's fixed FrameDelta, so deltaTime stays constant at
		/// FrameDelta times timeScale. Unity instead measures the real time between frames.
		/// </summary>
		internal static void Advance(float dt)
		{
			s_Delta = dt * timeScale;
			s_Time += s_Delta;
			s_Real += dt;
			s_Frame++;
		}

		internal static void Reset()
		{
			s_Time = s_Real = s_LevelLoad = 0;
			s_Delta = 0;
			s_Frame = 0;
			timeScale = 1f;
		}
	}
}
