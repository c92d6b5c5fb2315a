// Stand-in for the Unity engine: WWW, real HTTP through HttpClient and file:// reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		internal static int s_Pending;
		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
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
				using HttpResponseMessage res = await Network.Client.SendAsync(req).ConfigureAwait(false);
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

		/// <summary>
		/// The version is ignored and nothing is cached, so each call starts a new request. This
		/// differs from Unity, which keeps a downloaded asset bundle under its version and loads
		/// later calls from that cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		public string url { get; }
		public bool isDone => m_Task.IsCompleted;
		public string error => isDone ? m_Error : null;
		public byte[] bytes => isDone ? m_Bytes : new byte[0];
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
		/// <summary>
		/// This does nothing in this stub. In Unity, disposing aborts a download still in progress.
		/// Here the request runs on and still lowers s_Pending when it ends.
		/// </summary>
		public void Dispose() { }
	}
}

namespace UnityEngine
{
	/// <summary>
	/// The device's network: one HTTP client whose connections follow the host's name lookup, and whose TLS
	/// connections are verified against the system's roots and those the host trusts.
	/// </summary>
	internal static class Network
	{
		internal static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> s_Hosts = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
		internal static readonly X509Certificate2Collection s_Trusted = new X509Certificate2Collection();

		internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
		{
			SslOptions = new SslClientAuthenticationOptions
			{
				RemoteCertificateValidationCallback = (sender, certificate, chain, errors) =>
				{
					if (errors != SslPolicyErrors.RemoteCertificateChainErrors)
					{
						return errors == SslPolicyErrors.None;
					}
					using (X509Chain trusted = new X509Chain())
					{
						trusted.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
						trusted.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
						lock (s_Trusted) trusted.ChainPolicy.CustomTrustStore.AddRange(s_Trusted);
						return trusted.Build(new X509Certificate2(certificate));
					}
				}
			},
			ConnectCallback = async (context, cancel) =>
			{
				string host = context.DnsEndPoint.Host;
				int port = context.DnsEndPoint.Port;
				if (s_Hosts.TryGetValue(host, out string address))
				{
					string[] parts = address.Split(':');
					host = parts[0];
					port = parts.Length > 1 ? int.Parse(parts[1]) : port;
				}
				System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp) { NoDelay = true };
				try
				{
					await socket.ConnectAsync(host, port, cancel).ConfigureAwait(false);
					return new System.Net.Sockets.NetworkStream(socket, true);
				}
				catch
				{
					socket.Dispose();
					throw;
				}
			}
		}) { Timeout = Timeout.InfiniteTimeSpan };
	}
}
