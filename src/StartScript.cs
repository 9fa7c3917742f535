/*
 * Runs the game's front end as a string-keyed state machine. `mainMode` selects what OnGUI draws,
 * and asynchronous PlayerIO callbacks and coroutine timers move it between screens. On start the
 * intro scrolls until the player taps Start; then stored credentials are used to connect, and the
 * BigDB player profile is loaded or created and checked against a server-side version number
 * before the main menu appears. From the menu, setting `mainMode` to "Single" or "Multi" hands
 * control to SingleScript or LobbyScript, and this script stops drawing menus. Player settings
 * persist in PlayerPrefs, and banner and interstitial ads are shown on counters and cooldown
 * timers.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayerIOClient;

[RequireComponent(typeof(AudioSource))]
public class StartScript : MonoBehaviour
{
	/// <summary>
	/// Read from the shared "RegisteredUsers"/"Default" record. When it is greater than
	/// InstalledAppVersion, the player is sent to the UpgradeApp screen and multiplayer stays
	/// blocked. It stays 0 until that record has loaded, so the multiplayer check passes before
	/// then.
	/// </summary>
	private int currentAppVersion;
	/// <summary>
	/// Version number of this build. It is written into new profiles and compared with
	/// currentAppVersion from the server.
	/// </summary>
	private int InstalledAppVersion = 1;
	public GameObject introObject;
	public GameObject introObjectPlus;
	public GameObject singleObject;
	SingleScript mainSingleScript;
	public GameObject lobbyObject;
	LobbyScript mainLobbyScript;
	public GameObject SharingObject;
	public Share SharingScript;
	public GameObject AdMobBanner;
	public AdmobVNTIS AdMobBannerScript;
	public GameObject AdMobInterstitial;
	public AdmobVNTIS_Interstitial AdMobInterstitialScript;
	/// <summary>
	/// Counts ShowAdMob calls between interstitials. Start sets it to 99, so the first ShowAdMob
	/// goes past 4 and may show an interstitial at once. After that, 0 climbs to 5 before the next
	/// one.
	/// </summary>
	private int adMobId;
	/// <summary>
	/// Interstitial cooldown flag. It is cleared whenever an interstitial is shown, and
	/// AdPossibilityTimer sets it back after 120 s.
	/// </summary>
	private bool adPossibility = true;
	/// <summary>
	/// Current screen. Every asynchronous callback first checks for "Moment" and does nothing
	/// otherwise, so a result that arrives after the player has left the waiting screen is dropped.
	/// "Single" and "Multi" make OnGUI and FixedUpdate skip all menu work.
	/// </summary>
	public string mainMode = "Initialization";
	/// <summary>
	/// Status text drawn in the box near the bottom of most screens.
	/// </summary>
	public string mainMessage = string.Empty;

	/// <summary>
	/// Width of one layout cell. The screen minus both margins is split into numberOfFieldX by
	/// numberOfFieldY cells. At 800x480 with 5 px margins, a cell is (800-10)/20 = 39.5 by
	/// (480-10)/16 = 29.375 pixels. Every Rect in OnGUI is a multiple of these.
	/// </summary>
	public float fieldWidth;
	public float fieldHeight;
	public float margineX = 5f;
	public float margineY = 5f;
	public int numberOfFieldX = 20;
	public int numberOfFieldY = 16;
	public int fieldOfView;
	public int cameraPos;
	public Font mainFont;
	public GUIStyle mainStyle = new GUIStyle();
	private GUIStyle secondStyle = new GUIStyle();
	/// <summary>
	/// Event of the current OnGUI pass. It is used to hit-test the exit and back icons, which are
	/// drawn with DrawTexture and so are not buttons.
	/// </summary>
	Event e;
	public Camera mainCamera;

	/// <summary>
	/// Stays 0 until the first connect attempt has finished. It decides where a failed connect
	/// leads: the first failure goes quietly to the main menu, and later failures show the sign-in
	/// form with an internet error.
	/// </summary>
	private int firstSignIn;
	public string cameraInitialization = "0";
	/// <summary>
	/// Game identifier passed to every PlayerIO QuickConnect call.
	/// </summary>
	public string gameId = "YOUR_PLAYERIO_GAME_ID";
	/// <summary>
	/// "0" means no signed-in user. Every screen checks this to choose between the sign-in and
	/// profile views. A successful connect replaces it with the connection's user id.
	/// </summary>
	public string userId;
	public string userName;
	/// <summary>
	/// "******" and "------" are the defaults that a failed sign-in and UserDisconnecting write
	/// back into the password and e-mail fields.
	/// </summary>
	private string userPassword;
	private string userEmail;
	/// <summary>
	/// Shared BigDB record "RegisteredUsers"/"Default". Its NextRegisterId counter hands out
	/// registration numbers, and its InstalledAppVersion drives the upgrade check.
	/// </summary>
	private DatabaseObject registerData = new DatabaseObject();
	/// <summary>
	/// The player's BigDB object in "PlayerObjects", keyed by userId. It holds UserId, RegisterId,
	/// Avatar, Rating, Won, Lost, CurrentStatus, CreatedRoom, Flag, RegisteredDate and
	/// InstalledAppVersion.
	/// </summary>
	public DatabaseObject profile = new DatabaseObject();
	public Texture aTextureUser;
	public Texture aTexturePlayer;
	public Texture aTexturePlayerNo;
	public Texture aTextureSingle;
	public Texture aTextureMulti;
	public Texture aTextureExit;
	public Texture aTextureBack;
	public Texture aTextureTextBack;
	/// <summary>
	/// Set only by a successful connect or registration. Every BigDB call goes through it, so those
	/// calls need a signed-in session. WaitInit tests it for null.
	/// </summary>
	Client playerClient;
	//BigDB API
	private string recordType = "Rating";
	Vector2 scrollRecordsPosition = new Vector2(0, 0);
	private Rect windowRecords = new Rect(10, 310, 300, 150);
	/// <summary>
	/// Number taken from NextRegisterId. It also restricts avatars 9 and 10 to players whose number
	/// is 5 or less.
	/// </summary>
	private int registeredId;
	Connection lobbyConnection;
	/// <summary>
	/// Besides naming the AI opponents, this list supplies the names that registration refuses,
	/// together with "Guest".
	/// </summary>
	public string[] NamesNavyAI; //store all robots by types
	public Texture aButtonAccept; //Yes
	public Texture aButtonAskForTheGame; // ask for the game
	public Texture aButtonBack; //back
	public Texture aButtonBackToTheLobby; //Back To The Lobby
	public Texture aButtonCancel; //cancel
	public Texture aButtonCreateANewGame; // create a new game
	public Texture aButtonDisconnect; //disconnect
	public Texture aButtonExit; // exit
	public Texture aButtonFire; //fire
	public Texture aButtonJoinToGame; //join to game
	public Texture aButtonLobby1; //lobby
	public Texture aButtonLobby2; //lobby2
	public Texture aButtonLobby3; //lobby3
	public Texture aButtonLobby4; //lobby4
	public Texture aButtonLobby5; //lobby5
	public Texture aButtonLobby6; //lobby6
	public Texture aButtonLobby7; //lobby7
	public Texture aButtonLobby8; //lobby8
	public Texture aButtonLobby9; //lobby9
	public Texture aButtonLobby10; //lobby10
	public Texture aButtonLobby11; //lobby11
	public Texture aButtonLobby12; //lobby12
	public Texture aButtonLogin;
	public Texture aButtonLogout;
	public Texture aButtonMoreGames;
	public Texture aButtonMultiPlayers;
	public Texture aButtonNewGame;
	public Texture aButtonOptions;
	public Texture aButtonPlayAgain; // play again
	public Texture aButtonProfile;
	public Texture aButtonRecover;
	public Texture aButtonRefresh;
	public Texture aButtonRegister;
	public Texture aButtonSave;
	public Texture aButtonSelect;
	public Texture aButtonShare;
	public Texture aButtonSignIn;
	public Texture aButtonSignUp;
	public Texture aButtonSingleGame;
	public Texture aButtonStart;
	public Texture aButtonStatistics;
	public Texture aButtonTapToPlay;
	public Texture aButtonTopPlayers;
	public Texture aButtonUpgrade;
	public Texture aButtonVote;
	public Texture aButtonHighRating;

	/// <summary>
	/// Indexed by the profile's Avatar value. Index 0 is what new profiles get, and the Profile
	/// screen's cycler never lands on it: it wraps between 1 and the last index.
	/// </summary>
	public Texture[] profileAvatars;
	public Texture aTextureRotateLeft;
	public Texture aTextureRotateRight;
	/// <summary>
	/// Saved avatar, shown in the top-left corner of the menus. avatarId is the Profile screen's
	/// unsaved choice until Save copies it here.
	/// </summary>
	public int okAvatarId;
	public int avatarId;

	/// <summary>
	/// Index into aFlagImages. It is loaded from PlayerPrefs "Flag" with default 63 and replaced by
	/// the profile's Flag after sign-in, so aFlagImages must have at least 64 entries.
	/// </summary>
	public int flagId;
	public Texture[] aFlagImages;
	
	/// <summary>
	/// Indexed by the medal level (Rating-1000)/100, clamped to 0..10, so 11 textures are needed.
	/// </summary>
	public Texture[] aTextureMedals;
	/// <summary>
	/// Entries 0 and 1 are the effects icon for soundFxOk off and on. Entries 2 and 3 are the music
	/// icon, indexed as soundOk+2.
	/// </summary>
	public Texture[] aButtonSound;
	int medalId;

	/// <summary>
	/// Music on (1) or off (0), persisted as "soundOk".
	/// </summary>
	public int soundOk;
	public int soundFxOk;
	public Texture[] now321;
	public Material ownMaterial;
	public Material opponentMaterial;
	public Texture opponentTexture;
	/// <summary>
	/// Persisted toggles: levelId 0 shows "Easy" and 1 "Hard"; speedId and confirmationId 0 shows
	/// "Off" and 1 "On"; modeId 0 shows "Line" and 1 "Free". Each is saved to PlayerPrefs as soon
	/// as it changes.
	/// </summary>
	public int levelId;
	public int speedId;
	public int confirmationId;
	public int modeId; 
	public Texture aButtonSpeed;
	public Texture aButtonLevel;
	public Texture aButtonYes;
	public Texture aButtonNo;
	public Texture aButtonConfirmation;
	public Texture aButtonMode;
	public AudioClip[] explosions;
	public int isShared;
	//BigDB API
	private int adMobSteper;
	/// <summary>
	/// Up to 100 profiles from LoadRecords.
	/// </summary>
	private DatabaseObject[] recordUsers;
	private Rect windowWinners = new Rect(10, 310, 300, 150);
	private Vector2 scrollWinnersPosition = new Vector2(0, 0);
	private Rect windowLosers = new Rect(10, 310, 300, 150);
	private Vector2 scrollLosersPosition = new Vector2(0, 0);
	/// <summary>
	/// Rows of "RoomsData" where this player is the Winner (statisticWinners) or the Loser
	/// (statisticLosers). Each is capped at 100.
	/// </summary>
	private DatabaseObject[] statisticWinners;
	private DatabaseObject[] statisticLosers;
	private Rect windowPlayers = new Rect(10, 310, 300, 150);
	private Vector2 scrollPlayersPosition = new Vector2(0, 0);
	/// <summary>
	/// Index 0 is the locked placeholder; 1..16 name the sixteen opponents in GlobalPlayersWindow.
	/// </summary>
	string[] levelNames;
	/// <summary>
	/// Highest opponent beaten, from PlayerPrefs. Opponents up to levelFinished+1 are playable.
	/// </summary>
	public int levelFinished;
	public Texture[] levelAvatars;
	public Texture aLockedImage;
	public Texture aChallengeImage;
	public Texture aTrainingImage;
	/// <summary>
	/// 0 for the training game, 1..16 for an opponent from the list. It is set before
	/// PrepareNewGame is called.
	/// </summary>
	public int singleOpponent;

	/// <summary>
	/// One-time setup. It fixes the resolution, builds the two text styles from the layout grid,
	/// caches the scripts on the linked objects, restores the sound settings and fills the name
	/// tables, then starts the intro. Every inspector reference used here must be assigned.
	/// </summary>
	void Start()
	{
		// Keeps the player running while it is unfocused, so network callbacks and WaitForSeconds
		// timers keep advancing.
		Application.runInBackground = true;
		Screen.SetResolution(800, 480, true, 20);
		mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		fieldWidth = (Screen.width - margineX * 2) / numberOfFieldX;
		fieldHeight = (Screen.height - margineY * 2) / numberOfFieldY;
		mainStyle.font = mainFont;
		mainStyle.normal.textColor = Color.black;
		// Text is one cell tall: 29.375 gives 29 at a height of 480. OnGUI reapplies this every
		// pass.
		mainStyle.fontSize = (int)(fieldHeight * 1f);
		mainStyle.alignment = TextAnchor.MiddleCenter;
		mainStyle.fontStyle = FontStyle.Bold;
		secondStyle.font = mainFont;
		secondStyle.normal.textColor = Color.white;
		secondStyle.fontSize = (int)(fieldHeight * 1f);
		secondStyle.alignment = TextAnchor.MiddleCenter;
		secondStyle.fontStyle = FontStyle.Bold;
		mainSingleScript = singleObject.GetComponent<SingleScript>();
		mainLobbyScript = lobbyObject.GetComponent<LobbyScript>();
		SharingScript = SharingObject.GetComponent<Share>();
		AdMobBannerScript = AdMobBanner.GetComponent<AdmobVNTIS>();
		AdMobInterstitialScript = AdMobInterstitial.GetComponent<AdmobVNTIS_Interstitial>();
		adMobId = 99;
		soundOk = PlayerPrefs.GetInt("soundOk", 1);
		// Any stored value other than 0 or 1 is reset to 1 (on).
		if (soundOk < 0 || soundOk > 1)
		{
			soundOk = 1;
		}
		if (soundOk == 1)
		{
			GetComponent<AudioSource>().Play();
		}
		soundFxOk = PlayerPrefs.GetInt("soundFxOk", 1);

		NamesNavyAI = new string[]{
			"AI-Kid",
			"AI-Recruit",
			"AI-Mornar",
			"AI-Master",
			"AI-Lieutenant",
			"AI-Commander",
			"AI-Captain",
			"AI-Commodore",
			"AI-Admiral",
			"AI-Pirate"
		};
		levelNames = new string[]{
			"???",
			"Kid",
			"Recruit",
			"Girl",
			"Beauty",
			"Shy",
			"Mornar",
			"Master",
			"Comical",
			"Lieutenant",
			"Serious",
			"Commander",
			"Captain",
			"Commodore",
			"Hipster",
			"Admiral",
			"Pirate"
		};
		levelFinished = PlayerPrefs.GetInt("levelFinished", 0);

		Intro();
	}

	/// <summary>
	/// Re-reads every saved setting, paints the player's flag on ownMaterial, puts the camera at
	/// the intro view and starts the intro scroll. FixedUpdate calls it again each time the intro
	/// object passes x = -29, so the intro loops until Start is tapped.
	/// </summary>
	private void Intro()
	{
		flagId = PlayerPrefs.GetInt("Flag", 63);
		levelId = PlayerPrefs.GetInt("LevelId", 1);
		confirmationId = PlayerPrefs.GetInt("ConfirmationId", 0);
		speedId = PlayerPrefs.GetInt("SpeedId", 0);
		modeId = PlayerPrefs.GetInt("ModeId", 1);
		fieldOfView = PlayerPrefs.GetInt("FieldOfView", 60);
		cameraPos = PlayerPrefs.GetInt("CameraPos", 4);
		isShared = PlayerPrefs.GetInt("isShared", 0);
		ownMaterial.SetTexture("_MainTex", aFlagImages[flagId]);
		opponentMaterial.SetTexture("_MainTex", opponentTexture);
		mainCamera.gameObject.transform.position = new Vector3(-3.5f, 2.8f, -13);
		mainCamera.gameObject.transform.eulerAngles = new Vector3(45, 0, 0);
		mainCamera.fieldOfView = 60;
		introObject.SetActive(true);
		// Places this object, which carries the music AudioSource, at the camera.
		transform.position = mainCamera.gameObject.transform.position;
		introObjectPlus.SetActive(true);
		// The intro object starts at x = -6, and FixedUpdate moves it left from there.
		introObject.transform.position = new Vector3(-6f, 0, -10);
		mainMode = "Intro";
		mainMessage = string.Empty;
	}

	/// <summary>
	/// Runs when Start is tapped. It hides the intro, restores the stored identity and credentials,
	/// and begins signing in while "Moment!" is shown.
	/// </summary>
	private void IntroEnd()
	{
		mainMode = "Moment";
		mainMessage = "Moment!";
		mainCamera.gameObject.transform.position = new Vector3(-3.5f, 2.8f, -13);
		mainCamera.gameObject.transform.eulerAngles = new Vector3(45, 0, 0);
		transform.position = mainCamera.gameObject.transform.position;
		introObject.SetActive(false);
		introObjectPlus.SetActive(false);
		cameraInitialization = PlayerPrefs.GetString("cameraInitialization", "0");
		userId = PlayerPrefs.GetString("userId", "0");
		userEmail = PlayerPrefs.GetString("userEmail", "------");
		userName = PlayerPrefs.GetString("userName", "Guest");
		userPassword = PlayerPrefs.GetString("userPassword", "******");
		UserInitialization();
	}

	/// <summary>
	/// Connects with the e-mail and password in the fields. It is used at launch, by the Login and
	/// Refresh buttons, and after a new profile is created. Success stores the credentials and goes
	/// on to load the profile. Failure clears the fields and leaves a screen chosen by firstSignIn.
	/// WaitInit runs alongside as a 10 s fallback.
	/// </summary>
	private void UserInitialization()
	{
		mainMode = "Moment";
		mainMessage = "Moment!";
		PlayerIO.QuickConnect.SimpleConnect(gameId, userEmail, userPassword, null,
			delegate (Client client)
			{
				// Only acts if the player is still waiting. If WaitInit or another action has
				// changed the screen, this late result is ignored.
				if (mainMode == "Moment")
				{
					playerClient = client;
					userId = client.ConnectUserId;
					PlayerPrefs.SetString("userId", userId);
					PlayerPrefs.SetString("userEmail", userEmail);
					PlayerPrefs.SetString("userPassword", userPassword);
					firstSignIn = 1;
					BigDBLoadPlayerProfile();
				}
			},
			delegate (PlayerIOError error)
			{
				if (mainMode == "Moment")
				{
					userId = "0";
					userEmail = "------";
					userPassword = "******";
					// A failed automatic sign-in at launch leads to the main menu. Any later
					// failure shows the sign-in form with an error.
					if (firstSignIn == 0)
					{
						mainMode = "MainMenu";
						mainMessage = "Please Sign In!";
					}
					else
					{
						mainMode = "SignIn";
						mainMessage = "Internet error!";
					}
					firstSignIn = 1;
				}
			});
		// Started at the same time as the connect, so it can end the wait even if neither callback
		// ever fires.
		StartCoroutine(WaitInit());
	}

	/// <summary>
	/// After 10 s, leaves the waiting screen for the main menu if no callback has done so. If a
	/// connect has succeeded but the profile is still loading, userId keeps the connected id. The
	/// unguarded profile callbacks may then still switch the screen later.
	/// </summary>
	System.Collections.IEnumerator WaitInit()
	{
		yield return new WaitForSeconds(10.0f);
		if (mainMode == "Moment")
		{
			if (playerClient == null)
			{
				userId = "0";
			}
			mainMode = "MainMenu";
		}
	}

	/// <summary>
	/// Signs out: resets identity and credentials, writes the cleared credentials to PlayerPrefs,
	/// logs out the client on Android only, and shows the sign-in form after 2 s.
	/// </summary>
	void UserDisconnecting()
	{
		mainMode = "Moment";
		mainMessage = "Disconnecting!";
		userId = "0";
		userName = "Guest";
		userPassword = "******";
		userEmail = "------";
		PlayerPrefs.SetString("userEmail", userEmail);
		PlayerPrefs.SetString("userPassword", userPassword);
		if (Application.platform == RuntimePlatform.Android)
		{
			playerClient.Logout();
		}
		StartCoroutine(WaitSignIn());
	}

	/// <summary>
	/// Requests password recovery for the e-mail in the field. Success returns to the sign-in form;
	/// failure goes back to the registration form with a prompt for a correct e-mail. Both only act
	/// if the screen is still "Moment".
	/// </summary>
	void PlayerIORecover()
	{

		mainMode = "Moment";
		mainMessage = "Recover data!";
		//Recover email & password by email
		PlayerIO.QuickConnect.SimpleRecoverPassword(gameId, userEmail,
			delegate ()
			{
				if (mainMode == "Moment")
				{
					mainMode = "SignIn";
					mainMessage = "See your e-mail!";
				}
			},
			delegate (PlayerIOError error)
			{
				if (mainMode == "Moment")
				{
					mainMode = "Registering";
					mainMessage = "Wrong data! Insert correct e-mail!";
				}
			});

	}

	/// <summary>
	/// Registers the typed name, password and e-mail. On success the new session becomes
	/// playerClient, its ConnectUserId becomes userId and the credentials are saved. FindRegisterId
	/// then takes a registration number and creates the profile. Failure reopens the registration
	/// form.
	/// </summary>
	void PlayerIORegistering()
	{

		mainMode = "Moment";
		mainMessage = "Registering!";
		//Registering user
		PlayerIO.QuickConnect.SimpleRegister(gameId, userName, userPassword, userEmail, null, null, null, null, null,
			delegate (Client client)
			{
				if (mainMode == "Moment")
				{
					playerClient = client;
					userId = playerClient.ConnectUserId;
					PlayerPrefs.SetString("userId", userId);
					PlayerPrefs.SetString("userEmail", userEmail);
					PlayerPrefs.SetString("userName", userName);
					PlayerPrefs.SetString("userPassword", userPassword);
					mainMessage = "Succssefully!";
					FindRegisterId(); //to find a unique id by user;
				}
			},
			delegate (PlayerIORegistrationError error)
			{
				if (mainMode == "Moment")
				{
					mainMode = "Registering";
					mainMessage = "Invalid registration data! Try again!";
				}
			});
	}

	/// <summary>
	/// Reads NextRegisterId from the shared record, keeps it as this player's number and writes
	/// back the next one. Save(null) is not awaited: LoginAgain starts right after it is issued.
	/// For example, a stored 41 gives registeredId 41 and leaves 42.
	/// </summary>
	private void FindRegisterId()
	{

		playerClient.BigDB.Load("RegisteredUsers", "Default",
			delegate (DatabaseObject newRegisterData)
			{
				if (mainMode == "Moment")
				{
					registerData = newRegisterData;
					registeredId = registerData.GetInt("NextRegisterId");
					registerData.Set("NextRegisterId", registeredId + 1);
					registerData.Set("LastUserName", userName);
					registerData.Set("LastUserRegisteredTime", System.DateTime.Now);
					registerData.Save(null);
					LoginAgain();
				}
			},
			delegate (PlayerIOError error)
			{
				if (mainMode == "Moment")
				{
					mainMode = "Registering";
					mainMessage = "Internet error! Try again!";
				}
			});
	}

	/// <summary>
	/// Waits one second, then creates the profile.
	/// </summary>
	private void LoginAgain()
	{
		StartCoroutine(WaitLogin1());
	}

	System.Collections.IEnumerator WaitLogin1()
	{
		yield return new WaitForSeconds(1f);
		BigDBCreateUserProfile();		
	}

	/// <summary>
	/// Builds a new profile with the starting values: Rating 1000, zero games, avatar 0, flag 63,
	/// the new RegisterId and this build's version. It stores it in "PlayerObjects" under userId.
	/// Success runs UserInitialization again, which reconnects with the saved credentials and loads
	/// this profile. Failure shows the internet error.
	/// </summary>
	private void BigDBCreateUserProfile()
	{
		profile = new DatabaseObject();
		profile.Set("UserId", userId);
		profile.Set("RegisterId", registeredId);
		profile.Set("Avatar", 0);
		profile.Set("Rating", 1000);
		profile.Set("Won", 0);
		profile.Set("Lost", 0);
		profile.Set("CurrentStatus", 0);
		profile.Set("CreatedRoom", 0);
		profile.Set("Flag", 63);
		// Keeps the locally stored flag the same as the one in the new profile.
		PlayerPrefs.SetInt("Flag", 63);
		profile.Set("RegisteredDate", System.DateTime.Now);
		profile.Set("InstalledAppVersion", InstalledAppVersion);
		playerClient.BigDB.CreateObject("PlayerObjects", userId, profile,
			delegate (DatabaseObject newProfile)
			{
				profile = newProfile;
				UserInitialization();
			},
			delegate (PlayerIOError error)
			{
				InternetError();
			});

	}

	/// <summary>
	/// Drops the signed-in state, shows "Internet error!" and moves to the sign-in form 2 s later
	/// through WaitSignIn.
	/// </summary>
	private void InternetError()
	{
		mainMode = "Moment";
		mainMessage = "Internet error!";
		userId = "0";
		StartCoroutine(WaitSignIn());
	}

	/// <summary>
	/// Shared delayed hand-off to the sign-in form, used by sign-out and by network errors.
	/// </summary>
	System.Collections.IEnumerator WaitSignIn()
	{
		yield return new WaitForSeconds(2f);
		mainMode = "SignIn";
		mainMessage = "Please sign in!";
	}

	/// <summary>
	/// Loads the signed-in player's profile and fills any missing field with the same defaults
	/// BigDBCreateUserProfile uses, so later code can read every field. It copies avatar and flag
	/// into local state and applies the flag texture. Then it gets a registration number if none is
	/// stored, or goes straight to the version check. These callbacks do not check mainMode.
	/// </summary>
	private void BigDBLoadPlayerProfile()
	{
		playerClient.BigDB.LoadMyPlayerObject(
			delegate (DatabaseObject newProfile)
			{
				profile = newProfile;
				//check player object
				if (!profile.Contains("UserId"))
				{
					profile.Set("UserId", userId);
				}
				if (!profile.Contains("Avatar"))
				{
					profile.Set("Avatar", 0);
				}
				// okAvatarId and avatarId both start from the saved avatar, so the Profile screen
				// opens on the current choice.
				avatarId = profile.GetInt("Avatar");
				okAvatarId = avatarId;
				if (!profile.Contains("Rating"))
				{
					profile.Set("Rating", 1000);
				}
				if (!profile.Contains("Won"))
				{
					profile.Set("Won", 0);
				}
				if (!profile.Contains("Lost"))
				{
					profile.Set("Lost", 0);
				}
				if (!profile.Contains("CurrentStatus"))
				{
					profile.Set("CurrentStatus", 0);
				}
				if (!profile.Contains("CreatedRoom"))
				{
					profile.Set("CreatedRoom", 0);
				}
				if (!profile.Contains("Flag"))
				{
					profile.Set("Flag", 63);
				}
				flagId = profile.GetInt("Flag");
				// The profile's flag overrides the locally stored one, so both stay the same.
				PlayerPrefs.SetInt("Flag", flagId);
				ownMaterial.SetTexture("_MainTex", aFlagImages[flagId]);
				if (!profile.Contains("RegisteredDate"))
				{
					profile.Set("RegisteredDate", System.DateTime.Now);
				}
				if (!profile.Contains("InstalledAppVersion"))
				{
					profile.Set("InstalledAppVersion", InstalledAppVersion);
				}
				// Profiles without a RegisterId are given one first. Both branches end in
				// IsOkInstalledOkAppVersion, whose passing branch saves the profile, so defaults
				// added above are stored on the server as well.
				if (!profile.Contains("RegisterId"))
				{
					AddRegisterId();
				}
				else
				{
					registeredId = profile.GetInt("RegisterId");
					IsOkInstalledOkAppVersion();
				}
			},
			delegate (PlayerIOError error)
			{
				InternetError();
			});
	}

	/// <summary>
	/// Same counter step as FindRegisterId, for an existing profile that lacks RegisterId. It
	/// stores the number in the profile, resets CurrentStatus, saves both records without waiting,
	/// then runs the version check.
	/// </summary>
	private void AddRegisterId()
	{
		playerClient.BigDB.Load("RegisteredUsers", "Default",
			delegate (DatabaseObject newRegisterData)
			{
				registerData = newRegisterData;
				registeredId = registerData.GetInt("NextRegisterId");
				registerData.Set("NextRegisterId", registeredId + 1);
				registerData.Set("LastUserName", userId);
				registerData.Set("LastUserRegisteredTime", System.DateTime.Now);
				registerData.Save(null);
				profile.Set("RegisterId", registeredId);
				profile.Set("CurrentStatus", 0);
				profile.Save(null);
				IsOkInstalledOkAppVersion();

			},
			delegate (PlayerIOError error)
			{
				mainMode = "Registering";
				mainMessage = "Internet error! Try again!";
			});
	}

	/// <summary>
	/// Compares the server's InstalledAppVersion with this build's. For example, server 2 against
	/// build 1 sends the player to the UpgradeApp screen. An equal or lower value resets
	/// CurrentStatus to 0, saves the profile, greets the player by id and opens the main menu. A
	/// load failure counts as an internet error.
	/// </summary>
	private void IsOkInstalledOkAppVersion()
	{
		playerClient.BigDB.Load("RegisteredUsers", "Default",
			delegate (DatabaseObject newUpgradeData)
			{
				currentAppVersion = newUpgradeData.GetInt("InstalledAppVersion");
				if (currentAppVersion > InstalledAppVersion)
				{
					mainMode = "UpgradeApp";
					mainMessage = "Please upgrade your app!";
				}
				else
				{
					mainMessage = "Hi " + userId;
					profile.Set("CurrentStatus", 0);
					profile.Save(null);
					mainMode = "MainMenu";
				}
			},
			delegate (PlayerIOError error)
			{
				InternetError();
			});
	}

	// The back key holds for one frame. Update keeps it until the next FixedUpdate tick, since a
	// frame may run no tick, or several.
	bool escapeDown = false;

	/// <summary>
	/// ORs in each frame's key-down, so a press is kept until FixedUpdate consumes it.
	/// </summary>
	void Update()
	{
		escapeDown = escapeDown || Input.GetKeyDown(KeyCode.Escape);
	}

	/// <summary>
	/// Menu-side work on each fixed step, skipped entirely during a game. On Android the back key
	/// opens the End screen, and a second press there quits. The banner is also hidden on the step
	/// counter. During the intro the intro object is scrolled and the intro loops.
	/// </summary>
	void FixedUpdate()
	{
		if (mainMode != "Single" && mainMode != "Multi")
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				if (escapeDown)
				{

					// The first press only opens the End screen; quitting needs a second press
					// while already there.
					if (mainMode != "End")
					{
						mainMode = "End";
						mainMessage = "Please share and vote!";
					}
					else
					{
						Application.runInBackground = false;
						Application.Quit();
					}
				}
				adMobSteper++;
				if (adMobSteper > 1000)
				{
					adMobSteper = 0;
					HideAdMob();
				}
			}
			if (mainMode == "Intro")
			{
				// Inside FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 s this moves 1
				// unit per second. From -6 to past -29 takes about 23 s before Intro resets it.
				introObject.transform.position = new Vector3(introObject.transform.position.x - Time.deltaTime / 1f, 0, -10);
				if (introObject.transform.position.x < -29f)
				{
					Intro();
				}
			}
		}
		// Cleared on every step, including during games, so a press is handled at most once and a
		// press during a game is not carried into the menus.
		escapeDown = false;
	}

	/// <summary>
	/// Body of the top-players window. It shows a scroll list with one row per loaded profile:
	/// flag, avatar and a rank line. secondStyle is shared, so its smaller size and left alignment
	/// are set here and put back at the end. The font size is also reset by OnGUI.
	/// </summary>
	private void GlobalRecordsWindow(int id)
	{
		GUI.contentColor = Color.white;
		secondStyle.fontSize = (int)(fieldHeight * 0.7f);
		scrollRecordsPosition = GUILayout.BeginScrollView(scrollRecordsPosition);
		GUILayout.Label("T O P   P I R A T E S ! ! !"
				+ "\n--------------------------------------" + "\n", secondStyle);
		secondStyle.alignment = TextAnchor.UpperLeft;
		if (recordUsers.Length > 0)
		{
			for (int i = 0; i < recordUsers.Length; i++)
			{
				GUILayout.BeginHorizontal();
				// Flag and Avatar from other players' profiles index the local arrays directly, so
				// they must be within range. The button results are ignored, so these act only as
				// images.
				GUILayout.Button(aFlagImages[recordUsers[i].GetInt("Flag")], mainStyle, GUILayout.Width(fieldWidth * 2.5f), GUILayout.Height(fieldHeight * 2.5f));
				GUILayout.Button(profileAvatars[recordUsers[i].GetInt("Avatar")], mainStyle, GUILayout.Width(fieldWidth * 2.5f), GUILayout.Height(fieldHeight * 2.5f));
				if (recordType == "Rating")
				{
					// Rank is position + 1. For example, the first row reads "1. <UserId>" and
					// then "Rating: ( 1000 )   Won / Lost ( 0 / 0 )" on the next line.
					GUILayout.Label((i + 1) + ". " + recordUsers[i].GetString("UserId") +

					"\nRating: ( " + recordUsers[i].GetInt("Rating") + " )   Won / Lost ( " + recordUsers[i].GetInt("Won") + " / "
					+ recordUsers[i].GetInt("Lost") + " )", secondStyle);
				}
				GUILayout.EndHorizontal();
				GUILayout.Space(10f);
			}
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("No data downloaded! Try again!");
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		secondStyle.alignment = TextAnchor.MiddleCenter;
	}

	/// <summary>
	/// Lists the rooms this player won as row number, RoomDate and the Loser's name. It uses the
	/// same style save-and-restore pattern as GlobalRecordsWindow.
	/// </summary>
	private void GlobalWinnersWindow(int id)
	{
		GUI.contentColor = Color.white;
		secondStyle.fontSize = (int)(fieldHeight * 0.6f);
		scrollWinnersPosition = GUILayout.BeginScrollView(scrollWinnersPosition);
		GUILayout.Label("Y O U   W O N :" + "\n---------------------------------" + "\n", secondStyle);
		secondStyle.alignment = TextAnchor.UpperLeft;
		if (statisticWinners.Length > 0)
		{
			for (int i = 0; i < statisticWinners.Length; i++)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label((i + 1) + ". " + statisticWinners[i].GetDateTime("RoomDate") + " " + statisticWinners[i].GetString("Loser"), secondStyle);
				GUILayout.EndHorizontal();
				GUILayout.Space(5f);
			}
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Sorry! No data!", secondStyle);
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		secondStyle.alignment = TextAnchor.MiddleCenter;
    }

	/// <summary>
	/// Mirror of GlobalWinnersWindow for rooms this player lost, naming each Winner.
	/// </summary>
	private void GlobalLosersWindow(int id)
	{
		GUI.contentColor = Color.white;
		secondStyle.fontSize = (int)(fieldHeight * 0.6f);
		scrollLosersPosition = GUILayout.BeginScrollView(scrollLosersPosition);
		GUILayout.Label("Y O U   L O S T :" + "\n---------------------------------" + "\n", secondStyle);
		secondStyle.alignment = TextAnchor.UpperLeft;
		if (statisticLosers.Length > 0)
		{
			for (int i = 0; i < statisticLosers.Length; i++)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label((i + 1) + ". " + statisticLosers[i].GetDateTime("RoomDate") + " " + statisticLosers[i].GetString("Winner"), secondStyle);
				GUILayout.EndHorizontal();
				GUILayout.Space(5f);
			}
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Bravo! No data!", secondStyle);
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		secondStyle.alignment = TextAnchor.MiddleCenter;
	}

	/// <summary>
	/// Loads up to 100 profiles through the index named by recordType with no key range. While
	/// waiting, "Moment" is shown. Success opens the Records screen; failure returns to the main
	/// menu with an error.
	/// </summary>
	void LoadRecords()
	{
		mainMode = "Moment";
		mainMessage = "Moment";
		playerClient.BigDB.LoadRange("PlayerObjects", recordType, null, null, null, 100, //limited to 100
			delegate (DatabaseObject[] results)
			{
				recordUsers = results;
				mainMode = "Records";
				mainMessage = "The best players!";
			},
			delegate (PlayerIOError error)
			{
				mainMode = "MainMenu";
				mainMessage = "Sorry! Internet Error!";
			});
	}

	/// <summary>
	/// Loads this player's won rooms, then their lost rooms, through the "Winner" and "Loser"
	/// indexes of "RoomsData", keyed by the profile's UserId. The Statistics screen opens only
	/// after both loads succeed, so both arrays are filled when it draws. Either failure returns to
	/// the main menu.
	/// </summary>
	void LoadStatistics()
    {
		mainMode = "Moment";
		mainMessage = "Moment";
		playerClient.BigDB.LoadRange("RoomsData", "Winner", new object[] { profile.GetString("UserId") }, null, null, 100, //limited to 100
			delegate (DatabaseObject[] results)
			{
				statisticWinners = results;
				playerClient.BigDB.LoadRange("RoomsData", "Loser", new object[] { profile.GetString("UserId") }, null, null, 100, //limited to 100
					delegate (DatabaseObject[] results1)
					{
						statisticLosers = results1;
						mainMode = "Statistics";
						mainMessage = "Statistic!";
					},
					delegate (PlayerIOError error)
					{
						mainMode = "MainMenu";
						mainMessage = "Sorry! Internet Error!";
					});
			},
			delegate (PlayerIOError error)
			{
				mainMode = "MainMenu";
				mainMessage = "Sorry! Internet Error!";
			});
	}

	/// <summary>
	/// Immediate-mode GUI, called at least once per event. It recomputes the grid first, so the
	/// layout follows resolution changes, then draws and handles input for the screen in mainMode.
	/// GUI.Button returns true on the click pass, and assigning mainMode there switches the screen
	/// from the next pass on.
	/// </summary>
	void OnGUI()
	{
		fieldWidth = (Screen.width - margineX * 2) / numberOfFieldX;
		fieldHeight = (Screen.height - margineY * 2) / numberOfFieldY;
		mainStyle.fontSize = (int)(fieldHeight * 1f);
		secondStyle.fontSize = (int)(fieldHeight * 1f);
		//----------------------------------------------------------------------------------------GUI FUNCTIONS---------------------
		if (mainMode != "Single" && mainMode != "Multi")
		{
			GUI.color = Color.white;
			mainStyle.normal.textColor = Color.black;
			e = Event.current;
			//introSet
			if (mainMode == "Intro")
			{
				// During the intro only the message box and the Start button are drawn.
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * (numberOfFieldY - 3f), fieldWidth * 18f, fieldHeight * 1f), mainMessage, mainStyle);
				if (GUI.Button(new Rect(margineX + fieldWidth * 2f, margineY + fieldHeight * (numberOfFieldY - 4.5f), fieldWidth * (numberOfFieldX - 4f), fieldHeight * 2f), aButtonStart, mainStyle))
				{
					// Shows the banner and counts towards an interstitial before sign-in begins.
					ShowAdMob();
					IntroEnd();
				}
			}
			//MainMenuSet
			else if (mainMode == "MainMenu")
			{
				//Sign In / Profile
				if (userId == "0")
				{
					GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureUser);
					if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 4f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonSignIn, mainStyle))
					{
						mainMode = "SignIn";
						mainMessage = "Insert your data!";
					}
				}
				else
				{
					GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), profileAvatars[okAvatarId]);
					if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 4f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonProfile, mainStyle))
					{
						mainMode = "Profile";
						mainMessage = "Set your data!";
					}
				}
				//Options
				if (GUI.Button(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 4f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonOptions, mainStyle))
				{
					mainMode = "Options";
					mainMessage = string.Empty;
				}
				//Top Players
				if (GUI.Button(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 7f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonTopPlayers, mainStyle))
				{
					if (userId == "0")
					{
						mainMessage = "Please sign in first!";
					}
					else
					{
						// Top players and statistics need a session, since both read BigDB through
						// playerClient.
						LoadRecords();
					}
				}
				//Statistics
				if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 7f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonStatistics, mainStyle))
                {
					if (userId == "0")
                    {
						mainMessage = "Please sign in first!";
					}
					else
                    {
						mainMode = "Statistics";
						mainMessage = "Matches statistics coming soon!";
						LoadStatistics();
					}

				}
				//Single Game
				if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 10f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonSingleGame, mainStyle))
				{
					HideAdMob();
					// Single play needs no sign-in; it opens the opponent picker.
					mainMode = "ChooseOpponent";
				}
				//Multi Players
				if (GUI.Button(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 10f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonMultiPlayers, mainStyle))
				{
					if (userId == "0")
					{
						// Reloads the stored credentials so the sign-in form opens filled in.
						userEmail = PlayerPrefs.GetString("userEmail", "------");
						userPassword = PlayerPrefs.GetString("userPassword", "******");
						mainMode = "SignIn";
						mainMessage = "Please sign in first!";
					}
					else
					{
						// Stays blocked for the whole session once the server reports a newer
						// version.
						if (currentAppVersion > InstalledAppVersion)
						{
							mainMode = "UpgradeApp";
							mainMessage = "Please upgrade your app!";
						}
						else
						{
							HideAdMob();
							// The screen is set to "Multi" before the lobby connects, so this
							// script stops drawing menus right away.
							mainMode = "Multi";
							StartMultiGame();
						}
					}															
				}
				//---------------------
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * (numberOfFieldY - 3f), fieldWidth * 18f, fieldHeight * 1f), mainMessage, mainStyle);
				GUI.DrawTexture(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureExit);
				// Hit test for the exit icon in the top-right 2x2 cell square. At 800x480 that is
				// x from 716 to 795 and y from 5 to 63.75. The back icons on other screens use the
				// same test.
				if (e.isMouse && e.type == EventType.MouseDown)
				{
					if (e.mousePosition.x > Screen.width - margineX - fieldWidth * 2f && e.mousePosition.x < Screen.width - margineX)
					{
						if (e.mousePosition.y > margineY && e.mousePosition.y < margineY + fieldHeight * 2f)
						{
							if (mainMode != "End")
							{
								// The first tap opens the End screen.
								mainMode = "End";
								mainMessage = "Please share and vote this game!";
							}
							else
							{
								if (Application.platform == RuntimePlatform.Android)
								{
									Application.runInBackground = false;
									Application.Quit();
								}
								else
								{
									Application.OpenURL("http://www.bradetec.example/");
								}
							}
						}
					}
				}
			}
			//Moment Set
			else if (mainMode == "Moment")
			{
				// Waiting screen: only the status text is shown until a callback or timer changes
				// the screen.
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 13f, fieldWidth * 18f, fieldHeight * 1f), mainMessage, mainStyle);
			}
			//SignInSet
			else if (mainMode == "SignIn")
			{
				//Sign In
				if (userId == "0")
				{
					// With no user this is the login form. E-mail is limited to 60 characters and
					// the password to 20, masked with '*'.
					GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureUser);
					GUI.Label(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 5.2f, fieldWidth * 2f, fieldHeight * 2f), "E-mail:", mainStyle);
					GUI.DrawTexture(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 5f, fieldWidth * 15f, fieldHeight * 2f), aTextureTextBack);
					userEmail = GUI.TextField(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 5.2f, fieldWidth * 15f, fieldHeight * 2f), userEmail, 60, secondStyle);
					GUI.Label(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 8.2f, fieldWidth * 2f, fieldHeight * 1.8f), "Password:", mainStyle);
					GUI.DrawTexture(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 8f, fieldWidth * 15f, fieldHeight * 1.8f), aTextureTextBack);
					userPassword = GUI.PasswordField(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 8.2f, fieldWidth * 15f, fieldHeight * 1.8f), userPassword, "*"[0], 20, secondStyle);
					if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 10.5f, fieldWidth * 8f, fieldHeight * 2f), aButtonLogin, mainStyle))
					{
						UserInitialization();
					}
					if (GUI.Button(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 10.5f, fieldWidth * 8f, fieldHeight * 2f), aButtonSignUp, mainStyle))
					{
						mainMode = "Registering";
						mainMessage = "Insert your data!";
					}
				}
				//Profile
				else
				{
					GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), profileAvatars[okAvatarId]);
					GUI.Label(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 5.2f, fieldWidth * 2f, fieldHeight * 1.8f), "Nick Name:", mainStyle);
					GUI.DrawTexture(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 5f, fieldWidth * 15f, fieldHeight * 2f), aTextureTextBack);
					// The return value is discarded, so on the signed-in view these fields only
					// display the id and e-mail.
					GUI.TextField(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 5.2f, fieldWidth * 10f, fieldHeight * 1.8f), userId, mainStyle);
					GUI.Label(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 8.2f, fieldWidth * 2f, fieldHeight * 1.8f), "E-mail:", mainStyle);
					GUI.DrawTexture(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 8f, fieldWidth * 15f, fieldHeight * 2f), aTextureTextBack);
					GUI.TextField(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 8.2f, fieldWidth * 10f, fieldHeight * 1.8f), userEmail, mainStyle);
					if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 10.5f, fieldWidth * 8f, fieldHeight * 2f), aButtonDisconnect, mainStyle))
					{
						UserDisconnecting();
					}
					if (GUI.Button(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 10.5f, fieldWidth * 8f, fieldHeight * 2f), aButtonRefresh, mainStyle))
					{
						UserInitialization();
					}
				}
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 13f, fieldWidth * 18f, fieldHeight * 1f), mainMessage, mainStyle);
				GUI.DrawTexture(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureBack);
				// Also requires that no button above has already changed the screen during this
				// pass.
				if (e.isMouse && e.type == EventType.MouseDown && mainMode == "SignIn")
				{
					if (e.mousePosition.x > Screen.width - margineX - fieldWidth * 2f && e.mousePosition.x < Screen.width - margineX)
					{
						if (e.mousePosition.y > margineY && e.mousePosition.y < margineY + fieldHeight * 2f)
						{
							mainMode = "MainMenu";
							mainMessage = string.Empty;
						}
					}
				}
			}
			//RegisteringSet
			else if (mainMode == "Registering")
			{
				GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureUser);
				GUI.Label(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 4.2f, fieldWidth * 2f, fieldHeight * 1.8f), "User Name:", mainStyle);
				GUI.DrawTexture(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 4f, fieldWidth * 15f, fieldHeight * 1.5f), aTextureTextBack);
				userName = GUI.TextField(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 4.2f, fieldWidth * 15f, fieldHeight * 1.5f), userName, 20, secondStyle);
				GUI.Label(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 6.7f, fieldWidth * 2f, fieldHeight * 1.5f), "Password:", mainStyle);
				GUI.DrawTexture(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 6.5f, fieldWidth * 15f, fieldHeight * 1.5f), aTextureTextBack);
				userPassword = GUI.PasswordField(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 6.7f, fieldWidth * 15f, fieldHeight * 1.5f), userPassword, "*"[0], 20, secondStyle);
				GUI.Label(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 9.2f, fieldWidth * 2f, fieldHeight * 1.5f), "E-mail:", mainStyle);
				GUI.DrawTexture(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 9f, fieldWidth * 15f, fieldHeight * 1.5f), aTextureTextBack);
				userEmail = GUI.TextField(new Rect(margineX + fieldWidth * 4f, margineY + fieldHeight * 9.2f, fieldWidth * 15f, fieldHeight * 1.5f), userEmail, 60, secondStyle);
				if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 11f, fieldWidth * 8f, fieldHeight * 2f), aButtonRegister, mainStyle))
				{
					// Exact, case-sensitive comparison against all ten AI names and "Guest"; any
					// match blocks registration.
					if (userName == NamesNavyAI[0] || userName == NamesNavyAI[1] || userName == NamesNavyAI[2] || userName == NamesNavyAI[3] || userName == NamesNavyAI[4] || userName == NamesNavyAI[5] || userName == NamesNavyAI[6] || userName == NamesNavyAI[7] || userName == NamesNavyAI[8] || userName == NamesNavyAI[9] || userName == "Guest")
					{
						mainMessage = "Sorry! Reserved name!";
					}
					else
					{
						PlayerIORegistering();
					}
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 11f, fieldWidth * 8f, fieldHeight * 2f), aButtonRecover, mainStyle))
				{
					PlayerIORecover();
				}
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 13f, fieldWidth * 18f, fieldHeight * 1f), mainMessage, mainStyle);
				GUI.DrawTexture(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureBack);
				if (e.isMouse && e.type == EventType.MouseDown)
				{
					if (e.mousePosition.x > Screen.width - margineX - fieldWidth * 2f && e.mousePosition.x < Screen.width - margineX)
					{
						if (e.mousePosition.y > margineY && e.mousePosition.y < margineY + fieldHeight * 2f)
						{
							// The back icon on the registration form returns to the sign-in form,
							// not the main menu.
							mainMode = "SignIn";
						}
					}
				}
			}
			//EndSet
			else if (mainMode == "End")
			{
				// Exit screen with buttons that open the store pages, share the game or leave.
				if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 5f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonMoreGames, mainStyle))
				{
					Application.OpenURL("https://play.google.com/store/apps/developer?id=lorvonix");
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 5f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonShare, mainStyle))
				{
					ShareNow();
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 8f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonVote, mainStyle))
				{
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.bradetec.battleships");
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 8f, fieldWidth * 8f, fieldHeight * 2.5f), aButtonExit, mainStyle))
				{
					// On Android this quits. On other platforms it opens the developer's website
					// instead.
					if (Application.platform == RuntimePlatform.Android)
					{
						Application.runInBackground = false;
						Application.Quit();
					}
					else
					{
						Application.OpenURL("http://www.bradetec.example/");
					}
				}
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 13f, fieldWidth * 18f, fieldHeight * 1f), mainMessage, mainStyle);
				GUI.DrawTexture(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureBack);
				if (e.isMouse && e.type == EventType.MouseDown)
				{
					if (e.mousePosition.x > Screen.width - margineX - fieldWidth * 2f && e.mousePosition.x < Screen.width - margineX)
					{
						if (e.mousePosition.y > margineY && e.mousePosition.y < margineY + fieldHeight * 2f)
						{
							mainMode = "MainMenu";
							mainMessage = string.Empty;
						}
					}
				}
			}
			//ErrorSet
			else if (mainMode == "Error")
			{
				// Error state draws nothing: on its first pass it turns into the main menu with an
				// internet error message.
				mainMode = "MainMenu";
				mainMessage = "Sorry! Internet error!";
			}
			//UpgradeApp
			else if (mainMode == "UpgradeApp")
			{
				if (GUI.Button(new Rect(margineX + fieldWidth * 5f, margineY + fieldHeight * 7f, fieldWidth * 10f, fieldHeight * 2.5f), aButtonUpgrade, mainStyle))
				{
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.bradetec.battleships");
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 5f, margineY + fieldHeight * 10f, fieldWidth * 10f, fieldHeight * 2.5f), aButtonBack, mainStyle))
				{
					mainMode = "MainMenu";
					// Returning leaves multiplayer blocked, because the Multi Players button
					// checks the version again.
					mainMessage = "Only single game allowed!";
				}
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 13f, fieldWidth * 18f, fieldHeight * 1f), mainMessage, mainStyle);
			}
			//ProfileSet
			else if (mainMode == "Profile")
			{
				GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), profileAvatars[okAvatarId]);
				// The small flag shows the profile's saved flag, while the large button below
				// shows the unsaved flagId.
				GUI.DrawTexture(new Rect(margineX, margineY + fieldHeight * 2.2f, fieldWidth * 2f, fieldHeight * 2f), aFlagImages[profile.GetInt("Flag")]);
				GUI.Box(new Rect(margineX + fieldWidth * 2.2f, margineY, fieldWidth * 15.6f, fieldHeight * 1f), userId, mainStyle);
				if (GUI.Button(new Rect(margineX + fieldWidth * 0.5f, margineY + fieldHeight * 5f, fieldWidth * 3f, fieldHeight * 3f), aTextureRotateLeft, mainStyle))
				{
					// Steps back through the avatars, wrapping from 1 to the last index. Players
					// with registeredId above 5 skip 9 and 10: moving left from 11 lands on 8.
					avatarId -= 1;
					if (avatarId < 1)
					{
						avatarId = profileAvatars.Length - 1;
					}
					if (avatarId == 9 || avatarId == 10)
					{
						if (registeredId > 5)
						{
							avatarId = 8;
						}
					}
					mainMessage = "Save your settings!";
				}
				// Tapping the large avatar preview also steps back, the same as the left arrow.
				if (GUI.Button(new Rect(margineX + fieldWidth * 3f, margineY + fieldHeight * 4.5f, fieldWidth * 4f, fieldHeight * 4f), profileAvatars[avatarId], mainStyle))
				{
					avatarId -= 1;
					if (avatarId < 1)
					{
						avatarId = profileAvatars.Length - 1;
					}
					if (avatarId == 9 || avatarId == 10)
					{
						if (registeredId > 5)
						{
							avatarId = 8;
						}
					}
					mainMessage = "Save your settings!";
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 6.5f, margineY + fieldHeight * 5f, fieldWidth * 3f, fieldHeight * 3f), aTextureRotateRight, mainStyle))
				{
					// Steps forward, wrapping from the last index to 1. A restricted player moving
					// right from 8 jumps to 11, so this needs at least 12 avatars.
					avatarId += 1;
					if (avatarId > profileAvatars.Length - 1)
					{
						avatarId = 1;
					}
					if (avatarId == 9 || avatarId == 10)
					{
						if (registeredId > 5)
						{
							avatarId = 11;
						}
					}
					mainMessage = "Save your settings!";
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 10.5f, margineY + fieldHeight * 5f, fieldWidth * 3f, fieldHeight * 3f), aTextureRotateLeft, mainStyle))
				{
					// Flags cycle over the whole array, 0 included, wrapping at both ends.
					flagId -= 1;
					if (flagId < 0)
					{
						flagId = aFlagImages.Length - 1;
					}
					mainMessage = "Save your settings!";
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 13f, margineY + fieldHeight * 4.5f, fieldWidth * 4f, fieldHeight * 4f), aFlagImages[flagId], mainStyle))
				{
					flagId -= 1;
					if (flagId < 0)
					{
						flagId = aFlagImages.Length - 1;
					}
					mainMessage = "Save your settings!";
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 16.5f, margineY + fieldHeight * 5f, fieldWidth * 3f, fieldHeight * 3f), aTextureRotateRight, mainStyle))
				{
					flagId += 1;
					if (flagId > aFlagImages.Length - 1)
					{
						flagId = 0;
					}
					mainMessage = "Save your settings!";
				}
				if (profile.Contains("Rating"))
				{
					// Medal level is each full 100 rating points above 1000, clamped to 0..10.
					// Integer division truncates toward zero: 1350 gives 3, 950 gives 0, 2300
					// gives 13 and is clamped to 10.
					medalId = (profile.GetInt("Rating") - 1000) / 100;
					if (medalId > 10)
					{
						medalId = 10;
					}
					if (medalId < 0)
					{
						medalId = 0;
					}
					GUI.DrawTexture(new Rect(margineX + fieldWidth * 9f, margineY + fieldHeight * 8.5f, fieldWidth * 2f, fieldHeight * 2f), aTextureMedals[medalId]);
					GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 8.5f, fieldWidth * 8f, fieldHeight * 2f), "Rating: " + profile.GetInt("Rating"), mainStyle);
					GUI.Box(new Rect(margineX + fieldWidth * 11f, margineY + fieldHeight * 8.5f, fieldWidth * 8f, fieldHeight * 2f), "Won / Lost : " + profile.GetInt("Won") + " / " + profile.GetInt("Lost"), mainStyle);
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 0f, margineY + fieldHeight * 11f, fieldWidth * 6.5f, fieldHeight * 2f), aButtonLogout, mainStyle))
				{
					// Logging out goes to the sign-in screen. For a signed-in user that screen
					// shows the Disconnect button.
					mainMode = "SignIn";
					mainMessage = "Click disconnect for logout!";
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 6.75f, margineY + fieldHeight * 11f, fieldWidth * 6.5f, fieldHeight * 2f), aButtonSave, mainStyle))
				{
					// Applies the chosen avatar and flag locally, in PlayerPrefs and on
					// ownMaterial, then saves the profile. The message is cleared at once, and the
					// error callback sets "Internet error!" later only if the save fails.
					okAvatarId = avatarId;
					profile.Set("Avatar", okAvatarId);
					profile.Set("Flag", flagId);
					PlayerPrefs.SetInt("Flag", flagId);
					ownMaterial.SetTexture("_MainTex", aFlagImages[flagId]);
					profile.Save(null, delegate (PlayerIOError error) { mainMessage = "Internet error!"; });
					mainMessage = string.Empty;
				}
				// The Back button and the top-right icon, drawn here as a real button, both return
				// to the menu.
				if (GUI.Button(new Rect(margineX + fieldWidth * 13.5f, margineY + fieldHeight * 11f, fieldWidth * 6.5f, fieldHeight * 2f), aButtonBack, mainStyle)
					|| GUI.Button(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureBack, mainStyle))
				{
					mainMode = "MainMenu";
					mainMessage = string.Empty;
				}
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 13f, fieldWidth * 18f, fieldHeight * 2f), mainMessage, mainStyle);
			}
			//OptionSet
			else if (mainMode == "Options")
			{
				// Settings screen. Each toggle flips between 0 and 1 and is saved to PlayerPrefs
				// immediately. The boxes beside each button show the current value.
				if (userId != "0")
				{
					GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), profileAvatars[okAvatarId]);
				}
				// Music toggle. It starts or stops this object's AudioSource as well as saving the
				// flag.
				if (GUI.Button(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY + fieldHeight * 2f, fieldWidth * 2f, fieldHeight * 2f), aButtonSound[soundOk + 2], mainStyle))
				{
					if (soundOk == 1)
					{
						GetComponent<AudioSource>().Stop();
						soundOk = 0;
					}
					else
					{
						GetComponent<AudioSource>().Play();
						soundOk = 1;
					}
					PlayerPrefs.SetInt("soundOk", soundOk);
				}
				// Effects toggle. It only stores the flag; nothing here plays effects.
				if (GUI.Button(new Rect(margineX, margineY + fieldHeight * 2f, fieldWidth * 2f, fieldHeight * 2f), aButtonSound[soundFxOk], mainStyle))
				{
					if (soundFxOk == 1)
					{
						soundFxOk = 0;
					}
					else
					{
						soundFxOk = 1;
					}
					PlayerPrefs.SetInt("soundFxOk", soundFxOk);
				}


				GUI.DrawTexture(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 5f, fieldWidth * 2.5f, fieldHeight * 2f), aTextureTextBack);
				if (levelId == 0)
				{
					GUI.Box(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 5f, fieldWidth * 2.5f, fieldHeight * 2f), "Easy", mainStyle);
				}
				else
				{
					GUI.Box(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 5f, fieldWidth * 2.5f, fieldHeight * 2f), "Hard", mainStyle);
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 0f, margineY + fieldHeight * 5f, fieldWidth * 7f, fieldHeight * 2f), aButtonLevel, mainStyle))
				{
					if (levelId == 0)
					{
						levelId = 1;
					}
					else
					{
						levelId = 0;
					}
					PlayerPrefs.SetInt("LevelId", levelId);
				}

				GUI.DrawTexture(new Rect(margineX + fieldWidth * 17f, margineY + fieldHeight * 5f, fieldWidth * 2.5f, fieldHeight * 2f), aTextureTextBack);
				if (modeId == 0)
				{
					GUI.Box(new Rect(margineX + fieldWidth * 17f, margineY + fieldHeight * 5f, fieldWidth * 2.5f, fieldHeight * 2f), "Line", mainStyle);
				}
				else
				{
					GUI.Box(new Rect(margineX + fieldWidth * 17f, margineY + fieldHeight * 5f, fieldWidth * 2.5f, fieldHeight * 2f), "Free", mainStyle);
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 10f, margineY + fieldHeight * 5f, fieldWidth * 7f, fieldHeight * 2f), aButtonMode, mainStyle))
				{
					if (modeId == 0)
					{
						modeId = 1;
					}
					else
					{
						modeId = 0;
					}
					PlayerPrefs.SetInt("ModeId", modeId);
				}

				GUI.DrawTexture(new Rect(margineX + fieldWidth * 17f, margineY + fieldHeight * 8f, fieldWidth * 2.5f, fieldHeight * 2f), aTextureTextBack);
				if (speedId == 0)
				{
					GUI.Box(new Rect(margineX + fieldWidth * 17f, margineY + fieldHeight * 8f, fieldWidth * 2.5f, fieldHeight * 2f), "Off", mainStyle);
				}
				else
				{
					GUI.Box(new Rect(margineX + fieldWidth * 17f, margineY + fieldHeight * 8f, fieldWidth * 2.5f, fieldHeight * 2f), "On", mainStyle);
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 10f, margineY + fieldHeight * 8f, fieldWidth * 7f, fieldHeight * 2f), aButtonSpeed, mainStyle))
				{
					if (speedId == 0)
					{
						speedId = 1;
					}
					else
					{
						speedId = 0;
					}
					PlayerPrefs.SetInt("SpeedId", speedId);
				}

				GUI.DrawTexture(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 8f, fieldWidth * 2.5f, fieldHeight * 2f), aTextureTextBack);
				if (confirmationId == 0)
				{
					GUI.Box(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 8f, fieldWidth * 2.5f, fieldHeight * 2f), "Off", mainStyle);
				}
				else
				{
					GUI.Box(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 8f, fieldWidth * 2.5f, fieldHeight * 2f), "On", mainStyle);
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 0f, margineY + fieldHeight * 8f, fieldWidth * 7f, fieldHeight * 2f), aButtonConfirmation, mainStyle))
				{
					if (confirmationId == 0)
					{
						confirmationId = 1;
					}
					else
					{
						confirmationId = 0;
					}
					PlayerPrefs.SetInt("ConfirmationId", confirmationId);
				}
				GUI.Box(new Rect(margineX + fieldWidth * 1f, margineY + fieldHeight * 13f, fieldWidth * 18f, fieldHeight * 1f), mainMessage, mainStyle);
				if (GUI.Button(new Rect(margineX + fieldWidth * 5f, margineY + fieldHeight * 11f, fieldWidth * 10f, fieldHeight * 2f), aButtonBack, mainStyle))
				{
					mainMode = "MainMenu";
					mainMessage = string.Empty;
				}
				GUI.DrawTexture(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureBack);
				if (e.isMouse && e.type == EventType.MouseDown)
				{
					if (e.mousePosition.x > Screen.width - margineX - fieldWidth * 2f && e.mousePosition.x < Screen.width - margineX)
					{
						if (e.mousePosition.y > margineY && e.mousePosition.y < margineY + fieldHeight * 2f)
						{
							mainMode = "MainMenu";
							mainMessage = string.Empty;
						}
					}
				}
			}
			//Records Set
			else if (mainMode == "Records")
			{
				GUI.DrawTexture(new Rect(margineX + fieldWidth * 0f, margineY, fieldWidth * 2f, fieldHeight * 2f), profileAvatars[okAvatarId]);

				// In Unity, assigning null to GUI.skin restores the default skin. Its scrollbars
				// are then widened to 0.8 of a cell so they can be used by touch.
				GUI.skin = null;
				GUI.skin.verticalScrollbar.fixedWidth = fieldWidth * 0.8f;
				GUI.skin.verticalScrollbarThumb.fixedWidth = fieldWidth * 0.8f;
				windowRecords = new Rect(margineX, margineY + fieldHeight * 4.5f, fieldWidth * 20f, fieldHeight * 10f);
				// The Rect is rebuilt from the grid on every pass, so the returned position is
				// replaced at once and the window cannot be moved.
				windowRecords = GUI.Window(1, windowRecords, GlobalRecordsWindow, string.Empty);

				GUI.DrawTexture(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureBack);
				if (e.isMouse && e.type == EventType.MouseDown)
				{
					if (e.mousePosition.x > Screen.width - margineX - fieldWidth * 2f && e.mousePosition.x < Screen.width - margineX)
					{
						if (e.mousePosition.y > margineY && e.mousePosition.y < margineY + fieldHeight * 2f)
						{
							mainMode = "MainMenu";
							mainMessage = string.Empty;
						}
					}
				}
			}
			//Statistics Set
			else if (mainMode == "Statistics")
			{
				// Shows this player's avatar, id, medal, rating and win/loss counts, and their
				// CreatedRoom count, above the winners and losers lists loaded by LoadStatistics.
				GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), profileAvatars[okAvatarId]);
				GUI.Box(new Rect(margineX + fieldWidth * 2.2f, margineY, fieldWidth * 15.6f, fieldHeight * 1f), userId, mainStyle);
				if (profile.Contains("Rating"))
				{
					medalId = (profile.GetInt("Rating") - 1000) / 100;
					if (medalId > 10)
					{
						medalId = 10;
					}
					if (medalId < 0)
					{
						medalId = 0;
					}
					GUI.DrawTexture(new Rect(margineX + fieldWidth * 9f, margineY + fieldHeight * 3.5f, fieldWidth * 2f, fieldHeight * 2f), aTextureMedals[medalId]);
					GUI.Box(new Rect(margineX + fieldWidth * 0f, margineY + fieldHeight * 5.5f, fieldWidth * 6f, fieldHeight * 2f), "Rating: " + profile.GetInt("Rating"), mainStyle);
					GUI.Box(new Rect(margineX + fieldWidth * 14f, margineY + fieldHeight * 5.5f, fieldWidth * 6f, fieldHeight * 2f), "W/L: " + profile.GetInt("Won") + " / " + profile.GetInt("Lost"), mainStyle);
				}
				GUI.Box(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 5.5f, fieldWidth * 6f, fieldHeight * 2f), "Created room: " + profile.GetInt("CreatedRoom"), mainStyle);

				GUI.skin = null;
				GUI.skin.verticalScrollbar.fixedWidth = fieldWidth * 0.8f;
				GUI.skin.verticalScrollbarThumb.fixedWidth = fieldWidth * 0.8f;
				windowWinners = new Rect(margineX, margineY + fieldHeight * 7.5f, fieldWidth * 9.8f, fieldHeight * 7f);
				// Windows 2 and 3 need different ids, because both are on screen at the same time.
				windowWinners = GUI.Window(2, windowWinners, GlobalWinnersWindow, string.Empty);
				GUI.skin = null;
				GUI.skin.verticalScrollbar.fixedWidth = fieldWidth * 0.8f;
				GUI.skin.verticalScrollbarThumb.fixedWidth = fieldWidth * 0.8f;
				windowLosers = new Rect(margineX + fieldWidth * 10.2f, margineY + fieldHeight * 7.5f, fieldWidth * 9.8f, fieldHeight * 7f);
				windowLosers = GUI.Window(3, windowLosers, GlobalLosersWindow, string.Empty);
				GUI.DrawTexture(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureBack);
				if (e.isMouse && e.type == EventType.MouseDown)
				{
					if (e.mousePosition.x > Screen.width - margineX - fieldWidth * 2f && e.mousePosition.x < Screen.width - margineX)
					{
						if (e.mousePosition.y > margineY && e.mousePosition.y < margineY + fieldHeight * 2f)
						{
							mainMode = "MainMenu";
							mainMessage = string.Empty;
						}
					}
				}
			}
			//ChooseOpponent
			else if (mainMode == "ChooseOpponent")
			{
				// Single-player launcher. It repeats the sound, level and mode toggles from
				// Options, offers a training game and shows the opponent list.
				if (userId != "0")
				{
					GUI.DrawTexture(new Rect(margineX, margineY, fieldWidth * 2f, fieldHeight * 2f), profileAvatars[okAvatarId]);
				}
				if (GUI.Button(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY + fieldHeight * 2f, fieldWidth * 2f, fieldHeight * 2f), aButtonSound[soundOk + 2], mainStyle))
				{
					if (soundOk == 1)
					{
						GetComponent<AudioSource>().Stop();
						soundOk = 0;
					}
					else
					{
						GetComponent<AudioSource>().Play();
						soundOk = 1;
					}
					PlayerPrefs.SetInt("soundOk", soundOk);
				}
				if (GUI.Button(new Rect(margineX, margineY + fieldHeight * 2f, fieldWidth * 2f, fieldHeight * 2f), aButtonSound[soundFxOk], mainStyle))
				{
					if (soundFxOk == 1)
					{
						soundFxOk = 0;
					}
					else
					{
						soundFxOk = 1;
					}
					PlayerPrefs.SetInt("soundFxOk", soundFxOk);
				}
				GUI.DrawTexture(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 4.5f, fieldWidth * 2.5f, fieldHeight * 2f), aTextureTextBack);
				if (levelId == 0)
				{
					GUI.Box(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 4.5f, fieldWidth * 2.5f, fieldHeight * 2f), "Easy", mainStyle);
				}
				else
				{
					GUI.Box(new Rect(margineX + fieldWidth * 7f, margineY + fieldHeight * 4.5f, fieldWidth * 2.5f, fieldHeight * 2f), "Hard", mainStyle);
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 0f, margineY + fieldHeight * 4.5f, fieldWidth * 7f, fieldHeight * 2f), aButtonLevel, mainStyle))
				{
					if (levelId == 0)
					{
						levelId = 1;
					}
					else
					{
						levelId = 0;
					}
					PlayerPrefs.SetInt("LevelId", levelId);
				}
				GUI.DrawTexture(new Rect(margineX + fieldWidth * 10.5f, margineY + fieldHeight * 4.5f, fieldWidth * 2.5f, fieldHeight * 2f), aTextureTextBack);
				if (modeId == 0)
				{
					GUI.Box(new Rect(margineX + fieldWidth * 10.5f, margineY + fieldHeight * 4.5f, fieldWidth * 2.5f, fieldHeight * 2f), "Line", mainStyle);
				}
				else
				{
					GUI.Box(new Rect(margineX + fieldWidth * 10.5f, margineY + fieldHeight * 4.5f, fieldWidth * 2.5f, fieldHeight * 2f), "Free", mainStyle);
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 13f, margineY + fieldHeight * 4.5f, fieldWidth * 7f, fieldHeight * 2f), aButtonMode, mainStyle))
				{
					if (modeId == 0)
					{
						modeId = 1;
					}
					else
					{
						modeId = 0;
					}
					PlayerPrefs.SetInt("ModeId", modeId);
				}
				if (GUI.Button(new Rect(margineX + fieldWidth * 6f, margineY + fieldHeight * 6.5f, fieldWidth * 8f, fieldHeight * 2f), aTrainingImage, mainStyle))
				{
					singleOpponent = 0;
					// The screen becomes "Single" before PrepareNewGame, so the menus stop drawing
					// as the game is set up.
					mainMode = "Single";
					mainSingleScript.PrepareNewGame();
				}

				GUI.skin = null;
				GUI.skin.verticalScrollbar.fixedWidth = fieldWidth * 0.8f;
				GUI.skin.verticalScrollbarThumb.fixedWidth = fieldWidth * 0.8f;
				GUI.skin.horizontalScrollbar.fixedHeight = fieldWidth * 0.8f;
				GUI.skin.horizontalScrollbarThumb.fixedHeight = fieldWidth * 0.8f;
				windowPlayers = new Rect(margineX + fieldWidth * 0f, margineY + fieldHeight * 9f, fieldWidth * 20f, fieldHeight * 7f);
				// Reuses window id 1, which is also used by the Records screen. The two never
				// appear together. GUIStyle.none draws no window frame.
				windowPlayers = GUI.Window(1, windowPlayers, GlobalPlayersWindow, string.Empty, GUIStyle.none);
				GUI.DrawTexture(new Rect(Screen.width - margineX - fieldWidth * 2f, margineY, fieldWidth * 2f, fieldHeight * 2f), aTextureBack);
				if (e.isMouse && e.type == EventType.MouseDown)
				{
					if (e.mousePosition.x > Screen.width - margineX - fieldWidth * 2f && e.mousePosition.x < Screen.width - margineX)
					{
						if (e.mousePosition.y > margineY && e.mousePosition.y < margineY + fieldHeight * 2f)
						{
							mainMode = "MainMenu";
							mainMessage = string.Empty;
						}
					}
				}
			}
		}
		else
		{
			// During a game only mainStyle's text colour is set, to white. The menu branch sets it
			// back to black on its next pass.
			mainStyle.normal.textColor = Color.white;
		}//single game and multi player
	}

	/// <summary>
	/// Draws the sixteen opponents as columns in a horizontal scroll view. Column i is locked when
	/// i &gt; levelFinished+1. For example, with levelFinished 3, columns 1-4 are playable and 5-16
	/// show "???", levelAvatars[0] and the lock image. On an unlocked column both the avatar and
	/// the challenge button start that game. levelNames and levelAvatars need 17 entries.
	/// </summary>
	private void GlobalPlayersWindow(int id)
	{
		scrollPlayersPosition = GUILayout.BeginScrollView(scrollPlayersPosition);
		GUILayout.BeginHorizontal();
		for (int i = 1; i <= 16; i++)
		{
			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
			if (levelFinished + 1 < i)
			{
				GUILayout.Label(levelNames[0], mainStyle,GUILayout.Width(fieldWidth * 5f), GUILayout.Height(fieldHeight * 1f));
			}
			else
			{
				GUILayout.Label(levelNames[i], mainStyle, GUILayout.Width(fieldWidth * 5f), GUILayout.Height(fieldHeight * 1f));
			}
			GUILayout.EndHorizontal();
			GUILayout.Space(5);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (levelFinished + 1 < i)
			{
				GUILayout.Button(levelAvatars[0], mainStyle, GUILayout.Width(fieldWidth * 2f), GUILayout.Height(fieldHeight * 2f));
			}
			else
			{
				if (GUILayout.Button(levelAvatars[i], mainStyle, GUILayout.Width(fieldWidth * 2f), GUILayout.Height(fieldHeight * 2f)))
				{
					singleOpponent = i;
					mainMode = "Single";
					mainSingleScript.PrepareNewGame();
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.Space(5);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (levelFinished + 1 < i)
			{
				GUILayout.Button(aLockedImage, mainStyle, GUILayout.Width(fieldWidth * 2f), GUILayout.Height(fieldHeight * 2f));
			}
			else
			{
				if (GUILayout.Button(aChallengeImage , mainStyle, GUILayout.Width(fieldWidth * 5f), GUILayout.Height(fieldHeight * 2f)))
				{
					singleOpponent = i;
					mainMode = "Single";
					mainSingleScript.PrepareNewGame();
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.Space(20f);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
	}

	/// <summary>
	/// Moves the camera to the multiplayer view and asks the lobby to connect. The lobby script
	/// takes over from there.
	/// </summary>
	private void StartMultiGame()
	{
		mainCamera.gameObject.transform.position = new Vector3(0f, 2.8f, -5f);
		mainCamera.gameObject.transform.eulerAngles = new Vector3(45, 0, 0);
		mainCamera.fieldOfView = 60;
		mainMessage = "Connecting to server!";
		mainLobbyScript.ConnectToServer();
	}

	/// <summary>
	/// Outside games, shows the banner and an interstitial together when the cooldown allows, then
	/// starts the 120 s cooldown.
	/// </summary>
	void AdMob()
	{
		if (mainMode != "Single" && mainMode != "Multi")
        {
			if (adPossibility)
			{
				AdMobBannerScript.showBanner();
				AdMobInterstitialScript.showInterstitial();
				adPossibility = false;
				StartCoroutine(AdPossibilityTimer());
			}
		}
	}

	System.Collections.IEnumerator AdPossibilityTimer()
	{
		yield return new WaitForSeconds(120f);
		adPossibility = true;
	}

	/// <summary>
	/// Public, so other scripts can clear the banner too.
	/// </summary>
	public void HideAdMob()
	{
		AdMobBannerScript.hideBanner();
	}

	/// <summary>
	/// Always shows the banner. Every fifth call after the first shows an interstitial if the 120 s
	/// cooldown has passed. Each call also starts its own 30 s timer, so a timer from an earlier
	/// call can hide a banner shown by a later one.
	/// </summary>
	public void ShowAdMob()
	{
		AdMobBannerScript.showBanner();
		adMobId++;
		if (adMobId > 4 && adPossibility)
		{
			AdMobInterstitialScript.showInterstitial();
			adMobId = 0;
			adPossibility = false;
			StartCoroutine(AdPossibilityTimer());
		}
		StartCoroutine(WaitHideAdMob());
	}

	System.Collections.IEnumerator WaitHideAdMob()
	{
		yield return new WaitForSeconds(30);
		HideAdMob();
	}

	/// <summary>
	/// Shows the waiting screen while the share sheet is open, then returns to the End screen after
	/// 3 s.
	/// </summary>
	void ShareNow()
	{
		mainMode = "Moment";
		SharingScript.ShareNow();
		StartCoroutine(WaitShare());
	}

	System.Collections.IEnumerator WaitShare()
	{
		yield return new WaitForSeconds(3);
		mainMode = "End";
	}

	/// <summary>
	/// Puts an object at a screen pixel position and scales it so that its renderer's bounds cover
	/// thisWidth by thisHeight pixels. thisPosZ is a world z, turned into a distance from the
	/// camera. Scale is reset to 1 first, so the measured bounds are those of the unscaled object.
	/// The new scale is target pixels over measured pixels: bounds spanning 50 px with a target of
	/// 100 give 2. The z scale uses the height ratio.
	/// </summary>
	private void SetPosition(GameObject thisObject, float thisPosX, float thisPosY, float thisPosZ, float thisWidth, float thisHeight)
	{
		// ScreenToWorldPoint needs distance from the camera in z, not a world z.
		thisPosZ = mainCamera.gameObject.transform.position.z - thisPosZ;
		thisObject.transform.localScale = new Vector3(1, 1, 1);
		Vector3 point = mainCamera.ScreenToWorldPoint(new Vector3(thisPosX, thisPosY, thisPosZ));
		// exclude to reposition SkinnedMeshRenderer
		if (thisObject.transform.GetComponent<SkinnedMeshRenderer>() != null)
		{
		}
		else
		{
			thisObject.transform.position = point;
		}

		Renderer meshRenderer = null;
		if (thisObject.transform.GetComponent<MeshRenderer>() != null)
		{
			meshRenderer = thisObject.transform.GetComponent<MeshRenderer>();
		}
		else if (thisObject.transform.GetComponent<SkinnedMeshRenderer>() != null)
		{
			meshRenderer = thisObject.transform.GetComponent<SkinnedMeshRenderer>();
		}
		if (meshRenderer != null)
		{
			float objectMinX = meshRenderer.bounds.min.x;
			float objectMaxX = meshRenderer.bounds.max.x;
			float objectMinY = meshRenderer.bounds.min.y;
			float objectMaxY = meshRenderer.bounds.max.y;
			// Projects the top-left corner (minX, maxY) and bottom-right corner (maxX, minY) of
			// the bounds at the object's depth. Their differences give the object's size on screen
			// in pixels.
			Vector3 coordinate1 = mainCamera.WorldToScreenPoint(new Vector3(objectMinX, objectMaxY, thisObject.transform.position.z));
			Vector3 coordinate2 = mainCamera.WorldToScreenPoint(new Vector3(objectMaxX, objectMinY, thisObject.transform.position.z));
			Vector3 thisScale = new Vector3(thisWidth / (coordinate2.x - coordinate1.x), thisHeight / (coordinate1.y - coordinate2.y), thisHeight / (coordinate1.y - coordinate2.y));
			//When scale set to skins than size will be wrong.
			if (thisObject.transform.GetComponent<SkinnedMeshRenderer>() != null)
			{
			}
			else
			{
				thisObject.transform.localScale = thisScale;
			}
		}
	}

}
