// Stand-in for the game's online service: accounts, the object database and rooms, with the
// lobby room's rules that LobbyScript expects. State is kept in memory, seeded from data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using PlayerIOClient;

namespace PlayerIOServer
{
	public class Server
	{
		class User { public string name, password, email; }
		class Row { public Dictionary<string, object> properties = new Dictionary<string, object>(); public long order; }

		class Member
		{
			public string user;
			public Dictionary<string, object> joinData;
			public int seat = -1, status;
			public TcpClient tcp;
			public StreamWriter writer;
			public void Send(string type, params object[] args) { try { Wire.Write(writer, new JsonObject { ["type"] = type, ["args"] = new JsonArray(args.Select(Wire.Encode).ToArray()) }); } catch (Exception) { } }
		}

		class Room
		{
			public string id, type;
			public Dictionary<string, object> data;
			public readonly List<Member> members = new List<Member>();
		}

		const int LobbySeats = 45;
		static readonly string[] Targeted = { "Challenge", "ChallengeAnswer", "PrepareMatch", "MovePlayer", "AnswerPlayer", "Winner" };
		readonly object gate = new object();
		readonly List<User> users = new List<User>();
		readonly Dictionary<string, Dictionary<string, Row>> tables = new Dictionary<string, Dictionary<string, Row>>();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		long order;
		readonly TcpListener listener;
		public TextWriter Log = Console.Out;
		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public Server(JsonObject seed, int port)
		{
			foreach (KeyValuePair<string, JsonNode> table in seed)
			{
				foreach (KeyValuePair<string, JsonNode> o in table.Value.AsObject()) { Table(table.Key)[o.Key] = new Row { properties = Wire.DecodeAll(o.Value), order = ++order }; }
			}
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public static void Main(string[] args)
		{
			int port = 8184;
			string data = Path.Combine(AppContext.BaseDirectory, "data.json");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") { port = int.Parse(args[i + 1]); }
				else if (args[i] == "--data") { data = args[i + 1]; }
			}
			Server server = new Server(JsonNode.Parse(File.ReadAllText(data)).AsObject(), port);
			server.Start();
			Console.WriteLine("listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			listener.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient tcp = listener.AcceptTcpClient();
						new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void Stop() { listener.Stop(); }

		Dictionary<string, Row> Table(string name)
		{
			Dictionary<string, Row> table;
			if (!tables.TryGetValue(name, out table)) { tables[name] = table = new Dictionary<string, Row>(); }
			return table;
		}

		void Serve(TcpClient tcp)
		{
			try
			{
				StreamReader reader = new StreamReader(tcp.GetStream());
				StreamWriter writer = new StreamWriter(tcp.GetStream());
				JsonObject request = Wire.Read(reader);
				if (request == null) { return; }
				if ((string)request["op"] == "join") { Join(request, tcp, reader, writer); return; }
				JsonObject answer;
				try { lock (gate) { answer = Handle(request); } }
				catch (InvalidOperationException e) { answer = new JsonObject { ["ok"] = false, ["error"] = e.Message }; }
				Wire.Write(writer, answer);
				tcp.Close();
			}
			catch (IOException) { }
		}

		static JsonObject Ok() { return new JsonObject { ["ok"] = true }; }
		static void Refuse(bool refused, string why) { if (refused) { throw new InvalidOperationException(why); } }

		static JsonObject One(string table, string key, Row row)
		{
			JsonObject answer = Ok();
			answer["table"] = table;
			answer["key"] = key;
			answer["object"] = row == null ? null : Wire.EncodeAll(row.properties);
			return answer;
		}

		JsonObject Handle(JsonObject r)
		{
			string user = (string)r["user"];
			switch ((string)r["op"])
			{
				case "register":
					string password = (string)r["password"], email = (string)r["email"];
					Refuse(string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(email), "Every field is needed");
					Refuse(users.Any(u => u.name == user), "The user name is taken");
					Refuse(users.Any(u => u.email == email), "The e-mail is taken");
					Refuse(!email.Contains("@"), "The e-mail is not valid");
					users.Add(new User { name = user, password = password, email = email });
					return new JsonObject { ["ok"] = true, ["user"] = user };
				case "connect":
					User found = users.FirstOrDefault(u => (u.name == user || u.email == user) && u.password == (string)r["password"]);
					Refuse(found == null, "Unknown user or wrong password");
					return new JsonObject { ["ok"] = true, ["user"] = found.name };
				case "connectUser":
					return new JsonObject { ["ok"] = true, ["user"] = user };
				case "recover":
					User known = users.FirstOrDefault(u => u.name == user || u.email == user);
					Refuse(known == null, "Unknown user or e-mail");
					Log.WriteLine("mail to " + known.email + ": your user name is " + known.name + " and your password is " + known.password);
					return Ok();
				case "load":
					Row row;
					Table((string)r["table"]).TryGetValue((string)r["key"], out row);
					return One((string)r["table"], (string)r["key"], row);
				case "loadMy":
					Row mine;
					if (!Table("PlayerObjects").TryGetValue(user, out mine)) { mine = new Row(); }
					return One("PlayerObjects", user, mine);
				case "create":
					Refuse(Table((string)r["table"]).ContainsKey((string)r["key"]), "The object exists");
					Row created = new Row { properties = Wire.DecodeAll(r["object"]), order = ++order };
					Table((string)r["table"])[(string)r["key"]] = created;
					return One((string)r["table"], (string)r["key"], created);
				case "save":
					Save((string)r["table"], (string)r["key"], Wire.DecodeAll(r["object"]));
					return Ok();
				case "range":
					return Range((string)r["table"], (string)r["index"], r["path"] == null ? null : Wire.Decode(r["path"][0]), (int)r["limit"]);
				case "listRooms":
					Dictionary<string, object> criteria = Wire.DecodeAll(r["criteria"]);
					return new JsonObject
					{
						["ok"] = true,
						["rooms"] = new JsonArray(rooms.Values.Where(m => m.type == (string)r["type"] && criteria.All(c => m.data.ContainsKey(c.Key) && Equals(m.data[c.Key], c.Value)))
							.Select(m => (JsonNode)new JsonObject { ["id"] = m.id, ["users"] = m.members.Count }).ToArray())
					};
			}
			throw new InvalidOperationException("Unknown request");
		}

		void Save(string table, string key, Dictionary<string, object> properties)
		{
			Row row;
			if (!Table(table).TryGetValue(key, out row)) { Table(table)[key] = row = new Row { order = ++order }; }
			foreach (KeyValuePair<string, object> p in properties) { row.properties[p.Key] = p.Value; }
		}

		/// <summary>The objects holding the index property (equal to the path's value when one is given), highest first, ties newest first.</summary>
		JsonObject Range(string table, string index, object path, int limit)
		{
			IEnumerable<KeyValuePair<string, Row>> rows = Table(table).Where(p => p.Value.properties.ContainsKey(index) && (path == null || Equals(p.Value.properties[index], path)))
				.OrderByDescending(p => p.Value.properties[index] as IComparable, Comparer<IComparable>.Create((a, b) => a is string ? string.CompareOrdinal((string)a, (string)b) : a.CompareTo(b)))
				.ThenByDescending(p => p.Value.order).Take(limit);
			return new JsonObject { ["ok"] = true, ["objects"] = new JsonArray(rows.Select(p => (JsonNode)new JsonObject { ["key"] = p.Key, ["object"] = Wire.EncodeAll(p.Value.properties) }).ToArray()) };
		}

		void Join(JsonObject r, TcpClient tcp, StreamReader reader, StreamWriter writer)
		{
			Member member = new Member { user = (string)r["user"], joinData = Wire.DecodeAll(r["joinData"]), tcp = tcp, writer = writer };
			Room room;
			lock (gate)
			{
				string id = (string)r["room"];
				if (!rooms.TryGetValue(id, out room)) { rooms[id] = room = new Room { id = id, type = (string)r["type"], data = Wire.DecodeAll(r["roomData"]) }; }
				room.members.Add(member);
				Wire.Write(writer, Ok());
				if (room.type == "Lobby" && !Seat(room, member))
				{
					Leave(room, member);
					tcp.Close();
					return;
				}
			}
			try
			{
				for (JsonObject line = Wire.Read(reader); line != null; line = Wire.Read(reader))
				{
					lock (gate)
					{
						if (room.type == "Lobby") { Lobby(room, member, (string)line["type"], line["args"].AsArray().Select(Wire.Decode).ToArray()); }
					}
				}
			}
			catch (IOException) { }
			lock (gate) { Leave(room, member); }
			tcp.Close();
		}

		static int JoinInt(Member m, string key)
		{
			object value;
			int number;
			return m.joinData.TryGetValue(key, out value) && int.TryParse(value as string, out number) ? number : 0;
		}

		static void Joined(Member to, Member m) { to.Send("PlayerJoinedLobby", m.seat, m.user, JoinInt(m, "Flag"), JoinInt(m, "Rating"), JoinInt(m, "Avatar"), m.status); }

		/// <summary>The newcomer takes the lowest free seat; a full room or a user seated twice is refused.</summary>
		bool Seat(Room room, Member member)
		{
			List<Member> seated = room.members.Where(m => m.seat >= 0).ToList();
			int seat = Enumerable.Range(0, LobbySeats).FirstOrDefault(s => seated.All(m => m.seat != s), -1);
			if (seat < 0 || seated.Any(m => m.user == member.user))
			{
				member.Send("LobbyJoinedError", seat < 0 ? "Sorry! The lobby is full!" : "Sorry! You are in this lobby already!");
				return false;
			}
			member.seat = seat;
			foreach (Member m in seated) { Joined(m, member); }
			foreach (Member m in seated.Append(member).OrderBy(m => m.seat)) { Joined(member, m); }
			member.Send("PlayerReady", seat, member.user);
			return true;
		}

		void Lobby(Room room, Member from, string type, object[] args)
		{
			List<Member> seated = room.members.Where(m => m.seat >= 0).ToList();
			if (Targeted.Contains(type))
			{
				Member to = seated.FirstOrDefault(m => m.seat == (int)args[0]);
				args[0] = from.seat;
				if (to != null) { to.Send(type, args); }
			}
			else if (type == "CurrentStatus")
			{
				from.status = (int)args[0];
				foreach (Member m in seated) { m.Send(type, from.seat, from.user, from.status); }
			}
			else if (type == "ChatLobby")
			{
				foreach (Member m in seated) { m.Send(type, from.seat, from.user, args[0]); }
			}
			else if (type == "Rating" || type == "AIRating")
			{
				Score((string)args[2], (int)args[3], "Won");
				Score((string)args[5], (int)args[6], "Lost");
				Table("RoomsData")["Room-" + (order + 1)] = new Row { order = ++order, properties = new Dictionary<string, object> { ["Winner"] = args[2], ["Loser"] = args[5], ["RoomDate"] = DateTime.Now } };
				foreach (Member m in seated) { m.Send("Rating", args); }
			}
		}

		void Score(string user, int rating, string counter)
		{
			Row player;
			if (user == null || !Table("PlayerObjects").TryGetValue(user, out player)) { return; }
			player.properties["Rating"] = rating;
			object count;
			player.properties.TryGetValue(counter, out count);
			player.properties[counter] = (count is int ? (int)count : 0) + 1;
		}

		void Leave(Room room, Member member)
		{
			if (!room.members.Remove(member)) { return; }
			if (member.seat >= 0) { foreach (Member m in room.members.Where(m => m.seat >= 0)) { m.Send("PlayerLeftLobby", member.seat, member.user); } }
			if (room.members.Count == 0) { rooms.Remove(room.id); }
		}
	}
}
