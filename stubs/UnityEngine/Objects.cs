// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		internal bool m_Destroyed;
		internal int m_Id = ++s_NextId;
		internal string m_Name = "";
		/// <summary>A component's name is its GameObject's name.</summary>
		public string name
		{
			get => this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
			set
			{
				if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value;
				else m_Name = value;
			}
		}

		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && m_Destroyed;
		public override int GetHashCode() => m_Id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			return !la && !lb || la && lb && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public static Object Instantiate(Object original) => Engine.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
		public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyObject(Object obj) => Engine.Destroy(obj, 0);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>
		/// The flag is ignored here and the object is destroyed either way; Unity refuses to
		/// destroy an asset through DestroyImmediate unless allowDestroyingAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type).ToArray();
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_KeepOnLoad;
		/// <summary>Loaded prefabs are templates: never in the scene, never awake.</summary>
		internal bool m_Template;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool template)
		{
			this.name = name;
			m_Template = template;
			m_Components.Add(new Transform { m_GameObject = this });
			if (!template) Engine.s_Objects.Add(this);
		}

		public Transform transform => (Transform)m_Components[0];
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);
		internal bool Live => !m_Template && !m_Destroyed && activeInHierarchy;
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Engine.FindType(className));
		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return null;
			Component c = (Component)Activator.CreateInstance(t, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Engine.Refresh(c);
			return c;
		}

		public Component GetComponent(Type t) => m_Components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.m_Destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => m_Components.FirstOrDefault(c => c.GetType().Name == type && !c.m_Destroyed);
		public Component[] GetComponents(Type t) => m_Components.Where(c => t.IsInstanceOfType(c) && !c.m_Destroyed).ToArray();
		public T[] GetComponents<T>() => m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray();
		public Component GetComponentInChildren(Type t) => GetComponentsInChildren(t, false).FirstOrDefault();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type t) => GetComponentsInChildren(t, false);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) =>
			transform.Walk(includeInactive).SelectMany(x => x.gameObject.GetComponents(t)).ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

		public void SendMessage(string m) => SendMessage(m, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, object v) => SendMessage(m, v, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);
		public void SendMessage(string m, object v, SendMessageOptions o) => Engine.Send(new[] { this }, m, v, o);
		public void BroadcastMessage(string m) => BroadcastMessage(m, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string m, object v) => BroadcastMessage(m, v, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string m, SendMessageOptions o) => BroadcastMessage(m, null, o);
		public void BroadcastMessage(string m, object v, SendMessageOptions o) =>
			Engine.Send(transform.Walk().Select(t => t.gameObject), m, v, o);
		/// <summary>
		/// The body is empty in this stub, so the object's pose never changes; Unity samples the
		/// clip at the given time and applies its curves to the object.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time) { }

		public static GameObject Find(string name)
		{
			bool path = name.Contains('/');
			foreach (GameObject go in Engine.s_Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (!path) { if (go.name == name) return go; continue; }
				string n = name.TrimStart('/');
				if (name.StartsWith("/") && go.transform.parent != null) continue;
				Transform root = go.transform, f = null;
				int i = n.IndexOf('/');
				if (root.name == n.Substring(0, i)) f = root.Find(n.Substring(i + 1));
				if (f != null && f.gameObject.activeInHierarchy) return f.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		/// <summary>
		/// A tag that is not defined gives an empty array here, and so null from FindWithTag; Unity
		/// throws a UnityException for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.s_Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// The mesh here is empty except for its name, and every type but Sphere gets a
			// BoxCollider. Unity builds the primitive's real geometry, gives Capsule and Cylinder
			// a CapsuleCollider, and gives Plane and Quad a MeshCollider.
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
			go.AddComponent<MeshRenderer>();
			go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
			return go;
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Light light => GetComponent<Light>();
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

		public Component GetComponent(Type t) => m_GameObject.GetComponent(t);
		public Component GetComponent(string t) => m_GameObject.GetComponent(t);
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type t) => m_GameObject.GetComponentsInChildren(t, false);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string m) => m_GameObject.SendMessage(m);
		public void SendMessage(string m, object v) => m_GameObject.SendMessage(m, v);
		public void SendMessage(string m, SendMessageOptions o) => m_GameObject.SendMessage(m, o);
		public void SendMessage(string m, object v, SendMessageOptions o) => m_GameObject.SendMessage(m, v, o);
		public void BroadcastMessage(string m, object v) => m_GameObject.BroadcastMessage(m, v);
		public void BroadcastMessage(string m, SendMessageOptions o) => m_GameObject.BroadcastMessage(m, o);
		public void BroadcastMessage(string m, object v, SendMessageOptions o) => m_GameObject.BroadcastMessage(m, v, o);

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Light light => GetComponent<Light>();
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.Refresh(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnabled;
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_MethodName == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.m_Root == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type t)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(t, true);
			Engine.Call(so, "Awake");
			Engine.Call(so, "OnEnable");
			return so;
		}
		public static ScriptableObject CreateInstance(string className) => CreateInstance(Engine.FindType(className));
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1, m_Type2;
		/// <summary>
		/// Only the one-type constructor exists in this stub, so m_Type1 and m_Type2 stay null and
		/// AddComponent only ever adds m_Type0; Unity also has constructors that take two and three
		/// types.
		/// </summary>
		public RequireComponent(Type t) { m_Type0 = t; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
