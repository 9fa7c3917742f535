using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using PlayerIOClient;
using PlayerIOServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as the start joins it, driven through the device's commands.</summary>
public class Game
{
	public readonly World world;
	public readonly Scene scene;
	public readonly Device device;
	public readonly StringWriter output = new StringWriter();
	public readonly string prefs;
	public double speed;

	/// <summary>
	/// Without a prefs path, a temporary file name is taken and the file deleted, so the world
	/// starts with no stored prefs; passing another game's path reopens its stored account.
	/// </summary>
	public Game(string prefs = null, double speed = 0)
	{
		this.prefs = prefs ?? Path.GetTempFileName();
		if (prefs == null) { File.Delete(this.prefs); }
		this.speed = speed;
		world = new World(this.prefs);
		world.Out = output;
		scene = new Scene();
		device = new Device(world);
		world.Step();
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			device.Execute(command);
			// Each command is followed by stepping until Busy turns false, with 120 seconds
			// allowed; the command is the failure message, so a stuck test names where it stopped.
			Assert.True(world.RunUntil(() => !device.Busy, 120, speed), command);
		}
	}

	public bool Shows(string text) { return world.Screen.Any(d => d.text == text); }

	public void Until(Func<bool> condition, float seconds = 60)
	{
		Assert.True(world.RunUntil(condition, seconds, speed), string.Join("\n", world.Screen));
	}

	public void WaitFor(string text, float seconds = 60) { Until(() => Shows(text), seconds); }

	/// <summary>Clicks the n-th text or password field on the screen and types into it.</summary>
	public void Fill(int n, string text)
	{
		// ElementAt counts text and password fields in drawing order and throws when fewer than n
		// + 1 are shown.
		Drawn field = world.Screen.Where(d => d.kind.EndsWith("Field")).ElementAt(n);
		Do("click " + (field.rect.x + field.rect.width / 2) + " " + (field.rect.y + field.rect.height / 2), "type " + text);
	}

	/// <summary>From the intro to the main menu, with the stored account or none.</summary>
	public void ToMenu()
	{
		WaitFor("aButtonStart");
		Do("press aButtonStart");
		WaitFor("aButtonSingleGame");
	}

	public void Register(string name, string password, string email)
	{
		Do("press aButtonSignIn", "press aButtonSignUp");
		Fill(0, name);
		Fill(1, password);
		Fill(2, email);
		Do("press aButtonRegister");
	}

	public static T Get<T>(object script, string field)
	{
		// GetField on the runtime type finds its public and private instance fields but not
		// private fields declared in a base class; an unknown name ends in a
		// NullReferenceException.
		return (T)script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(script);
	}

	public static void Set(object script, string field, object value)
	{
		script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
	}

	public static object Call(object script, string method, params object[] args)
	{
		return script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(script, args);
	}

	/// <summary>Whether the shot marker of a cell of the opponent's (or own) board is shown.</summary>
	public bool Marked(string board, int x, int z)
	{
		// Sets World.Current to this game before the static GameObject.Find, as tests keep two
		// worlds alive at once; First throws if no child is named After_x_z.
		World.Current = world;
		return ((Transform)GameObject.Find(board).transform).Cast<Transform>().First(t => t.name == "After_" + x + "_" + z).gameObject.activeSelf;
	}

	/// <summary>Steps two games in turn, speed times real time, until the condition holds.</summary>
	public static void Both(Game a, Game b, Func<bool> condition, float seconds)
	{
		DateTime start = DateTime.UtcNow;
		float startTime = a.world.time;
		while (!condition())
		{
			// The time limit runs on a's clock only, and a failure prints both screens separated
			// by --.
			Assert.True(a.world.time < startTime + seconds, string.Join("\n", a.world.Screen) + "\n--\n" + string.Join("\n", b.world.Screen));
			a.world.Step();
			b.world.Step();
			// Pacing uses a's speed: at speed 20, 2 seconds of game time should take 0.1 s, so if
			// only 0.05 s has passed the loop sleeps the other 0.05 s.
			double ahead = (a.world.time - startTime) / a.speed - (DateTime.UtcNow - start).TotalSeconds;
			if (ahead > 0.001) { System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead)); }
		}
	}
}

/// <summary>The online-service stand-in on a free loopback port, for one test.</summary>
public class Service : IDisposable
{
	public readonly Server server;
	public readonly StringWriter log = new StringWriter();

	public Service(string seed = null)
	{
		// Port 0 lets the server pick a free port, read back from server.Port; without a seed,
		// data.json beside the test binaries is loaded.
		server = new Server(JsonNode.Parse(seed ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject(), 0);
		server.Log = log;
		server.Start();
		Environment.SetEnvironmentVariable("PLAYERIO_SERVER", "127.0.0.1:" + server.Port);
	}

	public void Dispose() { server.Stop(); }

	/// <summary>Calls the service through its client library and waits for the answer.</summary>
	public static T Ask<T>(Action<Callback<T>, Callback<PlayerIOError>> call)
	{
		SynchronizationContext.SetSynchronizationContext(null);
		TaskCompletionSource<T> answer = new TaskCompletionSource<T>();
		// An error callback becomes an exception carrying its message, which Result rethrows
		// inside an AggregateException; no answer within 10 seconds fails the assert.
		call(v => answer.SetResult(v), e => answer.SetException(new Exception(e.Message)));
		Assert.True(answer.Task.Wait(10000));
		return answer.Task.Result;
	}

	public DatabaseObject Load(string table, string key)
	{
		Client client = Ask<Client>((ok, error) => PlayerIO.Connect("game", "public", "tests", null, null, null, ok, error));
		return Ask<DatabaseObject>((ok, error) => client.BigDB.Load(table, key, ok, error));
	}
}
