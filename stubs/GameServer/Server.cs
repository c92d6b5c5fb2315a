// Stand-in for the game's HTTP server and its file host, not rebuilt: a plain server on 127.0.0.1 that keeps its
// state in memory, and takes TLS on the same port with a certificate it makes for the settings host's name. It
// serves the settings file (hideout.json), the news page, the cloud asset-bundle manifest and bundles zipped from
// the content folder, and answers the TeldeTor backend calls in the game's own wire format, read
// and written with the game's encoder classes. This part: start, routing, sessions, settings and bundles.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Checksum;
using JsonFx.Json;

namespace GameServer
{
	/// <summary>
	/// The server. Requests are handled one at a time; every call but auth needs a known session token.
	/// </summary>
	public partial class Server
	{
		static readonly string kSettingsPath = new Uri(OnlineDefines.GetUri() + "hideout.json").AbsolutePath;
		const string kBundlePath = "/AssetBundles/and.live:65466/";
		const string kNewsPath = "/news/";
		static readonly byte[] s_News = Encoding.UTF8.GetBytes("<html><body>Ahoy! Fair winds on the seas this week.</body></html>");

		/// <summary>
		/// One call: the account of its session, its JSON body and its query.
		/// </summary>
		sealed class Call
		{
			public string Resource;
			public string Token;
			public Account Account;
			public Dictionary<string, object> Body;
			public NameValueCollection Query;
		}

		/// <summary>
		/// A refused call, answered 400 (BadRequest to the game).
		/// </summary>
		sealed class Refusal : Exception
		{
			public Refusal(string reason) : base(reason) { }
		}

		readonly object m_Lock = new object();
		readonly Dictionary<string, (Func<Call, object> Run, int Version, bool Open)> m_Routes;
		readonly Dictionary<string, byte[]> m_Bundles = new Dictionary<string, byte[]>();
		HttpListener m_Listener;
		TcpListener m_Front;
		int m_ListenerPort;
		byte[] m_Settings;
		byte[] m_Manifest;
		string m_ETag;
		Dictionary<string, object> m_Data;

		/// <summary>
		/// The settings host's certificate, self-signed, one for the process: a device trusts it as a root.
		/// </summary>
		public static readonly X509Certificate2 Certificate = MakeCertificate(new Uri(OnlineDefines.GetUri()).Host);

		public Server()
		{
			m_Routes = new Dictionary<string, (Func<Call, object>, int, bool)>
			{
				{ "auth", (Auth, 1, true) },
				{ "set_display_name", (SetDisplayName, 1, false) },
				{ "update_deck_config", (UpdateDeckConfig, 1, false) },
				{ "achievements", (Achievements, 1, false) },
				{ "leaderboard", (Leaderboard, 1, false) },
				{ "ack", (c => Empty(), 1, false) },
				{ "clear_notifications", (c => Empty(), 1, false) },
				{ "association_token", (AssociationToken, 1, false) },
				{ "associate_device_player_token", (AssociateDevicePlayerToken, 1, false) },
				{ "associate_device", (AssociateDevice, 1, false) },
				{ "merge_players", (MergePlayers, 1, false) },
				{ "add_social_network", (AddSocialNetwork, 1, false) },
				{ "remove_social_network", (RemoveSocialNetwork, 1, false) },
				{ "game_list_available", (c => new Dictionary<string, object> { { "available", c.Account.ListChanged } }, 1, false) },
				{ "game_list", (GameList, 1, false) },
				{ "find_ladder_match", (FindLadderMatch, 1, false) },
				{ "remove_ladder_match", (RemoveLadderMatch, 1, false) },
				{ "create_game", (CreateGame, 2, false) },
				{ "game", (GetGame, 2, false) },
				{ "update_game", (UpdateGame, 2, false) },
				{ "surrender_game", (SurrenderGame, 2, false) },
				{ "nudge", (Nudge, 1, false) },
				{ "challenge_match", (ChallengeMatch, 1, false) },
				{ "accept_challenge", (AcceptChallenge, 2, false) },
				{ "decline_challenge", (DeclineChallenge, 1, false) },
				{ "products", (Products, 1, false) },
				{ "product_update_available", (c => new Dictionary<string, object> { { "update_available", !m_ProductReaders.Contains(c.Token) } }, 1, false) },
				{ "purchase_product", (PurchaseProduct, 1, false) },
				{ "redeem_product", (c => Failed("ReceiptInvalid"), 1, false) },
				{ "redeem_coupon", (RedeemCoupon, 1, false) },
				{ "set_client_value", (SetClientValue, 1, false) },
			};
		}

		/// <summary>
		/// Builds the settings file and the bundles, then listens in the background, on the port for loopback callers
		/// (see Accept). The listener takes any host name (the settings host reaches it under its own name) and
		/// answers loopback callers only.
		/// </summary>
		public void Start(int port, string contentFolder, string currentVersion = OnlineDefines.ApplicationVersion.kVersionCurrent)
		{
			contentFolder = contentFolder ?? FindContent();
			using (var reader = new StreamReader(typeof(Server).Assembly.GetManifestResourceStream("data.json")))
			{
				m_Data = JsonReader.Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
			}
			LoadCatalogue();
			string root = "http://127.0.0.1:" + port;
			m_Settings = Json(new Dictionary<string, object>
			{
				{ "live_server_type", "TeldeTor" },
				{ "live_server_address", root },
				{ "live_sync_server_address", root },
				{ "asset_bundle_root", root + "/AssetBundles/" },
				{ "network_uris", new Dictionary<string, object> { { "uri_aob_news_page", root + kNewsPath } } },
				{ "application_version", new Dictionary<string, object> { { "current_version", currentVersion } } },
				{ "android_data", new Dictionary<string, object> { { "online_defines_poll_interval_seconds", 5 }, { "asset_bundle_update_interval_seconds", 5 }, { "required_games_to_unlock_craft_panel", 1 } } },
			});
			m_ETag = "\"" + Crc(m_Settings).ToString("x8") + "\"";
			LoadBundles(contentFolder);
			TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
			freePort.Start();
			m_ListenerPort = ((IPEndPoint)freePort.LocalEndpoint).Port;
			freePort.Stop();
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add("http://*:" + m_ListenerPort + "/");
			m_Listener.Start();
			Task.Run(Listen);
			m_Front = new TcpListener(IPAddress.Loopback, port);
			m_Front.Start();
			Task.Run(Accept);
		}

		public void Stop()
		{
			m_Front.Stop();
			m_Listener.Close();
		}

		static X509Certificate2 MakeCertificate(string host)
		{
			var request = new CertificateRequest("CN=" + host, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			var names = new SubjectAlternativeNameBuilder();
			names.AddDnsName(host);
			request.CertificateExtensions.Add(names.Build());
			request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
			using (X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
			{
				return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
			}
		}

		/// <summary>
		/// The port callers reach: each connection, in TLS (its first byte a handshake's, 22) or plain, is passed
		/// on to the listener.
		/// </summary>
		async Task Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await m_Front.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Pass(client));
			}
		}

		async Task Pass(TcpClient client)
		{
			using (client)
			using (TcpClient listener = new TcpClient())
			{
				try
				{
					Stream stream = client.GetStream();
					byte[] first = new byte[1];
					if (await client.Client.ReceiveAsync(first, SocketFlags.Peek) == 1 && first[0] == 22)
					{
						SslStream tls = new SslStream(stream);
						await tls.AuthenticateAsServerAsync(Certificate);
						stream = tls;
					}
					await listener.ConnectAsync(IPAddress.Loopback, m_ListenerPort);
					await Task.WhenAny(stream.CopyToAsync(listener.GetStream()), listener.GetStream().CopyToAsync(stream));
					stream.Dispose();
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Forgets every session: the next call of each client is answered 401, and the game logs in again.
		/// </summary>
		public void ForgetSessions()
		{
			lock (m_Lock)
			{
				m_Sessions.Clear();
				m_ProductReaders.Clear();
			}
		}

		/// <summary>
		/// CloudAssets above the working folder or the program's folder.
		/// </summary>
		public static string FindContent()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, "CloudAssets");
					if (Directory.Exists(path))
					{
						return path;
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "CloudAssets");
		}

		async Task Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await m_Listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Handle(context);
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			int status = 200;
			byte[] body = null;
			lock (m_Lock)
			{
				if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address))
				{
					status = 403;
				}
				else if (path == kSettingsPath)
				{
					body = m_Settings;
					context.Response.Headers["ETag"] = m_ETag;
				}
				else if (path == kNewsPath)
				{
					string etag = "\"" + Crc(s_News).ToString("x8") + "\"";
					status = request.Headers["If-None-Match"] == etag ? 304 : 200;
					body = status == 200 ? s_News : null;
					context.Response.Headers["ETag"] = etag;
				}
				else if (path.StartsWith(kBundlePath))
				{
					string name = path.Substring(kBundlePath.Length);
					body = name == "CloudAssetBundleManifest.json" ? m_Manifest : m_Bundles.GetValueOrDefault(name);
					status = body == null ? 404 : 200;
				}
				else
				{
					(status, body) = Answer(request, path.Substring(1));
				}
			}
			Console.WriteLine("[GameServer] {0} {1} {2}", request.HttpMethod, path, status);
			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = body != null ? body.Length : 0;
				if (body != null && request.HttpMethod != "HEAD")
				{
					context.Response.OutputStream.Write(body, 0, body.Length);
				}
				context.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A backend call: 401 without a known session (the game logs in again), 400 when refused, else 200 with
		/// the envelope {"v":version,"p":payload}.
		/// </summary>
		(int, byte[]) Answer(HttpListenerRequest request, string resource)
		{
			var call = new Call { Resource = resource, Query = request.QueryString, Token = request.Headers["x-certain-token"] };
			if (!m_Routes.TryGetValue(resource.StartsWith("ack/") ? "ack" : resource, out var route))
			{
				return (404, null);
			}
			if (!route.Open && (call.Token == null || !m_Sessions.TryGetValue(call.Token, out call.Account)))
			{
				return (401, Envelope(1, new Dictionary<string, object> { { "reason", "InvalidSession" } }));
			}
			try
			{
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					string text = reader.ReadToEnd();
					call.Body = text.Length > 0 ? JsonReader.Deserialize<Dictionary<string, object>>(text) : new Dictionary<string, object>();
				}
				return (200, Envelope(route.Version, route.Run(call)));
			}
			catch (Exception e)
			{
				return (400, Envelope(1, new Dictionary<string, object> { { "reason", e is Refusal ? e.Message : e.GetType().Name } }));
			}
		}

		void LoadBundles(string contentFolder)
		{
			var definitions = new List<object>();
			string source = Path.Combine(contentFolder, "CloudAssetBundleManifest.json");
			var entries = File.Exists(source) ? Arr(JsonReader.Deserialize<Dictionary<string, object>>(File.ReadAllText(source)), "asset_bundles") : new object[0];
			foreach (Dictionary<string, object> entry in entries)
			{
				string name = Str(entry, "name");
				string folder = Path.Combine(contentFolder, name);
				if (!Directory.Exists(folder) || Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length == 0)
				{
					continue;
				}
				byte[] bundle = Zip(folder);
				m_Bundles[name] = bundle;
				var definition = new AssetBundleDefinition { m_name = name, m_crc = Crc(bundle), m_sizeInBytes = bundle.Length };
				Enum.TryParse(Str(entry, "content_type"), true, out definition.m_contentType);
				definitions.Add(Encode(definition));
			}
			m_Manifest = Json(new Dictionary<string, object> { { "asset_bundles", definitions.ToArray() } });
		}

		/// <summary>
		/// The folder as a zip: entries relative to it with forward slashes, in ordinal order, all dated the same,
		/// so the bytes and their CRC stay the same from run to run.
		/// </summary>
		static byte[] Zip(string folder)
		{
			var stream = new MemoryStream();
			using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
			{
				var names = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/'));
				foreach (string name in names.OrderBy(n => n, StringComparer.Ordinal))
				{
					ZipArchiveEntry entry = zip.CreateEntry(name);
					entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
					using (Stream output = entry.Open())
					{
						byte[] bytes = File.ReadAllBytes(Path.Combine(folder, name));
						output.Write(bytes, 0, bytes.Length);
					}
				}
			}
			return stream.ToArray();
		}

		static uint Crc(byte[] bytes)
		{
			var crc = new Crc32();
			crc.Update(bytes);
			return (uint)crc.Value;
		}

		static byte[] Json(object value)
		{
			return Encoding.UTF8.GetBytes(JsonWriter.Serialize(value));
		}

		static byte[] Envelope(int version, object payload)
		{
			return Json(new Dictionary<string, object> { { "v", version }, { "p", payload } });
		}

		static Dictionary<string, object> Encode(IEncodable value)
		{
			var values = new Dictionary<string, object>();
			value.Encode(new JsonEncoder(values));
			return values;
		}

		static Dictionary<string, object> Empty()
		{
			return new Dictionary<string, object>();
		}

		static string Str(IDictionary<string, object> values, string key)
		{
			return values != null && values.TryGetValue(key, out object value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
		}

		static int Int(IDictionary<string, object> values, string key)
		{
			return values != null && values.TryGetValue(key, out object value) && value != null ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : 0;
		}

		static Dictionary<string, object> Dict(IDictionary<string, object> values, string key)
		{
			return values != null && key != null && values.TryGetValue(key, out object value) ? value as Dictionary<string, object> : null;
		}

		static object[] Arr(IDictionary<string, object> values, string key)
		{
			return (values != null && values.TryGetValue(key, out object value) ? value as object[] : null) ?? new object[0];
		}

		static DateTimeOffset Time(string text, DateTimeOffset otherwise)
		{
			return DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTimeOffset value) ? value : otherwise;
		}
	}
}
