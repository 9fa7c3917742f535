using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using PlayerIOClient;
using Xunit;

/// <summary>The online-service rules the jobs rest on: the lobby's seats and routing, LoadRange, registration.</summary>
public class ServiceTests
{
	class Seat
	{
		public Connection connection;
		public readonly ConcurrentQueue<Message> messages = new ConcurrentQueue<Message>();
		public Message Next(string type)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			while (DateTime.UtcNow < end)
			{
				Message m = messages.FirstOrDefault(x => x.Type == type);
				if (m != null) { return m; }
				System.Threading.Thread.Sleep(5);
			}
			throw new TimeoutException(type);
		}
	}

	static Seat Join(string user)
	{
		Client client = Service.Ask<Client>((ok, error) => PlayerIO.Connect("game", "public", user, null, null, null, ok, error));
		Seat seat = new Seat();
		Dictionary<string, string> joinData = new Dictionary<string, string> { { "Avatar", "2" }, { "Rating", "1100" }, { "Flag", "7" } };
		seat.connection = Service.Ask<Connection>((ok, error) => client.Multiplayer.CreateJoinRoom("Lobby-5", "Lobby", true, null, joinData, c =>
		{
			c.OnMessage += (sender, m) => seat.messages.Enqueue(m);
			ok(c);
		}, error));
		return seat;
	}

	static string Text(Message m, int count) { return m.Type + "(" + string.Join(",", Enumerable.Range(0, count).Select(i => { try { return m.GetInt((uint)i).ToString(); } catch (InvalidCastException) { return m.GetString((uint)i); } })) + ")"; }

	[Fact]
	public void LobbySeatsPlayersAndRoutesTargetedMessagesToTheirSeatAlone()
	{
		using (new Service())
		{
			Seat a = Join("a"), b = Join("b"), c = Join("c");
			Assert.Equal("PlayerReady(2,c)", Text(c.Next("PlayerReady"), 2));
			Assert.Equal("PlayerJoinedLobby(2,c,7,1100,2,0)", Text(a.messages.Last(m => m.Type == "PlayerJoinedLobby"), 6));
			a.connection.Send("CurrentStatus", 1);
			Assert.Equal("CurrentStatus(0,a,1)", Text(b.Next("CurrentStatus"), 3));

			a.connection.Send("MovePlayer", 1, "pw", 3, 4);
			b.connection.Send("ChatLobby", "hi");
			Assert.Equal("MovePlayer(0,pw,3,4)", Text(b.Next("MovePlayer"), 4));
			Assert.Equal("ChatLobby(1,b,hi)", Text(c.Next("ChatLobby"), 3));
			Assert.DoesNotContain(c.messages, m => m.Type == "MovePlayer");
			Assert.DoesNotContain(a.messages, m => m.Type == "MovePlayer");

			Assert.Equal("LobbyJoinedError", Join("a").Next("LobbyJoinedError").Type);
			b.connection.Disconnect();
			Assert.Equal("PlayerLeftLobby(1,b)", Text(c.Next("PlayerLeftLobby"), 2));
			Seat d = Join("d");
			Assert.Equal("PlayerReady(1,d)", Text(d.Next("PlayerReady"), 2));
			Assert.Equal(new[] { "PlayerJoinedLobby(0,a,7,1100,2,1)", "PlayerJoinedLobby(1,d,7,1100,2,0)", "PlayerJoinedLobby(2,c,7,1100,2,0)" }, d.messages.Where(m => m.Type == "PlayerJoinedLobby").Select(m => Text(m, 6)));

			a.connection.Send("Rating", 0, "pw", "a", 1102, 2, "c", 1098);
			Assert.Equal("Rating(0,pw,a,1102,2,c,1098)", Text(d.Next("Rating"), 7));
		}
	}

	[Fact]
	public void LoadRangeOrdersByTheIndexAndFiltersByThePath()
	{
		string seed = @"{ ""PlayerObjects"": {
			""p1"": { ""Rating"": 1000, ""UserId"": ""p1"" }, ""p2"": { ""Rating"": 1200, ""UserId"": ""p2"" }, ""p3"": { ""Rating"": 1000, ""UserId"": ""p3"" },
			""p4"": { ""Flag"": 3 }, ""p5"": { ""Rating"": 900, ""UserId"": ""p5"" } },
			""RoomsData"": { ""r1"": { ""Winner"": ""x"" }, ""r2"": { ""Winner"": ""y"" }, ""r3"": { ""Winner"": ""x"" } } }";
		using (new Service(seed))
		{
			Client client = Service.Ask<Client>((ok, error) => PlayerIO.Connect("game", "public", "p1", null, null, null, ok, error));
			DatabaseObject[] best = Service.Ask<DatabaseObject[]>((ok, error) => client.BigDB.LoadRange("PlayerObjects", "Rating", null, null, null, 3, ok, error));
			Assert.Equal(new[] { "p2", "p3", "p1" }, best.Select(o => o.GetString("UserId")));
			DatabaseObject[] won = Service.Ask<DatabaseObject[]>((ok, error) => client.BigDB.LoadRange("RoomsData", "Winner", new object[] { "x" }, null, null, 100, ok, error));
			Assert.Equal(new[] { "x", "x" }, won.Select(o => o.GetString("Winner")));
			DatabaseObject p6 = new DatabaseObject().Set("Rating", 1000).Set("UserId", "p6");
			Service.Ask<DatabaseObject>((ok, error) => client.BigDB.CreateObject("PlayerObjects", "p6", p6, ok, error));
			best = Service.Ask<DatabaseObject[]>((ok, error) => client.BigDB.LoadRange("PlayerObjects", "Rating", null, null, null, 10, ok, error));
			Assert.Equal(new[] { "p2", "p6", "p3", "p1", "p5" }, best.Select(o => o.GetString("UserId")));
			Assert.Throws<AggregateException>(() => Service.Ask<DatabaseObject>((ok, error) => client.BigDB.CreateObject("PlayerObjects", "p6", p6, ok, error)));
			Assert.Null(Service.Ask<DatabaseObject>((ok, error) => client.BigDB.Load("PlayerObjects", "nobody", ok, error)));
		}
	}

	[Fact]
	public void RegistrationRefusesMissingTakenAndBadData()
	{
		using (new Service())
		{
			Func<string, string, string, Client> register = (user, password, email) => Service.Ask<Client>((ok, error) => PlayerIO.QuickConnect.SimpleRegister("game", user, password, email, null, null, null, null, null, ok, e => error(e)));
			Assert.Equal("kim", register("kim", "pw", "kim@example.com").ConnectUserId);
			Assert.Throws<AggregateException>(() => register("kim", "pw", "other@example.com"));
			Assert.Throws<AggregateException>(() => register("lee", "pw", "kim@example.com"));
			Assert.Throws<AggregateException>(() => register("lee", "pw", "lee-at-example.com"));
			Assert.Throws<AggregateException>(() => register("lee", "", "lee@example.com"));
			Assert.Equal("kim", Service.Ask<Client>((ok, error) => PlayerIO.QuickConnect.SimpleConnect("game", "kim@example.com", "pw", null, ok, error)).ConnectUserId);
			Assert.Throws<AggregateException>(() => Service.Ask<Client>((ok, error) => PlayerIO.QuickConnect.SimpleConnect("game", "kim", "bad", null, ok, error)));
		}
	}
}
