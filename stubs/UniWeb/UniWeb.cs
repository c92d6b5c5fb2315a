// Stand-in for the UniWeb HTTP library (namespace HTTP: Request, Response, Headers, URL, UniWeb), handing
// requests on to HttpClient. A request runs as a coroutine on the UniWeb object: it sends asynchronously,
// then on the frame loop fills response (status, headers, bytes, text) or exception and calls back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Headers
	{
		readonly Dictionary<string, List<string>> m_Values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		public void Set(string name, string value)
		{
			m_Values[name] = new List<string> { value };
		}

		public void Add(string name, string value)
		{
			if (!m_Values.TryGetValue(name, out var list))
			{
				m_Values[name] = list = new List<string>();
			}
			list.Add(value);
		}

		public string Get(string name)
		{
			return m_Values.TryGetValue(name, out var list) ? list[0] : null;
		}

		internal IEnumerable<KeyValuePair<string, List<string>>> All
		{
			get { return m_Values; }
		}
	}

	public class Response
	{
		public int status;
		public Headers headers = new Headers();
		public byte[] Bytes;

		public string Text
		{
			get { return Bytes == null ? null : Encoding.UTF8.GetString(Bytes); }
		}
	}

	public class Request
	{
		public string method;
		public Uri uri;
		public byte[] bytes;
		public Headers headers = new Headers();
		public float timeout;
		public Response response;
		public Exception exception;
		public bool isDone;

		public Request(string method, string uri) : this(method, uri, null)
		{
		}

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method;
			this.uri = new Uri(uri);
			this.bytes = bytes;
		}

		public Coroutine Send(Action<Response> onDone)
		{
			return UniWeb.Instance.StartCoroutine(Run(onDone));
		}

		IEnumerator Run(Action<Response> onDone)
		{
			Task<Response> task = SendAsync();
			while (!task.IsCompleted)
			{
				yield return null;
			}
			if (task.IsFaulted)
			{
				exception = task.Exception.InnerException;
			}
			else
			{
				response = task.Result;
			}
			isDone = true;
			if (onDone != null)
			{
				onDone(response);
			}
		}

		// The frame loop counts it as pending while it runs, as it does a WWW.
		async Task<Response> SendAsync()
		{
			Interlocked.Increment(ref WWW.s_Pending);
			try
			{
				return await SendNowAsync().ConfigureAwait(false);
			}
			finally
			{
				Interlocked.Decrement(ref WWW.s_Pending);
			}
		}

		async Task<Response> SendNowAsync()
		{
			var message = new HttpRequestMessage(new HttpMethod(method), uri);
			if (bytes != null)
			{
				message.Content = new ByteArrayContent(bytes);
			}
			foreach (var header in headers.All)
			{
				// HttpClient sets Content-Length from the content itself, so a copied value would
				// clash with it.
				if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				// Content headers such as Content-Type are refused on the request and go on the
				// content; with no body they are dropped.
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
				{
					message.Content.Headers.Remove(header.Key);
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			using (var cancel = new CancellationTokenSource())
			{
				if (timeout > 0f)
				{
					cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
				}
				HttpResponseMessage answer;
				try
				{
					answer = await UnityEngine.Network.Client.SendAsync(message, cancel.Token).ConfigureAwait(false);
				}
				catch (OperationCanceledException) when (cancel.IsCancellationRequested)
				{
					throw new TimeoutException();
				}
				var result = new Response { status = (int)answer.StatusCode };
				foreach (var header in answer.Headers.Concat(answer.Content.Headers))
				{
					foreach (var value in header.Value)
					{
						result.headers.Add(header.Key, value);
					}
				}
				result.Bytes = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return result;
			}
		}
	}

	public static class URL
	{
		public static string Encode(string value)
		{
			return Uri.EscapeDataString(value);
		}

		public static string Decode(string value)
		{
			return Uri.UnescapeDataString(value);
		}
	}

	public class UniWeb : MonoBehaviour
	{
		static UniWeb s_Instance;

		public static UniWeb Instance
		{
			get
			{
				if (s_Instance == null)
				{
					var go = new GameObject("UniWeb");
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<UniWeb>();
				}
				return s_Instance;
			}
		}

		public void Send(Request request, Action<Response> onDone)
		{
			request.Send(onDone);
		}
	}
}
