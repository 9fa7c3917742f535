// Stand-in for the online service's client library, with only the members the game calls. It talks
// to the service stand-in (stubs/PlayerIOServer) over TCP at PLAYERIO_SERVER (host:port, this
// machine by default) and delivers results, errors and room messages through the
// SynchronizationContext that was current at the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace PlayerIOClient
{
	public delegate void Callback();
	public delegate void Callback<T>(T value);
	public delegate void MessageReceivedEventHandler(object sender, Message e);

	public class PlayerIOError
	{
		public readonly string Message;
		public PlayerIOError(string message) { Message = message; }
	}

	public class PlayerIORegistrationError : PlayerIOError
	{
		public PlayerIORegistrationError(string message) : base(message) { }
	}

	public static class PlayerIO
	{
		public static readonly QuickConnect QuickConnect = new QuickConnect();

		public static void Connect(string gameId, string connectionId, string userId, string auth, string partnerId, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			Call(new JsonObject { ["op"] = "connectUser", ["user"] = userId }, r => successCallback(new Client((string)r["user"])), e => errorCallback(new PlayerIOError(e)));
		}

		static TcpClient Open()
		{
			string address = Environment.GetEnvironmentVariable("PLAYERIO_SERVER") ?? "127.0.0.1:8184";
			int colon = address.LastIndexOf(':');
			TcpClient tcp = new TcpClient();
			tcp.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
			tcp.ReceiveTimeout = 15000;
			return tcp;
		}

		internal static Action<Action> Deliverer()
		{
			SynchronizationContext context = SynchronizationContext.Current;
			return action => { if (context != null) { context.Post(_ => action(), null); } else { action(); } };
		}

		/// <summary>One request, one answer: the answer's "ok" picks the callback.</summary>
		internal static void Call(JsonObject request, Action<JsonObject> success, Action<string> error)
		{
			Action<Action> deliver = Deliverer();
			new Thread(() =>
			{
				JsonObject answer;
				try
				{
					using (TcpClient tcp = Open())
					using (StreamReader reader = new StreamReader(tcp.GetStream()))
					using (StreamWriter writer = new StreamWriter(tcp.GetStream()))
					{
						Wire.Write(writer, request);
						answer = Wire.Read(reader);
					}
				}
				catch (Exception e) { answer = new JsonObject { ["ok"] = false, ["error"] = "The service does not answer: " + e.Message }; }
				if (answer != null && (bool)answer["ok"]) { deliver(() => success(answer)); }
				else { deliver(() => error(answer == null ? "No answer" : (string)answer["error"])); }
			}) { IsBackground = true }.Start();
		}

		/// <summary>Joins a room: the first line answers the join, every later line is a room message.</summary>
		internal static void Join(JsonObject request, Callback<Connection> success, Callback<PlayerIOError> error)
		{
			Action<Action> deliver = Deliverer();
			new Thread(() =>
			{
				Connection connection = null;
				try
				{
					TcpClient tcp = Open();
					tcp.ReceiveTimeout = 0;
					StreamReader reader = new StreamReader(tcp.GetStream());
					connection = new Connection(tcp, new StreamWriter(tcp.GetStream()));
					Wire.Write(connection.writer, request);
					JsonObject answer = Wire.Read(reader);
					if (answer == null || !(bool)answer["ok"])
					{
						tcp.Close();
						deliver(() => error(new PlayerIOError(answer == null ? "No answer" : (string)answer["error"])));
						return;
					}
					deliver(() => success(connection));
					for (JsonObject line = Wire.Read(reader); line != null; line = Wire.Read(reader))
					{
						Message message = new Message((string)line["type"], line["args"].AsArray().Select(Wire.Decode).ToArray());
						deliver(() => connection.Deliver(message));
					}
				}
				catch (Exception e)
				{
					if (connection == null) { deliver(() => error(new PlayerIOError("The service does not answer: " + e.Message))); }
				}
			}) { IsBackground = true }.Start();
		}
	}

	public class QuickConnect
	{
		public void SimpleConnect(string gameId, string usernameOrEmail, string password, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Call(new JsonObject { ["op"] = "connect", ["user"] = usernameOrEmail, ["password"] = password }, r => successCallback(new Client((string)r["user"])), e => errorCallback(new PlayerIOError(e)));
		}

		public void SimpleRegister(string gameId, string username, string password, string email, string captchaKey, string captchaValue, Dictionary<string, string> extraData, string partnerId, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIORegistrationError> errorCallback)
		{
			PlayerIO.Call(new JsonObject { ["op"] = "register", ["user"] = username, ["password"] = password, ["email"] = email }, r => successCallback(new Client((string)r["user"])), e => errorCallback(new PlayerIORegistrationError(e)));
		}

		public void SimpleRecoverPassword(string gameId, string usernameOrEmail, Callback successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Call(new JsonObject { ["op"] = "recover", ["user"] = usernameOrEmail }, r => successCallback(), e => errorCallback(new PlayerIOError(e)));
		}
	}

	public class Client
	{
		public readonly string ConnectUserId;
		public readonly BigDB BigDB;
		public readonly Multiplayer Multiplayer;

		internal Client(string userId)
		{
			ConnectUserId = userId;
			BigDB = new BigDB(userId);
			Multiplayer = new Multiplayer(userId);
		}

		public void Logout() { }
	}

	public class BigDB
	{
		readonly string userId;
		internal BigDB(string userId) { this.userId = userId; }

		static Action<JsonObject> One(Callback<DatabaseObject> success)
		{
			return r => success(r["object"] == null ? null : new DatabaseObject((string)r["table"], (string)r["key"], Wire.DecodeAll(r["object"])));
		}

		public void Load(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Call(new JsonObject { ["op"] = "load", ["table"] = table, ["key"] = key }, One(successCallback), e => errorCallback(new PlayerIOError(e)));
		}

		public void LoadMyPlayerObject(Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Call(new JsonObject { ["op"] = "loadMy", ["user"] = userId }, One(successCallback), e => errorCallback(new PlayerIOError(e)));
		}

		public void CreateObject(string table, string key, DatabaseObject obj, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Call(new JsonObject { ["op"] = "create", ["table"] = table, ["key"] = key, ["object"] = Wire.EncodeAll(obj.properties) }, One(successCallback), e => errorCallback(new PlayerIOError(e)));
		}

		public void LoadRange(string table, string index, object[] indexPath, object start, object stop, int limit, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			JsonObject request = new JsonObject { ["op"] = "range", ["table"] = table, ["index"] = index, ["limit"] = limit };
			if (indexPath != null) { request["path"] = new JsonArray(indexPath.Select(Wire.Encode).ToArray()); }
			PlayerIO.Call(request, r => successCallback(r["objects"].AsArray().Select(o => new DatabaseObject(table, (string)o["key"], Wire.DecodeAll(o["object"]))).ToArray()), e => errorCallback(new PlayerIOError(e)));
		}
	}

	public class DatabaseObject
	{
		internal readonly Dictionary<string, object> properties;
		readonly HashSet<string> changed = new HashSet<string>();
		readonly string table, key;

		public DatabaseObject() { properties = new Dictionary<string, object>(); }

		internal DatabaseObject(string table, string key, Dictionary<string, object> properties)
		{
			this.table = table;
			this.key = key;
			this.properties = properties;
		}

		DatabaseObject Put(string property, object value)
		{
			properties[property] = value;
			changed.Add(property);
			return this;
		}

		public DatabaseObject Set(string property, int value) { return Put(property, value); }
		public DatabaseObject Set(string property, string value) { return Put(property, value); }
		public DatabaseObject Set(string property, DateTime value) { return Put(property, value); }
		public bool Contains(string property) { return properties.ContainsKey(property); }
		public int GetInt(string property) { object v; return properties.TryGetValue(property, out v) && v is int ? (int)v : 0; }
		public string GetString(string property) { object v; return properties.TryGetValue(property, out v) ? v as string : null; }
		public DateTime GetDateTime(string property) { object v; return properties.TryGetValue(property, out v) && v is DateTime ? (DateTime)v : DateTime.MinValue; }

		public void Save() { Save(null); }

		/// <summary>Writes the properties set since the object was loaded; an object of no table has nothing to write to.</summary>
		public void Save(Callback successCallback, Callback<PlayerIOError> errorCallback = null)
		{
			if (table == null) { return; }
			Dictionary<string, object> set = changed.ToDictionary(p => p, p => properties[p]);
			changed.Clear();
			PlayerIO.Call(new JsonObject { ["op"] = "save", ["table"] = table, ["key"] = key, ["object"] = Wire.EncodeAll(set) }, r => { if (successCallback != null) { successCallback(); } }, e => { if (errorCallback != null) { errorCallback(new PlayerIOError(e)); } });
		}
	}

	public class RoomInfo
	{
		public string Id;
		public int OnlineUsers;
	}

	public class Multiplayer
	{
		readonly string userId;
		internal Multiplayer(string userId) { this.userId = userId; }

		static JsonObject Strings(Dictionary<string, string> values)
		{
			JsonObject o = new JsonObject();
			if (values != null) { foreach (KeyValuePair<string, string> p in values) { o[p.Key] = p.Value; } }
			return o;
		}

		public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset, Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Call(new JsonObject { ["op"] = "listRooms", ["type"] = roomType, ["criteria"] = Strings(searchCriteria) },
				r => successCallback(r["rooms"].AsArray().Select(o => new RoomInfo { Id = (string)o["id"], OnlineUsers = (int)o["users"] }).ToArray()),
				e => errorCallback(new PlayerIOError(e)));
		}

		public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Join(new JsonObject { ["op"] = "join", ["room"] = roomId, ["type"] = roomType, ["user"] = userId, ["roomData"] = Strings(roomData), ["joinData"] = Strings(joinData) }, successCallback, errorCallback);
		}
	}

	public class Connection
	{
		readonly TcpClient tcp;
		internal readonly StreamWriter writer;
		bool closed;
		public event MessageReceivedEventHandler OnMessage;

		internal Connection(TcpClient tcp, StreamWriter writer)
		{
			this.tcp = tcp;
			this.writer = writer;
		}

		internal void Deliver(Message message)
		{
			if (OnMessage != null && !closed) { OnMessage(this, message); }
		}

		public void Send(string type, params object[] parameters)
		{
			try { Wire.Write(writer, new JsonObject { ["type"] = type, ["args"] = new JsonArray(parameters.Select(Wire.Encode).ToArray()) }); }
			catch (Exception) { }
		}

		public void Disconnect()
		{
			closed = true;
			tcp.Close();
		}
	}

	public class Message
	{
		public readonly string Type;
		readonly object[] values;
		internal Message(string type, object[] values) { Type = type; this.values = values; }
		public int GetInt(uint index) { return (int)values[index]; }
		public string GetString(uint index) { return (string)values[index]; }
	}
}
