/*
 * Plays single games against the computer through the Game driver and checks the board rules
 * behind them. It reaches into SingleScript's private fields and methods with Game.Get, Set and
 * Call. Prepare and Training bring a game from the menu to the placing screen with the camera
 * zoomed out. Play then loops on the script's mainMode until PlayAgain, and Parts groups touching
 * ship cells so that a fleet can be compared with Fleet. Boards are 10 by 10 int arrays indexed
 * [x, z], matching the Place_x_z and ShipOwn object names that taps aim at.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A single game against the computer, and the rules it rests on.</summary>
public class SingleGameTests
{
	/// <summary>From the menu into a prepared game: camera zoomed out so the whole board shows.</summary>
	static void Prepare(Game g, string opponent)
	{
		// The opponent is given as the name of the image to press.
		g.Do("press aButtonSingleGame", "press " + opponent);
		g.WaitFor("aZoomMinus");
		// Five zoom-outs show the whole board. Back leaves the camera view, and the random button
		// shows placing has returned.
		g.Do("press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aButtonBack");
		g.WaitFor("aButtonRandom");
	}

	static Game Training()
	{
		Game g = new Game();
		g.ToMenu();
		Prepare(g, "aTrainingImage");
		return g;
	}

	/// <summary>The cells of the board around a cell, corners too.</summary>
	static IEnumerable<int[]> Around(int[] cell)
	{
		for (int x = cell[0] - 1; x <= cell[0] + 1; x++)
		{
			for (int z = cell[1] - 1; z <= cell[1] + 1; z++)
			{
				// Bounds keep neighbours on the board, and the cell itself is skipped, so a corner
				// cell yields 3 cells and an inner cell 8.
				if (x >= 0 && x < 10 && z >= 0 && z < 10 && (x != cell[0] || z != cell[1])) { yield return new[] { x, z }; }
			}
		}
	}

	/// <summary>Fires at the cells the chooser gives until the game is over; returns what the end said.</summary>
	static string Play(Game g, Func<int[]> choose)
	{
		g.Do("press aButtonStart");
		string end = null;
		// The end message is caught while looping, since it may be gone once PlayAgain is reached.
		while (g.scene.single.mainMode != "PlayAgain")
		{
			if (g.Shows("You are the WINNER!")) { end = "You are the WINNER!"; }
			if (g.Shows("You lost!")) { end = "You lost!"; }
			// The player only chooses in FirePlayer; every other mode is left to run in steps of
			// 0.1.
			if (g.scene.single.mainMode == "FirePlayer")
			{
				int[] cell = choose();
				g.Do("tap Place" + cell[0] + "_" + cell[1]);
				// The output must never record a tap that landed on no object.
				Assert.DoesNotContain("no object", g.output.ToString());
			}
			else { g.world.RunUntil(() => false, 0.1f); }
			// Guards against a game that never ends.
			Assert.True(g.world.time < 3000, "the game does not end");
		}
		return end;
	}

	static int[] AnyCell(Game g)
	{
		// Returns the first cell not yet marked in OpponentAfter, scanning x then z, or null once
		// every cell is marked.
		for (int x = 0; x < 10; x++) { for (int z = 0; z < 10; z++) { if (!g.Marked("OpponentAfter", x, z)) { return new[] { x, z }; } } }
		return null;
	}

	static int[] ShipCell(Game g)
	{
		// Returns the first cell holding 1 in the private opponentArea, scanning x then z.
		int[,] area = Game.Get<int[,]>(g.scene.single, "opponentArea");
		for (int x = 0; x < 10; x++) { for (int z = 0; z < 10; z++) { if (area[x, z] == 1) { return new[] { x, z }; } } }
		return null;
	}

	[Fact]
	public void TrainingGamePlaysToItsEndAndBackToTheOpponents()
	{
		Game g = Training();
		string end = Play(g, () => AnyCell(g));
		Assert.Contains(end, new[] { "You are the WINNER!", "You lost!" });
		g.Do("press aButtonNewGame");
		// A new game goes back to choosing the opponent.
		Assert.Equal("ChooseOpponent", g.scene.start.mainMode);
		// The back key as the camera turns to the computer's shot: the question waits for an answer.
		g.Do("press aTrainingImage");
		g.WaitFor("aButtonRandom");
		g.Do("press aButtonStart");
		SingleScript s = g.scene.single;
		int[,] area = Game.Get<int[,]>(s, "opponentArea");
		// The player fires only at untried water, so each turn passes to the computer. The loop
		// stops just as the camera turns toward the computer's shot.
		while (s.mainMode != "CameraInGameAnimation" || s.nextMode != "FireOpponent")
		{
			g.Until(() => s.mainMode == "FirePlayer" || (s.mainMode == "CameraInGameAnimation" && s.nextMode == "FireOpponent"));
			if (s.mainMode == "FirePlayer")
			{
				// Index i maps to x = i / 10 and z = i % 10; 23 gives cell [2, 3].
				int[] water = Enumerable.Range(0, 100).Select(i => new[] { i / 10, i % 10 }).First(c => area[c[0], c[1]] == 0 && !g.Marked("OpponentAfter", c[0], c[1]));
				g.Do("tap Place" + water[0] + "_" + water[1]);
			}
			Assert.True(g.world.time < 3000, s.mainMode);
		}
		// After back and three seconds the mode sits at BackToOptions, waiting for an answer.
		g.Do("back", "wait 3");
		Assert.Equal("BackToOptions", s.mainMode);
		g.Do("press aButtonYes");
		Assert.Equal("MainMenu", g.scene.start.mainMode);
		// The back key in the countdown, and leaving: the game does not start behind the menu.
		g.Do("press aButtonSingleGame", "press aTrainingImage");
		g.WaitFor("aButtonRandom");
		// Start, then back and yes during the countdown; four seconds later the script is still in
		// Menu.
		g.Do("press aButtonStart", "back", "press aButtonYes", "wait 4");
		Assert.Equal("Menu", s.mainMode);
	}

	[Fact]
	public void WinningALevelOpensTheNext()
	{
		Game g = new Game();
		g.ToMenu();
		g.Do("press aButtonSingleGame");
		// At first only level 1 is open; level 2 is locked.
		Assert.True(g.Shows("aLockedImage") && !g.Shows("levelAvatars2"));
		Prepare(g, "levelAvatars1");
		// Firing only at ship cells never misses, so the game must end in a win.
		Assert.Equal("You are the WINNER!", Play(g, () => ShipCell(g)));
		g.Do("press aButtonNewGame");
		Assert.True(g.Shows("levelAvatars2"));
		Assert.Equal(1, PlayerPrefs.GetInt("levelFinished", 0));
	}

	/// <summary>The groups of ship cells that touch (corners too), largest first.</summary>
	static List<List<int[]>> Parts(int[,] area)
	{
		// Flood fill with an explicit stack. Each unseen nonzero cell starts a group, and cells
		// are marked seen when pushed so none enters twice. Any nonzero value counts as ship.
		bool[,] seen = new bool[10, 10];
		List<List<int[]>> parts = new List<List<int[]>>();
		for (int x = 0; x < 10; x++)
		{
			for (int z = 0; z < 10; z++)
			{
				if (area[x, z] == 0 || seen[x, z]) { continue; }
				List<int[]> part = new List<int[]>();
				Stack<int[]> open = new Stack<int[]>(new[] { new[] { x, z } });
				seen[x, z] = true;
				while (open.Count > 0)
				{
					int[] c = open.Pop();
					part.Add(c);
					for (int dx = -1; dx <= 1; dx++)
					{
						for (int dz = -1; dz <= 1; dz++)
						{
							int nx = c[0] + dx, nz = c[1] + dz;
							if (nx >= 0 && nx < 10 && nz >= 0 && nz < 10 && area[nx, nz] != 0 && !seen[nx, nz]) { seen[nx, nz] = true; open.Push(new[] { nx, nz }); }
						}
					}
				}
				parts.Add(part);
			}
		}
		// OrderByDescending is stable, so groups of equal size keep their scan order.
		return parts.OrderByDescending(p => p.Count).ToList();
	}

	/// <summary>
	/// A legal fleet gives exactly Fleet; two ships touching even at a corner would merge, turning
	/// a 2 and a 1 into one group of 3.
	/// </summary>
	static int[] Groups(int[,] area) { return Parts(area).Select(p => p.Count).ToArray(); }

	/// <summary>
	/// One ship of four cells, two of three, three of two and four of one: twenty cells in all.
	/// </summary>
	static readonly int[] Fleet = { 4, 3, 3, 2, 2, 2, 1, 1, 1, 1 };

	[Fact]
	public void RandomFleetsStayOnTheBoardAndNeverTouch()
	{
		Game g = Training();
		for (int i = 0; i < 25; i++)
		{
			// Both boards are checked on the first layout and after each of 24 redraws.
			Assert.Equal(Fleet, Groups(Game.Get<int[,]>(g.scene.single, "ownArea")));
			Assert.Equal(Fleet, Groups(Game.Get<int[,]>(g.scene.single, "opponentArea")));
			g.Do("press aButtonRandom");
		}
		// In a match the computer's fleet is placed by the same rule, on its own board: it may
		// stand where the player's own ships stand.
		bool sameCell = false;
		for (int i = 0; i < 20; i++)
		{
			g.scene.multi.PrepareNewGame();
			int[,] own = Game.Get<int[,]>(g.scene.multi, "ownArea"), opponent = Game.Get<int[,]>(g.scene.multi, "opponentArea");
			Assert.Equal(Fleet, Groups(opponent));
			// Over twenty fresh matches, at least one cell must hold a ship on both boards.
			for (int x = 0; x < 10; x++) { for (int z = 0; z < 10; z++) { sameCell |= own[x, z] == 1 && opponent[x, z] == 1; } }
		}
		Assert.True(sameCell);
	}

	[Fact]
	public void PlacementChecksBoundsAndNeighboursAndTheSearchWraps()
	{
		Game g = Training();
		SingleScript s = g.scene.single;
		int[,] area = new int[10, 10];
		// A fresh empty board replaces the random one, so only the cells set below are taken.
		Game.Set(s, "ownArea", area);
		Game.Get<int[]>(s, "ownShipsModel")[9] = 9;
		// Ship 9 at 0, 7 is refused on the empty board.
		Assert.False((bool)Game.Call(s, "IsPosibblePlace", 9, 0, 7, 0));
		// On the empty board the search from 8, 9 returns [0, 9]. Once [1, 8] is taken it returns
		// [0, 0], so the search wraps past the board's end.
		Assert.Equal(new[] { 0, 9 }, (int[])Game.Call(s, "CorrectPosition", 9, 8, 9, 1));
		area[1, 8] = 1;
		Assert.Equal(new[] { 0, 0 }, (int[])Game.Call(s, "CorrectPosition", 9, 8, 9, 1));
		// With a ship cell at [1, 8], placing at 2, 7 is refused and 3, 6 is accepted.
		Assert.False((bool)Game.Call(s, "IsPosibblePlace", 0, 2, 7, 0));
		Assert.True((bool)Game.Call(s, "IsPosibblePlace", 0, 3, 6, 0));
	}

	[Fact]
	public void AHitKeepsTheTurnAndASinkMarksTheCellsAround()
	{
		Game g = Training();
		g.Do("press aButtonStart");
		SingleScript s = g.scene.single;
		// Parts sorts largest first, so this is the four-cell ship.
		List<int[]> ship = Parts(Game.Get<int[,]>(s, "opponentArea"))[0];
		int model = Game.Get<int[]>(s, "opponentShipsModel")[9];
		g.Until(() => s.mainMode == "FirePlayer", 300);
		// The computer may fire first and sink a ship of the player's: count only the player's sink.
		int fires = Fires(g);
		foreach (int[] cell in ship)
		{
			g.Until(() => s.mainMode == "FirePlayer", 300);
			g.Do("tap Place" + cell[0] + "_" + cell[1]);
			// Each hit enters Fire and then returns to FirePlayer rather than Opponent: a hit
			// keeps the turn.
			Assert.Equal("Fire", s.mainMode);
			g.Until(() => s.mainMode == "FirePlayer" || s.mainMode == "Opponent");
			Assert.Equal("FirePlayer", s.mainMode);
		}
		// Status [9, 0] reaching 0 marks ship 9, the largest, as sunk; its model then shows.
		Assert.Equal(0, Game.Get<int[,]>(s, "opponentShipsStatus")[9, 0]);
		Assert.True(g.scene.single.opponentShips[model].activeSelf);
		// Every cell around the sunk ship, corners too, is marked as ruled out.
		foreach (int[] cell in ship.SelectMany(Around)) { Assert.True(g.Marked("OpponentAfter", cell[0], cell[1])); }
		// One fire effect is added per cell of the four-cell ship.
		Assert.Equal(fires + 4, Fires(g));
		Assert.DoesNotContain(g.scene.single.newInstantiate.Cast<Transform>(), t => t.name == "InjOpp9");
	}

	static int Fires(Game g) { return g.scene.single.newInstantiate.Cast<Transform>().Count(t => t.name == "Effect22(Clone)"); }

	[Fact]
	public void TheComputerSinksAShipAndRulesOutTheCellsAround()
	{
		Game g = Training();
		g.Do("press aButtonStart");
		SingleScript s = g.scene.single;
		// Row 0 gives ship 0's position in columns 1 and 2. A single shot there leaves its status
		// [0, 0] at 0, so ship 0 has one cell.
		int[,] own = Game.Get<int[,]>(s, "ownShipsStatus");
		Game.Set(s, "placeX", own[0, 1]);
		Game.Set(s, "placeZ", own[0, 2]);
		// Forcing the mode makes the computer fire at once at the cell set above.
		s.mainMode = "FireOpponent";
		g.Until(() => s.mainMode == "OpponentExplosion", 3);
		int[,] known = Game.Get<int[,]>(s, "currentArrea");
		Assert.Equal(0, own[0, 0]);
		// A sink keeps the computer's turn.
		Assert.Equal("FireOpponent", s.nextMode);
		foreach (int[] cell in Around(new[] { own[0, 1], own[0, 2] }))
		{
			// Every neighbour becomes 7 in the computer's known board and is marked on the own
			// board.
			Assert.Equal(7, known[cell[0], cell[1]]);
			Assert.True(g.Marked("OwnAfter", cell[0], cell[1]));
		}
	}

	[Fact]
	public void TheComputerAimsNextToAHitElseAtTheLargestOpenWater()
	{
		Game g = Training();
		SingleScript s = g.scene.single;
		int[,] known = new int[10, 10];
		known[4, 4] = 9;
		// The test sets a 9 with four 8s beside it, in the code's own encoding.
		known[5, 4] = known[3, 4] = known[4, 5] = known[4, 3] = 8;
		Game.Set(s, "currentArrea", known);
		Game.Call(s, "SmartOpponent");
		int px = Game.Get<int>(s, "placeX"), pz = Game.Get<int>(s, "placeZ");
		// SmartOpponent picks one of the four cells at distance 1 and writes 7 there.
		Assert.Equal(1, Math.Abs(px - 4) + Math.Abs(pz - 4));
		Assert.Equal(7, known[px, pz]);

		known = new int[10, 10];
		// Column 3 set to 7 splits the board into 30 open cells for x 0 to 2 and 60 for x 4 to 9.
		// Ten moves must all land in the larger part.
		for (int z = 0; z < 10; z++) { known[3, z] = 7; }
		Game.Set(s, "currentArrea", known);
		for (int i = 0; i < 10; i++)
		{
			Game.Call(s, "NewSmartMove");
			Assert.True(Game.Get<int>(s, "placeX") > 3);
		}

		g.scene.start.levelId = 0;
		known = new int[10, 10];
		for (int x = 0; x < 10; x++) { for (int z = 0; z < 10; z++) { known[x, z] = 7; } }
		// Only [6, 2] is left open, so with levelId 0 the move must pick exactly that cell.
		known[6, 2] = 0;
		Game.Set(s, "currentArrea", known);
		Game.Call(s, "NewSmartMove");
		Assert.Equal(6, Game.Get<int>(s, "placeX"));
		Assert.Equal(2, Game.Get<int>(s, "placeZ"));
	}

	[Fact]
	public void EditPicksAShipAndMovesRotatesAndReshapesIt()
	{
		Game g = Training();
		SingleScript s = g.scene.single;
		string[] buttons = { "aRorateRight", "aArrowLeft", "aArrowDown", "aTransformShip", "aRorateLeft", "aArrowRight", "aArrowUp" };
		// A tap on a button also picks the ship under it: at 100 degrees the own board lies below the buttons.
		g.Do("press aCamera", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aButtonBack");
		// Taps section 0 of ship 9's model on the own board.
		g.Do("press aEdit", "tap ShipOwn" + Game.Get<int[]>(s, "ownShipsModel")[9] + "_0");
		// In some random fleets ship 9 is boxed in and the code offers it no move: draw another.
		for (int draws = 0; !buttons.Any(g.Shows); draws++)
		{
			Assert.True(draws < 20, "no ship 9 that the code offers a move for");
			g.Do("press aTextureBack", "press aButtonRandom", "press aEdit");
			g.Do("tap ShipOwn" + Game.Get<int[]>(s, "ownShipsModel")[9] + "_0");
		}
		int[] models = Game.Get<int[]>(s, "ownShipsModel");
		Assert.Equal("EditOk", s.mainMode);
		Assert.Equal(9, s.editId);
		// A fingerprint of the own board, ship 9's model and its y rotation; every offered button
		// must change at least one of them.
		Func<string> edited = () => string.Join(",", Game.Get<int[,]>(s, "ownArea").Cast<int>()) + models[9] + s.ownShips[models[9]].transform.localEulerAngles.y;
		foreach (string button in buttons)
		{
			if (!g.Shows(button)) { continue; }
			string before = edited();
			g.Do("press " + button);
			Assert.True(before != edited(), button);
			// After each edit the fleet must still be legal, with no ship touching another.
			Assert.Equal(Fleet, Groups(Game.Get<int[,]>(s, "ownArea")));
		}
		g.Do("press aTextureBack");
		// Back leaves editing and returns to Options.
		Assert.Equal("Options", s.mainMode);
	}
}
