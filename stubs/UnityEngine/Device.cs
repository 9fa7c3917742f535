// Stand-in for the phone the game runs on: it reads a person's commands, one a line, while the
// frames keep running, and prints the screen as a list of the controls drawn.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public class Device
	{
		readonly World world;
		float waitUntil;

		public Device(World world) { this.world = world; }

		/// <summary>True while the last command is still taking effect.</summary>
		public bool Busy { get { return world.InputPending || world.time < waitUntil; } }

		public void Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0])
			{
				case "screen":
					foreach (Drawn d in world.Screen) { world.Out.WriteLine(d); }
					world.Out.WriteLine("--");
					break;
				case "press":
					Drawn control = world.Screen.LastOrDefault(d => d.text == argument && (d.kind == "Button" || d.kind == "Texture"));
					if (control == null) { world.Out.WriteLine("no control " + argument); break; }
					world.Tap(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
					break;
				case "click":
					string[] xy = argument.Split(' ');
					world.Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
					break;
				case "tap":
					Vector2? point = world.ScreenPointOf(argument);
					if (point == null) { world.Out.WriteLine("no object " + argument); break; }
					world.Tap(point.Value.x, point.Value.y);
					break;
				case "type": world.Type(argument); break;
				case "back": world.Back(); break;
				case "wait": waitUntil = world.time + float.Parse(argument, CultureInfo.InvariantCulture); break;
				case "quit": world.quit = true; break;
				case "": break;
				default: world.Out.WriteLine("commands: screen, press NAME, click X Y, tap OBJECT, type TEXT, back, wait SECONDS, quit"); break;
			}
		}

		/// <summary>Runs the loop, speed times real time, taking commands from the input until quit or its end.</summary>
		public void Run(TextReader input, double speed)
		{
			BlockingCollection<string> lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				for (string l = input.ReadLine(); l != null; l = input.ReadLine()) { lines.Add(l); }
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();
			world.Step();
			DateTime start = DateTime.UtcNow;
			float startTime = world.time;
			while (!world.quit)
			{
				string line;
				if (!Busy && lines.TryTake(out line)) { Execute(line); }
				else if (!Busy && lines.IsCompleted) { break; }
				world.Step();
				double ahead = (world.time - startTime) / speed - (DateTime.UtcNow - start).TotalSeconds;
				if (ahead > 0.001) { Thread.Sleep(TimeSpan.FromSeconds(ahead)); }
			}
		}
	}
}
