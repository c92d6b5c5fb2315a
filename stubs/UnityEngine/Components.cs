// Stand-in for the Unity engine: rendering, audio, animation, particles, physics, input, GUI and social parts.
// They keep the values set on them and do nothing else (headless).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>
	/// These parts keep what is set on them. Time-based state, such as whether audio is playing or
	/// how far an animation state has run, is worked out from Time.time when it is read. The camera
	/// converts between world, viewport and screen points with pinhole or orthographic math over
	/// Screen's size.
	/// </summary>
	public class Shader : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		internal Material() { }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		T Get<T>(string n, T d) => m_Props.TryGetValue(n, out object v) && v is T t ? t : d;
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetColor(string n, Color c) => m_Props[n] = c;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetFloat(string n, float v) => m_Props[n] = v;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public void SetTexture(string n, Texture t) => m_Props[n] = t;
		public void SetTextureOffset(string n, Vector2 o) => m_Props[n + "_Offset"] = o;
	}

	public class Mesh : Object
	{
		int[][] m_Sub = { new int[0] };
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get => m_Sub.SelectMany(s => s).ToArray(); set => m_Sub = new[] { value }; }
		public int subMeshCount { get => m_Sub.Length; set => Array.Resize(ref m_Sub, value); }
		public Bounds bounds { get; set; }
		public int[] GetTriangles(int s) => m_Sub[s] ?? new int[0];
		/// <summary>
		/// Unlike Unity, which computes normals from the triangles, this gives one zero vector per
		/// vertex.
		/// </summary>
		public void RecalculateNormals() => normals = new Vector3[vertices.Length];
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
		/// <summary>
		/// Unlike Unity, which gives the renderer's own copy of the shared mesh on first access,
		/// this returns the shared mesh itself and creates a new one only when none is set.
		/// </summary>
		public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = { new Material() };
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		/// <summary>
		/// Unlike Unity, where reading material gives this renderer its own copy, the first
		/// material is returned as is, so changing it changes every holder of that material.
		/// </summary>
		public Material material { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => m_Materials = new[] { value }; }
		public Material[] materials { get => m_Materials; set => m_Materials = value ?? new Material[0]; }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public bool autodestruct { get; set; } }

	public class ParticleSystem : Component
	{
		bool m_Playing;
		public bool enableEmission { get; set; } = true;
		public void Play() => m_Playing = true;
		public void Stop() => m_Playing = false;
		public void Clear() { }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1;
		public Color color { get; set; } = Color.white;
	}

	public class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1;
	}

	/// <summary>A camera with the pinhole projection math; it renders nothing.</summary>
	public class Camera : Behaviour
	{
		public static Camera main => Engine.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
		/// <summary>
		/// Unlike Unity, where current is the camera now rendering and is null otherwise, this
		/// always returns main.
		/// </summary>
		public static Camera current => main;
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float aspect { get; set; } = (float)Screen.width / Screen.height;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

		Vector2 HalfSize(float dist)
		{
			float h = orthographic ? orthographicSize : dist * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = HalfSize(l.z);
			return new Vector3(h.x == 0 ? 0.5f : 0.5f + l.x / h.x * 0.5f, h.y == 0 ? 0.5f : 0.5f + l.y / h.y * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = HalfSize(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * h.x, (v.y - 0.5f) * 2 * h.y, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		float m_StartedAt = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		/// <summary>Playing from Play until the clip's length has passed (forever when looping).</summary>
		public bool isPlaying => m_StartedAt >= 0 && clip != null && (loop || Time.time - m_StartedAt < clip.length);
		public void Play() => m_StartedAt = Time.time;
		/// <summary>
		/// Unlike Unity, nothing is played, and isPlaying is not affected.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float v) { }
		public void Stop() => m_StartedAt = -1;
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationEvent
	{
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
	}

	/// <summary>A curve through its keys (Hermite segments).</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve() { }
		public int length => keys.Length;
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t > b.time) continue;
				float dt = b.time - a.time, s = dt == 0 ? 0 : (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	[Serializable]
	public class AnimationState
	{
		internal bool m_Playing;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public int layer { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public WrapMode wrapMode { get; set; }
		public float length => clip != null ? clip.length : 0;
	}

	/// <summary>Keeps clips and their states; a played state advances its time each frame and stops at the clip's end unless looping.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { Tick(); return m_States.Any(s => s.m_Playing); } }
		public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() => m_States.ToList().GetEnumerator();
		float m_TickedAt;

		void Tick()
		{
			float dt = Time.time - m_TickedAt;
			m_TickedAt = Time.time;
			foreach (AnimationState s in m_States.Where(s => s.m_Playing))
			{
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip?.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
				if (s.time >= s.length && w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever) s.m_Playing = false;
			}
		}
		public void AddClip(AnimationClip c, string n)
		{
			RemoveClip(n);
			m_States.Add(new AnimationState { clip = c, name = n });
		}
		public void RemoveClip(string n) => m_States.RemoveAll(s => s.name == n);
		public AnimationClip GetClip(string n) => this[n]?.clip;
		public bool IsPlaying(string n) { Tick(); return this[n]?.m_Playing ?? false; }
		public bool Play() => clip != null ? Play(clip.name) : m_States.Count > 0 && Play(m_States[0].name);
		public bool Play(PlayMode mode) => Play();
		public bool Play(string n) => Play(n, PlayMode.StopSameLayer);
		public bool Play(string n, PlayMode mode)
		{
			Tick();
			AnimationState st = this[n];
			if (st == null && clip != null && clip.name == n) AddClip(clip, n);
			st = this[n];
			if (st == null) return false;
			foreach (AnimationState o in m_States.Where(o => o != st && (mode == PlayMode.StopAll || o.layer == st.layer))) o.m_Playing = false;
			st.time = 0;
			st.m_Playing = true;
			return true;
		}
		/// <summary>
		/// Unlike Unity, there is no fade: the state starts at once, as Play does.
		/// </summary>
		public void CrossFade(string n) => Play(n);
		public void CrossFade(string n, float fade) => Play(n);
		public AnimationState PlayQueued(string n) => PlayQueued(n, QueueMode.CompleteOthers);
		public AnimationState PlayQueued(string n, QueueMode q)
		{
			// Unity queues a copy to start when the others finish. Here, while any state is
			// playing, a CompleteOthers request starts nothing and returns the existing state, or
			// null if there is no clip of that name.
			if (q == QueueMode.PlayNow || !isPlaying) Play(n);
			return this[n];
		}
		public void Stop() { foreach (AnimationState s in m_States) { s.m_Playing = false; s.time = 0; } }
		public void Stop(string n) { AnimationState s = this[n]; if (s != null) { s.m_Playing = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0; }
		public void Sample() { }
	}

	public class Animator : Behaviour
	{
		public void Play(string s) { }
		public void Play(int h) { }
	}

	// ---- physics (nothing is ever hit) ----

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider { public Vector3 size { get; set; } = Vector3.one; public Vector3 center { get; set; } }
	public class SphereCollider : Collider { public Vector3 center { get; set; } }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, float distance) => false;
	}

	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		/// <summary>
		/// Only the built-in layer names are known here, so Unity layers defined in the project
		/// give -1.
		/// </summary>
		public static int NameToLayer(string n) => Array.IndexOf(s_Names, n);
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject root) { }
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 c, string n, bool allowScaling) { }
	}

	// ---- input (no device: the host may set touches) ----

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	public static class Input
	{
		/// <summary>Touches the host sets for the coming frames.</summary>
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int i) => touches[i];
		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyDown(KeyCode k) => false;
		public static bool GetKeyDown(string k) => false;
		public static bool GetMouseButtonDown(int b) => false;
	}

	// ---- immediate-mode GUI (draws nothing) ----

	public class Font : Object
	{
	}

	public class GUIContent
	{
		public string text { get; set; }
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		public Font font { get; set; }
		public int fontSize { get; set; }
		/// <summary>
		/// Unlike Unity, which measures with the font, the size is estimated at 0.6 of the font
		/// size per character, using 12 when fontSize is 0. For example, "abc" at fontSize 0 gives
		/// 3 × 12 × 0.6 = 21.6 by 12.
		/// </summary>
		public Vector2 CalcSize(GUIContent c) => new Vector2((c.text ?? "").Length * (fontSize > 0 ? fontSize : 12) * 0.6f, fontSize > 0 ? fontSize : 12);
	}

	public static class GUI
	{
		public static void Label(Rect r, string t) { }
		public static void Label(Rect r, GUIContent c) { }
	}

	public static class GUIUtility
	{
		public static Vector2 ScreenToGUIPoint(Vector2 p) => p;
	}

	// ---- social ----

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalSocialPlatform();
		public static ILocalUser localUser => Active.localUser;
		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
		public static void ReportProgress(string id, double progress, Action<bool> callback) => Active.ReportProgress(id, progress, callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
	}

	/// <summary>The platform when no service is set: never signed in.</summary>
	internal sealed class LocalSocialPlatform : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser => this;
		public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
		public void ReportProgress(string id, double progress, Action<bool> callback) => callback?.Invoke(false);
		public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
		public void ShowAchievementsUI() { }
		public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		public bool authenticated => false;
		public string userName => "";
		public string id => "";
		public Texture2D image => null;
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadAchievements(Action<IAchievement[]> callback);
		void ReportProgress(string id, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
	}
}
