// Stand-in for the Unity engine: assets (Resources, AssetBundle, TextAsset, Texture2D) read as plain files from the data folder.
// .txt/.json/.bytes -> TextAsset; .prefab (JSON tree) -> GameObject template; .asset (JSON) -> ScriptableObject;
// .png/.jpg -> Texture2D; missing art -> blank placeholder. An asset bundle is a ZIP of such files (mainAsset = first entry).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Resources.Load matches the path's folders without regard to case. Among files named like the
	/// last part, it takes the one whose extension kind best fits the requested type.
	/// AssetFile.Rank gives text 0, prefab 1, asset 2, image 3, and 9 for no fit. For example,
	/// Load("ui/logo", typeof(Texture2D)) with logo.txt and logo.png picks the png, while
	/// typeof(Object) picks the txt. Results are cached per file and returned through As, which
	/// yields a prefab's component when a component type is asked. A reference inside a bundle's
	/// prefab or .asset resolves in that bundle first, then in other loaded bundles, then in
	/// Resources.
	/// </summary>
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
		public byte[] bytes => m_Bytes;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static string Root => Path.Combine(Engine.s_Data, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type)
		{
			string dir = Root, stem = Path.GetFileName(path), file = null;
			EnumerationOptions any = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive };
			foreach (string part in path.Split('/').SkipLast(1))
				dir = dir == null || !Directory.Exists(dir) ? null : Directory.GetDirectories(dir, part, any).FirstOrDefault();
			if (dir != null && Directory.Exists(dir))
				file = Directory.GetFiles(dir, stem + ".*", any).OrderBy(f => AssetFile.Rank(f, type)).FirstOrDefault(f => AssetFile.Rank(f, type) < 9);
			string key = file ?? path + "|" + type.Name;
			if (!s_Cache.TryGetValue(key, out Object o) || !o)
				o = s_Cache[key] = file != null ? AssetFile.Load(stem, Path.GetExtension(file), () => File.ReadAllBytes(file), Resolve) : AssetFile.Placeholder(stem, type);
			return AssetFile.As(o, type);
		}
		/// <summary>
		/// Unlike Unity, nothing is freed here, and the asset stays in the cache.
		/// </summary>
		public static void UnloadAsset(Object o) { }
		/// <summary>The loaded assets (of Resources and of the loaded bundles) of the type.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type) => s_Cache.Values.Concat(AssetBundle.s_Loaded.SelectMany(b => b.m_Loaded.Values))
			.Select(o => AssetFile.As(o, type)).Where(o => o != null).ToArray();
		internal static Object Resolve(string path, Type type) => Load(path.StartsWith("Resources/") ? path.Substring(10) : path, type);
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>();
		internal readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
		/// <summary>The bundles loaded so far: a reference another bundle's asset resolves in them, as a dependency does.</summary>
		internal static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		string m_First;

		internal static AssetBundle FromBytes(byte[] data)
		{
			try
			{
				AssetBundle b = new AssetBundle();
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name.Length > 0))
					{
						using MemoryStream ms = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(ms);
						b.m_Files[e.FullName] = ms.ToArray();
						b.m_First ??= e.FullName;
					}
				return b;
			}
			catch (InvalidDataException)
			{
				Debug.LogError("The asset bundle can't be loaded: not a valid bundle.");
				return null;
			}
		}
		/// <summary>
		/// Unlike Unity's bundle format, the bytes here must be a ZIP archive. Data that is not a
		/// valid ZIP logs an error and returns null, and nothing is added to the loaded bundles.
		/// </summary>
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			AssetBundle b = FromBytes(binary);
			if (b != null) s_Loaded.Add(b);
			return b;
		}

		string Entry(string name) => m_Files.Keys.FirstOrDefault(k => k == name || Path.ChangeExtension(k, null) == name)
			?? m_Files.Keys.FirstOrDefault(k => string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase));
		public bool Contains(string name) => Entry(name) != null;
		public Object Load(string name, Type type) { string e = Entry(name); return e == null ? null : LoadEntry(e, type); }
		public Object[] LoadAll() => LoadAll(typeof(Object));
		public Object[] LoadAll(Type type) => m_Files.Keys.Select(k => LoadEntry(k, type)).Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in m_Loaded.Values) if (o != null) o.m_Destroyed = true;
			m_Loaded.Clear();
			m_Files.Clear();
			s_Loaded.Remove(this);
			m_Destroyed = true;
		}
		Object LoadEntry(string entry, Type type)
		{
			if (!m_Loaded.TryGetValue(entry, out Object o))
				o = m_Loaded[entry] = AssetFile.Load(Path.GetFileNameWithoutExtension(entry), Path.GetExtension(entry), () => m_Files[entry],
					(p, t) => (Contains(p) ? this : s_Loaded.FirstOrDefault(o => o.Contains(p)))?.Load(p, t) ?? Resources.Resolve(p, t)) ?? AssetFile.Placeholder(Path.GetFileNameWithoutExtension(entry), type);
			return AssetFile.As(o, type);
		}
	}

	/// <summary>Reads one asset file in the plain formats.</summary>
	internal static class AssetFile
	{
		static readonly string[] s_Text = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] s_Image = { ".png", ".jpg", ".jpeg" };

		internal static int Rank(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			int kind = s_Text.Contains(ext) ? 0 : ext == ".prefab" ? 1 : ext == ".asset" ? 2 : s_Image.Contains(ext) ? 3 : 9;
			if (kind == 9) return 9;
			if (type == typeof(Object)) return kind;
			bool fits = kind == 0 ? type == typeof(TextAsset) : kind == 1 ? typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)
				: kind == 2 ? typeof(ScriptableObject).IsAssignableFrom(type) || !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)
				: typeof(Texture).IsAssignableFrom(type);
			return fits ? kind : 9;
		}

		internal static Object Placeholder(string name, Type type)
		{
			bool art = typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip) || type == typeof(Material) || type == typeof(Mesh)
				|| type == typeof(Font) || type == typeof(AnimationClip) || type == typeof(Shader);
			if (!art || type.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		internal static Object As(Object o, Type type)
		{
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		internal static Object Load(string name, string ext, Func<byte[]> read, Func<string, Type, Object> assets)
		{
			ext = ext.ToLowerInvariant();
			Object o;
			if (s_Text.Contains(ext)) o = new TextAsset { m_Bytes = read() };
			else if (s_Image.Contains(ext))
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(read());
				o = t;
			}
			else if (ext == ".prefab") o = new PrefabReader(assets).Read(JObject.Parse(Encoding.UTF8.GetString(read())));
			else if (ext == ".asset")
			{
				JObject j = JObject.Parse(Encoding.UTF8.GetString(read()));
				Type t = Engine.FindType((string)j["type"]);
				o = (Object)Activator.CreateInstance(t, true);
				PrefabReader r = new PrefabReader(assets);
				r.SetFields(o, (JObject)j["fields"]);
				Engine.FillDefaults(o);
				if (o is ScriptableObject)
				{
					Engine.Call(o, "Awake");
					Engine.Call(o, "OnEnable");
				}
			}
			else return null;
			o.name = name;
			return o;
		}
	}

	/// <summary>Builds a prefab template from its JSON tree and sets plain fields, in-prefab references and asset references.</summary>
	internal sealed class PrefabReader
	{
		readonly Func<string, Type, Object> m_Assets;
		readonly List<KeyValuePair<object, JObject>> m_Pending = new List<KeyValuePair<object, JObject>>();
		GameObject m_Root;

		internal PrefabReader(Func<string, Type, Object> assets) { m_Assets = assets; }

		internal GameObject Read(JObject j)
		{
			m_Root = Build(j, null);
			foreach (var p in m_Pending) SetFields(p.Key, p.Value);
			foreach (Transform t in m_Root.transform.Walk())
				foreach (Component c in t.gameObject.m_Components) Engine.FillDefaults(c);
			return m_Root;
		}

		GameObject Build(JObject j, Transform parent)
		{
			GameObject go = new GameObject((string)j["name"] ?? "GameObject", true);
			go.m_ActiveSelf = (bool?)j["active"] ?? true;
			go.tag = (string)j["tag"] ?? "Untagged";
			go.layer = (int?)j["layer"] ?? 0;
			if (parent != null)
			{
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
			}
			foreach (JObject c in j["components"] ?? new JArray())
			{
				string tn = (string)c["type"];
				Type t = Engine.FindType(tn);
				if (t == null)
				{
					Debug.LogWarning("The referenced script (" + tn + ") on this Behaviour is missing!");
					continue;
				}
				Component comp = go.GetComponent(t) is Transform tr ? tr : null;
				if (comp == null)
				{
					comp = (Component)Activator.CreateInstance(t, true);
					comp.m_GameObject = go;
					go.m_Components.Add(comp);
				}
				if (c["enabled"] != null && comp is Behaviour b) b.m_Enabled = (bool)c["enabled"];
				if (c["fields"] is JObject f) m_Pending.Add(new KeyValuePair<object, JObject>(comp, f));
			}
			foreach (JObject ch in j["children"] ?? new JArray()) Build(ch, go.transform);
			return go;
		}

		internal void SetFields(object target, JObject fields)
		{
			if (fields == null) return;
			foreach (JProperty p in fields.Properties())
			{
				const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo f = null;
				PropertyInfo pi = null;
				for (Type t = target.GetType(); t != null && f == null && pi == null; t = t.BaseType)
				{
					f = t.GetField(p.Name, bf | BindingFlags.DeclaredOnly);
					pi = f == null ? t.GetProperty(p.Name, bf | BindingFlags.DeclaredOnly) : null;
				}
				if (f != null) f.SetValue(target, Convert(p.Value, f.FieldType));
				else if (pi != null && pi.CanWrite) pi.SetValue(target, Convert(p.Value, pi.PropertyType));
				else Debug.LogWarning("No field " + p.Name + " on " + target.GetType().Name);
			}
		}

		object Convert(JToken v, Type type)
		{
			if (v == null || v.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (!(v is JObject o)) return null;
				if (o["asset"] != null) return m_Assets((string)o["asset"], type);
				Transform t = m_Root == null ? null : m_Root.transform.Find((string)o["ref"] ?? "");
				if (t == null) return null;
				if (o["component"] != null) return t.gameObject.GetComponent(Engine.FindType((string)o["component"]));
				if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
				return t.gameObject.GetComponent(type);
			}
			if (type.IsArray && v is JArray a)
			{
				Type et = type.GetElementType();
				Array r = Array.CreateInstance(et, a.Count);
				for (int i = 0; i < a.Count; i++) r.SetValue(Convert(a[i], et), i);
				return r;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && v is JArray la)
			{
				IList r = (IList)Activator.CreateInstance(type);
				foreach (JToken x in la) r.Add(Convert(x, type.GetGenericArguments()[0]));
				return r;
			}
			if (type.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(type, (string)v, true) : Enum.ToObject(type, (long)v);
			if (v is JArray va && type.IsValueType && type.Namespace == "UnityEngine")
			{
				object s = Activator.CreateInstance(type);
				FieldInfo[] fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
				if (type == typeof(Color)) fs[3].SetValue(s, 1f);
				for (int i = 0; i < fs.Length && i < va.Count; i++) fs[i].SetValue(s, System.Convert.ChangeType((double)va[i], fs[i].FieldType));
				return s;
			}
			if (v is JObject jo && !type.IsPrimitive && type != typeof(string) && !typeof(IDictionary).IsAssignableFrom(type))
			{
				object r = Activator.CreateInstance(type, true);
				if (type == typeof(Color) && jo["a"] == null) r = new Color(0, 0, 0, 1);
				SetFields(r, jo);
				return r;
			}
			return v.ToObject(type);
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] m_Png;
		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Takes the size from a PNG or JPEG header and keeps the bytes.</summary>
		public bool LoadImage(byte[] data)
		{
			// Unlike Unity, which decodes the pixels and resizes the texture to match, only the
			// size is read from the header. Data under 24 bytes, or in neither format, returns
			// false. For a JPEG the bytes are not kept, so EncodeToPNG afterwards gives a blank
			// image of that size.
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				m_Png = data;
				return true;
			}
			for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
				if (data[i] == 0xFF && data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
				{
					height = data[i + 5] << 8 | data[i + 6];
					width = data[i + 7] << 8 | data[i + 8];
					m_Png = null;
					return true;
				}
			return false;
		}

		/// <summary>The loaded PNG, or a blank (transparent) PNG of this size.</summary>
		public byte[] EncodeToPNG()
		{
			if (m_Png != null) return m_Png;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 4]);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			byte[] ihdr = new byte[13];
			Big(ihdr, 0, width);
			Big(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			Big(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head);
			s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (byte x in head.Skip(4).Concat(data))
			{
				crc ^= x;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = new byte[4];
			Big(c, 0, (int)~crc);
			s.Write(c);
		}
	}
}
