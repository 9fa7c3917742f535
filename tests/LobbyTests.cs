using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The multiplayer lobby, a match between two players and one against a computer player.</summary>
public class LobbyTests
{
	static Game Registered(string name)
	{
		// Registration runs at 5 times real time, and everything after it at 20.
		Game g = new Game(speed: 5);
		g.ToMenu();
		g.Register(name, "pw", name + "@example.com");
		g.WaitFor("Hi " + name);
		g.speed = 20;
		return g;
	}

	static void Enter(Game g, string lobby)
	{
		g.Do("press aButtonMultiPlayers");
		g.WaitFor(lobby);
		g.Do("press " + lobby);
		g.Until(() => g.world.Screen.Any(d => d.text.EndsWith("You!!!")));
	}

	static void Press(Game g, Game other, string command)
	{
		g.device.Execute(command);
		// Executing on g alone would leave other unstepped; Both advances the two worlds together
		// until g's command has taken effect, within 5 seconds.
		Game.Both(g, other, () => !g.device.Busy, 5);
	}

	/// <summary>During the 30 s to hide the ships: zooms out so that the whole board shows.</summary>
	static void ZoomOut(Game g, Game other)
	{
		foreach (string button in new[] { "aCamera", "aZoomMinus", "aZoomMinus", "aZoomMinus", "aZoomMinus", "aZoomMinus", "aButtonBack" }) { Press(g, other, "press " + button); }
	}

	/// <summary>A cell of the board that holds a ship afloat (or open water), not fired at yet.</summary>
	static int[] Cell(MultiScript board, string area, int value)
	{
		int[,] cells = Game.Get<int[,]>(board, area);
		// Scans x, then z, and returns the first match; with no match it returns null, and Tap
		// then throws.
		for (int x = 0; x < 10; x++) { for (int z = 0; z < 10; z++) { if (cells[x, z] == value) { return new[] { x, z }; } } }
		return null;
	}

	/// <summary>
	/// Names the board object at that cell, for the device's tap command.
	/// </summary>
	static string Tap(int[] cell) { return "tap Place" + cell[0] + "_" + cell[1]; }

	[Fact]
	public void LobbyListsRoomsShowsPlayersAndChats()
	{
		using (new Service())
		{
			Game g = Registered("eve");
			Enter(g, "aLobbyButtons1");
			Assert.True(g.Shows("eve ( Rating = 1000 )") && g.Shows("profileAvatars0") && g.Shows("aFlagImages63") && g.Shows("aTextureMedals0"));
			Assert.True(g.Shows("Server:\nUser 'eve' joined to room.\n"));
			Game other = Registered("fox");
			other.Do("press aButtonMultiPlayers");
			other.WaitFor("Players: 1");
			Assert.True(other.Shows("Players: 10") && other.Shows("Empty"));
			Enter(other, "aLobbyButtons1");
			Press(g, other, "press aButtonShare");
			// The share stub writes through World.Current.Out, and its line is expected in eve's
			// captured output.
			Assert.Contains("share: share sheet opened", g.output.ToString());
			Game.Both(g, other, () => g.Shows("Send"), 10);
			g.Fill(0, "hello");
			Press(g, other, "press Send");
			Game.Both(g, other, () => g.Shows("eve says:\nhello\n") && other.Shows("eve says:\nhello\n"), 10);
		}
	}

	[Fact]
	public void MatchBetweenTwoPlayersEndsWithRatingsForBoth()
	{
		using (Service service = new Service())
		{
			Game a = Registered("pia"), b = Registered("rob");
			Enter(a, "aLobbyButtons2");
			Enter(b, "aLobbyButtons2");
			Game.Both(a, b, () => a.Shows("aButtonAskForTheGame"), 30);
			Press(a, b, "press aButtonAskForTheGame");
			Game.Both(a, b, () => b.Shows("aButtonAccept"), 30);
			// rob accepts after pia stopped waiting (10 s) but within his own 12 s: no match starts,
			// and his wait for it runs out, back to the players.
			Game.Both(a, b, () => a.scene.lobby.mainMode == "Moment", 11);
			Press(b, a, "press aButtonAccept");
			Game.Both(a, b, () => b.scene.lobby.mainMode == "ShowPlayers" && a.Shows("aButtonAskForTheGame"), 25);
			Press(a, b, "press aButtonAskForTheGame");
			Game.Both(a, b, () => b.Shows("aButtonAccept"), 30);
			Press(b, a, "press aButtonAccept");
			Game.Both(a, b, () => a.scene.multi.mainMode == "Options" && b.scene.multi.mainMode == "Options", 30);
			ZoomOut(a, b);
			ZoomOut(b, a);
			// rob moves first and misses once; pia then sinks the whole fleet, a hit keeping the turn.
			bool missed = false;
			int hits = 0;
			while (a.scene.multi.mainMode != "PlayAgain" || b.scene.multi.mainMode != "PlayAgain")
			{
				// Each player reads the other game's ownArea: a cell valued 0 for rob's single
				// miss, cells valued 1 for pia's hits.
				if (!missed && b.scene.multi.mainMode == "IzaberiMetu")
				{
					Press(b, a, Tap(Cell(a.scene.multi, "ownArea", 0)));
					missed = true;
				}
				else if (missed && hits < 20 && a.scene.multi.mainMode == "IzaberiMetu")
				{
					Press(a, b, Tap(Cell(b.scene.multi, "ownArea", 1)));
					hits++;
				}
				else
				{
					int frames = 0;
					// frames is checked before each pair of steps and is true on its sixth check,
					// so both games advance five frames.
					Game.Both(a, b, () => frames++ == 5, 1);
				}
				Assert.True(a.world.time < 1000, a.scene.multi.mainMode + " / " + b.scene.multi.mainMode);
			}
			// Both start at 1000, a gap of 0: the winner gains 2 to 1002 and the loser drops the
			// same 2 to 998.
			Game.Both(a, b, () => a.scene.start.profile.GetInt("Rating") == 1002 && b.scene.start.profile.GetInt("Rating") == 998, 10);
			Assert.Equal(1, service.Load("PlayerObjects", "pia").GetInt("Won"));
			Assert.Equal(1, service.Load("PlayerObjects", "rob").GetInt("Lost"));
			Press(a, b, "press aButtonBack");
			Game.Both(a, b, () => a.Shows("pia ( Rating = 1002 )") && a.Shows("rob ( Rating = 998 )"), 10);
			// A new game on rob's prefs file greets rob without signing in, so the account and its
			// rating were stored.
			Game again = new Game(b.prefs, 5);
			again.ToMenu();
			again.WaitFor("Hi rob");
			again.Do("press aButtonTopPlayers");
			again.Until(() => again.Shows("1. pia\nRating: ( 1002 )   Won / Lost ( 1 / 0 )") && again.Shows("2. rob\nRating: ( 998 )   Won / Lost ( 0 / 1 )"));
			again.Do("press aTextureBack", "press aButtonStatistics");
			again.Until(() => again.world.Screen.Any(d => d.text.StartsWith("1. ") && d.text.EndsWith(" pia")) && again.Shows("W/L: 0 / 1") && again.Shows("Rating: 998"));
		}
	}

	/// <summary>Challenges a computer player of Lobby-1, the one whose row shows that label.</summary>
	static void Challenge(Game g, string label)
	{
		Enter(g, "aLobbyButtons0");
		g.WaitFor(label);
		// SkipWhile drops controls drawn before the label, so the first ask button after it is the
		// one on that row.
		Drawn ask = g.world.Screen.SkipWhile(d => d.text != label).First(d => d.text == "aButtonAskForTheGame");
		g.Do("click " + (ask.rect.x + ask.rect.width / 2) + " " + (ask.rect.y + ask.rect.height / 2));
		g.Until(() => g.scene.multi.mainMode == "Options");
		Assert.Equal("AI-Kid", g.scene.lobby.opponentName);
	}

	[Fact]
	public void MatchAgainstAComputerPlayer()
	{
		using (Service service = new Service())
		{
			Game g = Registered("quin");
			Challenge(g, "AI-Kid ( Rating = 950 )");
			g.Do("press aCamera", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aButtonBack");
			while (g.scene.multi.mainMode != "PlayAgain")
			{
				// Shoots only cells of the computer's board valued 1; off turn, the world runs 0.1
				// seconds on a condition that never holds.
				if (g.scene.multi.mainMode == "IzaberiMetu") { g.Do(Tap(Cell(g.scene.multi, "opponentArea", 1))); }
				else { g.world.RunUntil(() => false, 0.1f, g.speed); }
				Assert.True(g.world.time < 1000, g.scene.multi.mainMode);
			}
			Assert.Equal("You won! Congratulations!", g.scene.lobby.mainMessage);
			// The stronger player gains 2 and a hundredth of the gap: 1000 over 950 gains 2.
			g.Until(() => g.scene.start.profile.GetInt("Rating") == 1002, 10);
			Assert.Equal(1, service.Load("PlayerObjects", "quin").GetInt("Won"));
		}
	}

	[Fact]
	public void ResigningToAWeakerComputerPlayerCostsTheUnderdogGain()
	{
		using (Service service = new Service())
		{
			Game g = Registered("ray");
			Challenge(g, "AI-Kid ( Rating = 950 )");
			g.Do("press aTextureBack", "press aButtonYes");
			// The underdog winner gains 5 and a twentieth of the gap: 950 over 1000 gains 7.
			g.Until(() => g.scene.start.profile.GetInt("Rating") == 993, 10);
			// ray loses the 7 the computer gains: 1000 − 7 = 993, in the database as in the
			// profile.
			Assert.Equal(993, service.Load("PlayerObjects", "ray").GetInt("Rating"));
			Assert.Equal(1, service.Load("PlayerObjects", "ray").GetInt("Lost"));
			Assert.Equal("You lost!", g.scene.lobby.mainMessage);
		}
		using (new Service())
		{
			// The back key while the computer player waits to shoot: the match ends there.
			Game g = Registered("sid");
			Challenge(g, "AI-Kid ( Rating = 950 )");
			g.Do("press aCamera", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aButtonBack");
			// The match may open on either turn; on sid's own turn one shot at a cell valued 0
			// hands the turn over.
			g.Until(() => g.scene.multi.mainMode == "IzaberiMetu" || g.scene.multi.mainMode == "Waiting");
			if (g.scene.multi.mainMode == "IzaberiMetu") { g.Do(Tap(Cell(g.scene.multi, "opponentArea", 0))); }
			g.Until(() => g.scene.multi.mainMode == "Waiting");
			// wait 3 keeps Do stepping 3 seconds of game time after the back key before the mode
			// is checked.
			g.Do("back", "wait 3");
			Assert.Equal("WinnerOpponent", g.scene.multi.mainMode);
			Assert.Equal("You lost!", g.scene.lobby.mainMessage);
		}
	}
}
