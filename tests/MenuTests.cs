/*
 * Drives the start scene through a scripted Game, with a local Service as the account store where
 * needed. Each test moves a Game to the menu with ToMenu, sends presses, taps and field entries
 * through Do and Fill, and waits for on-screen text or object names with WaitFor. It then checks
 * the screen, the stored records or the output log. Registered is the shared setup: it yields a
 * signed-in game whose prefs can seed a later Game, so that game starts with the stored account.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The start, the account, the menus, the end screen and the ads.</summary>
public class MenuTests
{
	/// <summary>
	/// Registers an account whose password and e-mail are built from the name, and returns once the
	/// greeting shows. Callers can therefore read prefs or press signed-in buttons straight away.
	/// </summary>
	static Game Registered(string name)
	{
		Game g = new Game(speed: 5);
		g.ToMenu();
		g.Register(name, "pw-" + name, name + "@example.com");
		g.WaitFor("Hi " + name);
		return g;
	}

	[Fact]
	public void StartSignsInWithTheStoredAccountOrAsksToSignIn()
	{
		// Declared outside the service block so the stored account survives into the second half,
		// where the service no longer answers.
		string ann;
		using (new Service())
		{
			// Without prefs there is no stored account, so reaching the menu must end at the
			// sign-in request.
			Game fresh = new Game(speed: 5);
			fresh.WaitFor("aButtonStart");
			Assert.True(fresh.scene.start.introObject.activeSelf);
			fresh.ToMenu();
			fresh.WaitFor("Please Sign In!");
			ann = Registered("ann").prefs;
			// The registered game's prefs give the new game that account, so it greets without a
			// sign-in.
			Game again = new Game(ann, 5);
			again.ToMenu();
			again.WaitFor("Hi ann");
		}
		// A service that takes the connection and does not answer: after ten seconds the menu asks
		// to sign in.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		// Port 0 lets the system choose a free port; the listener accepts connections but nothing
		// ever replies.
		silent.Start();
		Environment.SetEnvironmentVariable("PLAYERIO_SERVER", "127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		Game waiting = new Game(ann);
		waiting.ToMenu();
		// With no answer from the service the game counts as signed out, so top players offers the
		// sign-in button and prompt instead.
		waiting.Do("press aButtonTopPlayers");
		Assert.True(waiting.Shows("aButtonSignIn") && waiting.Shows("Please sign in first!"));
		silent.Stop();
	}

	[Fact]
	public void RegisterCreatesTheProfileAndRefusesReservedNamesAndBadData()
	{
		using (Service service = new Service())
		{
			Game g = new Game(speed: 5);
			g.ToMenu();
			// The reserved name is refused with its own message, before any field checks below.
			g.Register("AI-Kid", "pw", "kid@example.com");
			g.WaitFor("Sorry! Reserved name!");
			// Only fields 0 and 2 are refilled; field 1 keeps what Register typed.
			g.Fill(0, "bob");
			g.Fill(2, "bob-at-example.com");
			g.Do("press aButtonRegister");
			g.WaitFor("Invalid registration data! Try again!");
			g.Fill(2, "bob@example.com");
			g.Do("press aButtonRegister");
			g.WaitFor("Hi bob");
			// A fresh store hands out RegisterId 1 and moves the shared counter NextRegisterId on
			// to 2.
			Assert.Equal(1, service.Load("PlayerObjects", "bob").GetInt("RegisterId"));
			Assert.Equal(2, service.Load("RegisteredUsers", "Default").GetInt("NextRegisterId"));
			g.Do("press aButtonProfile");
			// A new profile starts at rating 1000 with flag image 63 and no games played.
			Assert.True(g.Shows("Rating: 1000") && g.Shows("aFlagImages63") && g.Shows("Won / Lost : 0 / 0"));
		}
	}

	[Fact]
	public void SignInRefreshAndDisconnect()
	{
		using (new Service())
		{
			Registered("cat");
			Game g = new Game(speed: 5);
			g.ToMenu();
			g.Do("press aButtonSignIn");
			g.Fill(0, "cat@example.com");
			g.Fill(1, "wrong");
			g.Do("press aButtonLogin");
			// A wrong password shows the same message as a network failure.
			g.WaitFor("Internet error!");
			g.Fill(0, "cat@example.com");
			g.Fill(1, "pw-cat");
			g.Do("press aButtonLogin");
			g.WaitFor("Hi cat");
			// Logout leads to a choice: refresh signs back in with the stored account, while
			// disconnect forgets it and resets userId to "0".
			g.Do("press aButtonProfile", "press aButtonLogout", "press aButtonRefresh");
			g.WaitFor("Hi cat");
			g.Do("press aButtonProfile", "press aButtonLogout", "press aButtonDisconnect");
			g.WaitFor("Please sign in!");
			Assert.Equal("0", g.scene.start.userId);
		}
	}

	[Fact]
	public void RecoverPasswordByKnownOrUnknownEmail()
	{
		using (Service service = new Service())
		{
			Registered("dot");
			Game g = new Game(speed: 5);
			g.ToMenu();
			// Recovery is reached through sign up, where field 2 holds the e-mail.
			g.Do("wait 10", "press aButtonSignIn", "press aButtonSignUp");
			g.Fill(2, "nobody@example.com");
			g.Do("press aButtonRecover");
			g.WaitFor("Wrong data! Insert correct e-mail!");
			g.Fill(2, "dot@example.com");
			g.Do("press aButtonRecover");
			g.WaitFor("See your e-mail!");
			// The service records outgoing mail in its log, which shows the recovery went to the
			// registered address.
			Assert.Contains("mail to dot@example.com", service.log.ToString());
		}
	}

	[Fact]
	public void ProfileSavesAvatarAndFlagAndKeepsTheSixthPlayerFromAvatarsNineAndTen()
	{
		// With NextRegisterId seeded at 6, the new account becomes the sixth registered player.
		using (Service service = new Service("{ \"RegisteredUsers\": { \"Default\": { \"NextRegisterId\": 6, \"InstalledAppVersion\": 1 } } }"))
		{
			Game g = new Game(Registered("eli").prefs, 5);
			g.ToMenu();
			g.WaitFor("Hi eli");
			g.Do("press aButtonProfile");
			// Each press on the shown avatar moves to the next one. Ten presses trace 11, 8, 7 … 1
			// and back to 11, skipping 10 and 9 for this player.
			int[] shown = Enumerable.Range(0, 10).Select(i => { g.Do("press profileAvatars" + g.scene.start.avatarId); return g.scene.start.avatarId; }).ToArray();
			Assert.Equal(new[] { 11, 8, 7, 6, 5, 4, 3, 2, 1, 11 }, shown);
			// Rotating right from the default flag 63 wraps to flag 0.
			g.Do("press aTextureRotateRight", "press aButtonSave");
			Assert.True(g.Shows("profileAvatars11") && g.Shows("aFlagImages0") && g.Shows("aTextureMedals0"));
			// The save reaches the store with a delay, so the test polls until the avatar is
			// written.
			g.Until(() => service.Load("PlayerObjects", "eli").GetInt("Avatar") == 11);
			Assert.Equal(0, service.Load("PlayerObjects", "eli").GetInt("Flag"));
			// The flag is also kept in local prefs; the default of 63 would come back if it were
			// not.
			Assert.Equal(0, PlayerPrefs.GetInt("Flag", 63));
		}
	}

	[Fact]
	public void OptionsAreKeptAcrossRestarts()
	{
		Game g = new Game();
		g.ToMenu();
		g.Do("press aButtonOptions");
		// Defaults with no stored prefs: Hard level, Free mode, sound button 3, and no option
		// reading On.
		Assert.True(g.Shows("Hard") && g.Shows("Free") && g.Shows("aButtonSound3") && !g.Shows("On"));
		g.Do("press aButtonLevel", "press aButtonMode", "press aButtonSpeed", "press aButtonConfirmation", "press aButtonSound3", "press aButtonSound1");
		// Pressing the sound buttons stops the start scene's audio.
		Assert.False(g.scene.start.GetComponent<AudioSource>().isPlaying);
		// A new game built from the same prefs must show every change made above.
		Game again = new Game(g.prefs);
		again.ToMenu();
		again.Do("press aButtonOptions");
		Assert.True(again.Shows("Easy") && again.Shows("Line") && again.Shows("aButtonSound2") && again.Shows("aButtonSound0"));
		Assert.Equal(2, again.world.Screen.Count(d => d.text == "On"));
	}

	/// <summary>
	/// Two extra players and three finished rooms. The registering player fay takes id 1 and the
	/// default rating 1000; RoomDate values are DateTime ticks.
	/// </summary>
	const string Seeded = @"{
		""RegisteredUsers"": { ""Default"": { ""NextRegisterId"": 1, ""InstalledAppVersion"": 1 } },
		""PlayerObjects"": {
			""ace"": { ""UserId"": ""ace"", ""Rating"": 1200, ""Flag"": 5, ""Avatar"": 3, ""Won"": 3, ""Lost"": 1 },
			""low"": { ""UserId"": ""low"", ""Rating"": 900, ""Flag"": 7, ""Avatar"": 2, ""Won"": 0, ""Lost"": 2 } },
		""RoomsData"": {
			""r1"": { ""Winner"": ""fay"", ""Loser"": ""ace"", ""RoomDate"": { ""date"": 638000000000000000 } },
			""r2"": { ""Winner"": ""ace"", ""Loser"": ""fay"", ""RoomDate"": { ""date"": 638100000000000000 } },
			""r3"": { ""Winner"": ""low"", ""Loser"": ""ace"", ""RoomDate"": { ""date"": 638200000000000000 } } } }";

	[Fact]
	public void TopPlayersByRatingHighestFirst()
	{
		using (new Service(Seeded))
		{
			Game g = Registered("fay");
			g.Do("press aButtonTopPlayers");
			// Ace's flag appearing shows the list has loaded.
			g.WaitFor("aFlagImages5");
			string[] lines = g.world.Screen.Where(d => d.kind == "Label" && d.text.Contains("Rating: (")).Select(d => d.text).ToArray();
			// Rows are ordered by rating, 1200, 1000, 900, each row numbered from 1.
			Assert.Equal(new[] { "1. ace\nRating: ( 1200 )   Won / Lost ( 3 / 1 )", "2. fay\nRating: ( 1000 )   Won / Lost ( 0 / 0 )", "3. low\nRating: ( 900 )   Won / Lost ( 0 / 2 )" }, lines);
			Assert.True(g.Shows("profileAvatars3") && g.Shows("aFlagImages7"));
		}
	}

	[Fact]
	public void StatisticsListsWonAndLostMatches()
	{
		using (new Service(Seeded))
		{
			Game g = Registered("fay");
			g.Do("press aButtonStatistics");
			// r1 counts as fay's win and r2 as fay's loss, each numbered 1 in its own list; r3
			// does not involve fay. Dates print through DateTime's own ToString.
			g.WaitFor("1. " + new System.DateTime(638000000000000000) + " ace");
			Assert.True(g.Shows("1. " + new System.DateTime(638100000000000000) + " ace"));
			// The figures come from the player record, not the rooms, so W/L stays 0 / 0.
			Assert.True(g.Shows("Rating: 1000") && g.Shows("W/L: 0 / 0") && g.Shows("Created room: 0"));
		}
	}

	[Fact]
	public void EndScreenBackKeyAndUpgrade()
	{
		Game g = new Game();
		g.ToMenu();
		// The back key on the menu opens the end screen.
		g.Do("back");
		g.WaitFor("Please share and vote!");
		g.Do("press aButtonMoreGames", "press aButtonVote", "press aButtonShare");
		Assert.Contains("open url: https://play.google.com/store/apps/developer?id=", g.output.ToString());
		Assert.Contains("open url: https://play.google.com/store/apps/details?id=", g.output.ToString());
		Assert.Contains("share: share sheet opened", g.output.ToString());
		// The exit button only appears after a delay, hence the wait.
		g.WaitFor("aButtonExit");
		g.Do("press aButtonExit");
		Assert.True(g.world.quit);

		// With InstalledAppVersion 2 in the store, registering ends at the upgrade request and
		// multiplayer is closed.
		using (new Service("{ \"RegisteredUsers\": { \"Default\": { \"NextRegisterId\": 1, \"InstalledAppVersion\": 2 } } }"))
		{
			Game old = new Game(speed: 5);
			old.ToMenu();
			old.Register("gus", "pw", "gus@example.com");
			old.WaitFor("Please upgrade your app!");
			old.Do("press aButtonBack");
			old.WaitFor("Only single game allowed!");
			old.Do("press aButtonMultiPlayers", "press aButtonUpgrade");
			Assert.Contains("open url: https://play.google.com/store/apps/details?id=", old.output.ToString());
		}
	}

	[Fact]
	public void AdsShowAndHideTheBanner()
	{
		Game g = new Game();
		g.ToMenu();
		// Reaching the menu writes exactly these two ad lines, banner first.
		Assert.Equal("ad: banner shown\nad: interstitial shown\n", g.output.ToString());
		// After 31 more seconds the banner has been hidden.
		g.Do("wait 31");
		Assert.Contains("ad: banner hidden", g.output.ToString());
	}
}
