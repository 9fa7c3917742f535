using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 9, a single game against the computer, and the rules it rests on.</summary>
public class SingleGameTests
{
	/// <summary>From the menu into a prepared game: camera zoomed out so the whole board shows.</summary>
	static void Prepare(Game g, string opponent)
	{
		g.Do("press aButtonSingleGame", "press " + opponent);
		g.WaitFor("aZoomMinus");
		g.Do("press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aZoomMinus", "press aButtonBack");
		g.WaitFor("aButtonRandom");
	}

	/// <summary>Fires at the cells the chooser gives until the game is over; returns what the end said.</summary>
	static string Play(Game g, Func<int[]> choose)
	{
		g.Do("press aButtonStart");
		string end = null;
		while (g.scene.single.mainMode != "PlayAgain")
		{
			if (g.Shows("You are the WINNER!")) { end = "You are the WINNER!"; }
			if (g.Shows("You lost!")) { end = "You lost!"; }
			if (g.scene.single.mainMode == "FirePlayer")
			{
				int[] cell = choose();
				g.Do("tap Place" + cell[0] + "_" + cell[1]);
				Assert.DoesNotContain("no object", g.output.ToString());
			}
			else { g.world.RunUntil(() => false, 0.1f); }
			Assert.True(g.world.time < 3000, "the game does not end");
		}
		return end;
	}

	static int[] AnyCell(Game g)
	{
		for (int x = 0; x < 10; x++) { for (int z = 0; z < 10; z++) { if (!g.Marked("OpponentAfter", x, z)) { return new[] { x, z }; } } }
		return null;
	}

	static int[] ShipCell(Game g)
	{
		int[,] area = Game.Get<int[,]>(g.scene.single, "opponentArea");
		for (int x = 0; x < 10; x++) { for (int z = 0; z < 10; z++) { if (area[x, z] == 1) { return new[] { x, z }; } } }
		return null;
	}

	[Fact]
	public void TrainingGamePlaysToItsEndAndBackToTheOpponents()
	{
		Game g = new Game();
		g.ToMenu();
		Prepare(g, "aTrainingImage");
		string end = Play(g, () => AnyCell(g));
		Assert.Contains(end, new[] { "You are the WINNER!", "You lost!" });
		g.Do("press aButtonNewGame");
		Assert.Equal("ChooseOpponent", g.scene.start.mainMode);
	}

	[Fact]
	public void WinningALevelOpensTheNext()
	{
		Game g = new Game();
		g.ToMenu();
		g.Do("press aButtonSingleGame");
		Assert.True(g.Shows("aLockedImage") && !g.Shows("levelAvatars2"));
		Prepare(g, "levelAvatars1");
		Assert.Equal("You are the WINNER!", Play(g, () => ShipCell(g)));
		g.Do("press aButtonNewGame");
		Assert.True(g.Shows("levelAvatars2"));
		Assert.Equal(1, PlayerPrefs.GetInt("levelFinished", 0));
	}
}
