// Stand-in for BestHTTP's Socket.IO client (SocketManager, Socket, Packet). No network: the manager
// opens at once, and an Emit on a socket reaches the On handlers of that same socket.
using System;
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

	public class Packet
	{
		public Packet(string eventName, object[] args)
		{
			EventName = eventName;
			Args = args;
		}

		public string EventName { get; private set; }
		public object[] Args { get; private set; }
	}

	public class Socket
	{
		readonly Dictionary<string, List<SocketIOCallback>> m_Handlers = new Dictionary<string, List<SocketIOCallback>>();

		internal Socket(SocketManager manager)
		{
			Manager = manager;
		}

		public SocketManager Manager { get; private set; }

		public void On(string eventName, SocketIOCallback callback)
		{
			if (!m_Handlers.TryGetValue(eventName, out var list))
			{
				m_Handlers[eventName] = list = new List<SocketIOCallback>();
			}
			list.Add(callback);
		}

		public Socket Emit(string eventName, params object[] args)
		{
			if (Manager.State == SocketManager.States.Open && m_Handlers.TryGetValue(eventName, out var list))
			{
				var packet = new Packet(eventName, args);
				foreach (var callback in list.ToArray())
				{
					callback(this, packet, args);
				}
			}
			return this;
		}
	}

	public class SocketManager
	{
		public enum States
		{
			Initial,
			Opening,
			Open,
			Closed
		}

		public SocketManager(Uri uri)
		{
			Uri = uri;
			Socket = new Socket(this);
			Open();
		}

		public Uri Uri { get; private set; }
		public Socket Socket { get; private set; }
		public States State { get; private set; }

		public void Open()
		{
			State = States.Open;
		}

		/// <summary>
		/// Close here only sets the state and raises no disconnect event on the socket, whereas
		/// BestHTTP's Close disconnects its sockets and fires their disconnect handlers.
		/// </summary>
		public void Close()
		{
			State = States.Closed;
		}
	}
}
