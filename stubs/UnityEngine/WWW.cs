// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient and file:// reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		internal static int s_Pending;
		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		Texture2D m_Texture;
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, headers?.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value?.ToString())) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			int jar = url.IndexOf("!/assets/");
			if (url.StartsWith("file://") || url.StartsWith("jar:file://") && jar > 0)
			{
				string path = jar > 0 ? Path.Combine(Application.streamingAssetsPath, url.Substring(jar + 9)) : Uri.UnescapeDataString(url.Substring(7));
				if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
				else m_Error = "Couldn't open file " + path;
				m_Task = Task.CompletedTask;
				return;
			}
			Interlocked.Increment(ref s_Pending);
			m_Task = Fetch(postData, headers);
		}

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				foreach (var h in headers ?? new Dictionary<string, string>())
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				if (req.Content != null && req.Content.Headers.ContentType == null)
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				using HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false);
				m_Bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				m_ResponseHeaders = res.Headers.Concat(res.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
				m_ResponseHeaders["STATUS"] = "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase;
				if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e.InnerException?.Message ?? e.Message;
			}
			finally
			{
				Interlocked.Decrement(ref s_Pending);
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);

		public string url { get; }
		public bool isDone => m_Task.IsCompleted;
		public float progress => isDone ? 1f : 0f;
		public float uploadProgress => isDone ? 1f : 0f;
		public string error => isDone ? m_Error : null;
		public byte[] bytes => isDone ? m_Bytes : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(m_Bytes) : "";
		public Dictionary<string, string> responseHeaders => isDone ? m_ResponseHeaders : new Dictionary<string, string>();
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(8, 8);
					m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}
		public AssetBundle assetBundle => m_Bundle ??= isDone && m_Error == null ? AssetBundle.FromBytes(m_Bytes) : null;
		public AudioClip audioClip => new AudioClip { name = url };
		public ThreadPriority threadPriority { get; set; }
		public void LoadImageIntoTexture(Texture2D t) => t.LoadImage(bytes);
		public void Dispose() { }
	}

	public sealed class WWWForm
	{
		readonly List<(string name, byte[] data, string file, string mime)> m_Fields = new List<(string, byte[], string, string)>();
		readonly string m_Boundary = "----headless" + Guid.NewGuid().ToString("N");
		bool Multipart => m_Fields.Any(f => f.file != null);

		public void AddField(string name, string value) => m_Fields.Add((name, Encoding.UTF8.GetBytes(value ?? ""), null, null));
		public void AddField(string name, int value) => AddField(name, value.ToString());
		public void AddBinaryData(string name, byte[] data) => AddBinaryData(name, data, "file.dat", "application/octet-stream");
		public void AddBinaryData(string name, byte[] data, string fileName) => AddBinaryData(name, data, fileName, "application/octet-stream");
		public void AddBinaryData(string name, byte[] data, string fileName, string mimeType) => m_Fields.Add((name, data, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));

		public Dictionary<string, string> headers => new Dictionary<string, string>
		{
			["Content-Type"] = Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded"
		};

		public byte[] data
		{
			get
			{
				if (!Multipart)
					return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)))));
				MemoryStream ms = new MemoryStream();
				void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var f in m_Fields)
				{
					W("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
					W(f.file != null ? "; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n" : "\r\n\r\n");
					ms.Write(f.data, 0, f.data.Length);
					W("\r\n");
				}
				W("--" + m_Boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}
