/*
 * Runs the online lobby and the match handshake for a two-player game over PlayerIO, and draws
 * every screen with Unity's immediate-mode GUI. The string mainMode selects what OnGUI draws and
 * which actions are live. ConnectToServer lists the ten lobby rooms, and a button joins one.
 * Server messages are then queued and handled in order by FixedUpdate. Challenges, the 3-2-1
 * countdown, ship hiding and turns are chained through coroutines, each re-checking mainMode and
 * the per-match password before acting. StartScript supplies layout sizes, textures and the saved
 * profile, and MultiScript is steered through its mainMode and public fields.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PlayerIOClient;


/// <summary>
/// Unity component that needs startObject and multiObject assigned in the scene, since Start reads
/// their StartScript and MultiScript components and nearly every later method uses both.
/// </summary>
public class LobbyScript : MonoBehaviour {

public string gameId;
//Used to store a PlayerIO client
public Client playerClient;
/// <summary>
/// Must carry a StartScript component; Start fetches it once, and the class reads layout sizes,
/// textures, fonts and the saved profile through it.
/// </summary>
public GameObject startObject;
//Used for reference to Start component
private StartScript mainStartScript;
/// <summary>
/// Must carry a MultiScript component, which this class drives by writing its mainMode, placeX and
/// placeZ and by calling its game methods.
/// </summary>
public GameObject multiObject;
//Used for reference to Multi component
private MultiScript mainMultiScript;

/// <summary>
/// State selector for the whole class: OnGUI draws one screen per value, and timers compare against
/// it before acting. The values used are Closed, Moment, ShowLobbies, ShowPlayers, Challenge,
/// ChallengeAnswer, PrepareMatch, HideShips, MovePlayer, Waiting and Winner. While it is Closed,
/// neither OnGUI nor FixedUpdate does anything.
/// </summary>
public string mainMode = "Closed";
/// <summary>
/// Status text drawn in the footer box of most screens; message handlers and timers overwrite it to
/// report progress or the outcome.
/// </summary>
public string mainMessage = "Moment...";
/// <summary>
/// Text for the ship-hiding countdown box, recomputed from hideTimer on every OnGUI pass.
/// </summary>
private string hideString = string.Empty;

/// <summary>
/// Current GUI event, captured in OnGUI so the hand-made back-button hit tests can read the mouse
/// position and the event type.
/// </summary>
private Event e;

public Texture aTextureBack;
public Texture aTextureTextBack;
public Texture aTextureButtonBack;

/// <summary>
/// Live connection to the joined lobby room, or null when no lobby is joined. Every Send through it
/// assumes it is set.
/// </summary>
private Connection lobbyConnection;
/// <summary>
/// Rooms of type Lobby from the last listing; ShowLobbies matches them by Id against Lobby-1 to
/// Lobby-10.
/// </summary>
private RoomInfo[] lobbyRooms;
private int numberOfPlayersInLobby;
private bool joinedLobby = false;
/// <summary>
/// Counts ShowLobbies calls; after 300 the room list is refreshed and the count restarts.
/// </summary>
private int lobbyCounter = 0;
public string currentLobbyId;
private GUIStyle lobbyStyle = new GUIStyle();
/// <summary>
/// Chat lines stored as ChatLobbyEntries; ChatText trims the list to the newest 50.
/// </summary>
public ArrayList entries = new ArrayList();
private string inputField = string.Empty;
private Rect windowLobbies = new Rect(10, 310, 300, 150);
private Rect windowPlayers = new Rect(10, 310, 300, 150);
private Vector2 scrollChatPosition = new Vector2(0, 0);
private Vector2 scrollPlayersPosition = new Vector2(0, 0);
/// <summary>
/// Server messages queued by lobbyHandleMessage and handled in arrival order by FixedUpdate, which
/// then clears the list.
/// </summary>
List<Message> messageList = new List<Message>();
public int maxPlayers = 2;
/// <summary>
/// Per-slot lobby data, indexed by the server's player slot. Slots 0 to 44 come from server
/// messages, and slots 45 to 54 hold computer opponents, filled only in Lobby-1. An empty name
/// marks a free slot and hides it from the players window.
/// </summary>
public string[] lobbyPlayers = new string[55];
private int[] lobbyAvatars = new int[55];
public int[] lobbyRatings = new int[55];
private int[] lobbyFlags = new int[55];
/// <summary>
/// Status per slot: only a slot holding 1 gets an ask button. Sending or receiving a challenge
/// switches to 2, an accepted or started match to 3, and a fresh join starts at 0.
/// </summary>
public int[] lobbyStatus = new int[55];
private bool isOwnMessage;

/// <summary>
/// Per-match token shared by both players. Handlers ignore match messages whose second field
/// differs from it, and resetting it to the current time string drops interest in the old match.
/// </summary>
public string matchPassword = string.Empty;
/// <summary>
/// Snapshot of matchPassword taken when a wait starts. The challenge timeouts fire only if
/// matchPassword still equals it, so an older timer cannot cancel a newer challenge.
/// </summary>
private string currentMatchPassword = "wrong";
private string roomName = string.Empty;
public string opponentName = string.Empty;
private RoomInfo[] roomRooms;
private int numberOfPlayersInMatch;
private int roomCounter = 0;
public int playersTextureId;
public Texture showChatOrPlayers;
public Texture[] aLobbyButtons;
public Texture serverPicture;
/// <summary>
/// Holds FinishedGame while no match runs and OkGame once one is being prepared. The winner and
/// leave handlers act only while it is not FinishedGame, so a result is applied once.
/// </summary>
public string lastGameName = "FinishedGame";
public Texture[] aPlayersTexture;
public Texture aArenaTexture;
public Texture aFullTexture;
public Texture joinTexture;
public AudioClip chatSound;
/// <summary>
/// Seconds left for hiding ships, counting down from 30; it is set to -99 once the countdown has
/// run out, which Wait40s checks for.
/// </summary>
private int hideTimer = 30;
public int lobbyIdInt;
/// <summary>
/// This player's slot index, taken from the PlayerReady message; it indexes the slot arrays for own
/// name, avatar, flag and status.
/// </summary>
public int ownId;
public int ownRating;
private int ownMedalId = 0;
public int opponentId;
public int opponentRating;
private int opponentAvatarId;
public int opponentFlagId;
private int opponentMedalId = 0;
/// <summary>
/// Countdown step 3, 2 or 1 sent in PrepareMatch messages, also used to pick the now321 image. Step
/// 0 starts ship hiding and -1 starts play.
/// </summary>
private int prepare321;
/// <summary>
/// Seconds left in PrepareMatch mode before the match is called off; NowIsPrepareMode resets it to
/// 15.
/// </summary>
private int prepareTimer;
/// <summary>
/// Slot of the player who fires first. The challenger sets it to the opponent's slot and passes it
/// on in the step-0 PrepareMatch message.
/// </summary>
private int firstId;
/// <summary>
/// moveId and oldMoveId pair up for the own-turn timeout: WaitOwn20s treats equal values as no move
/// made, and otherwise advances oldMoveId by one.
/// </summary>
public int moveId;
public int oldMoveId;
/// <summary>
/// opponentMoveId rises with each MovePlayer message, and WaitOpponent30s advances
/// opponentOldMoveId after it, the same scheme as moveId and oldMoveId.
/// </summary>
public int opponentMoveId;
public int opponentOldMoveId;
/// <summary>
/// Fields of the last answer. They are filled from an AnswerPlayer message or set before
/// SendAnswer, which sends them in this order.
/// </summary>
public int answerX = -1;
public int answerZ = -1;
public int answerPogodak = -1;
public int answerShipId;
public int answerShipIdPlus;
public int answerShipX;
public int answerShipZ;
public int answerShipRotation;
public string winnerMessage = string.Empty;
public int winnerId;
/// <summary>
/// GetAnswerWait6s sets this to 0 and an AnswerPlayer message sets it to 1; WaitAnswer6s reads it
/// to tell whether the answer came in time.
/// </summary>
public int answerTimer;



// ###### start methods ########################################################################
void Start () {

	// Start keeps the panel hidden; ConnectToServer is the entry point that opens it.
	mainMode = "Closed";
	mainStartScript = startObject.GetComponent<StartScript>();
	mainMultiScript = multiObject.GetComponent<MultiScript>();
	// The shared style's font size is 0.6 of the field height, and FixedUpdate recomputes it so it
	// follows layout changes. Example: fieldHeight 40 gives size 24.
	lobbyStyle.font = mainStartScript.mainFont;
	lobbyStyle.normal.textColor = Color.white;
	lobbyStyle.fontSize = (int)(mainStartScript.fieldHeight*0.6f);
	lobbyStyle.alignment  = TextAnchor.MiddleCenter;
	lobbyStyle.fontStyle = FontStyle.Bold;
}

public void ConnectToServer(){

	// Shows the Moment screen and wipes chat and every slot array before connecting, so nothing
	// from an earlier session is displayed.
	mainMode = "Moment";
	mainMessage = "Connecting to server...";
	joinedLobby = false;
	entries = new ArrayList();
	lobbyPlayers = new string[55];
	lobbyAvatars = new int[55];
	lobbyRatings = new int[55];
	lobbyFlags = new int[55];
	lobbyStatus = new int[55];

	// Connects with the game id from StartScript and the profile's UserId. On success it stores
	// the client and lists lobbies; on failure it falls back to the main menu through
	// InternetError.
	PlayerIO.Connect(mainStartScript.gameId, "public", mainStartScript.profile.GetString("UserId"), null, null, null, delegate(Client client) {	
			
			playerClient = client;
			ListLobbyRooms();
			
		},
		delegate(PlayerIOError error) {
			InternetError();
		}
	);
}

private void ListLobbyRooms() {

	// Restarts the refresh counter, then lists all rooms of type Lobby. ShowLobbies mode is
	// entered only in the success callback, so lobbyRooms is set before ShowLobbies reads it.
	lobbyCounter = 0;
	playerClient.Multiplayer.ListRooms("Lobby", null, 0, 0, delegate(RoomInfo[] lobbies) {
		lobbyRooms = lobbies;
		mainMode = "ShowLobbies";
		mainMessage = "Select Lobby!";
		}, delegate(PlayerIOError error) {
			InternetError();
		});
}

/// <summary>
/// Shows the error for one second through InternetErrorWaiting, then closes the panel and hands
/// control back to the main menu.
/// </summary>
private void InternetError(){
	mainMode = "Moment";
	mainMessage = "Internet error!";
	StartCoroutine(InternetErrorWaiting());
}

IEnumerator InternetErrorWaiting() {

	yield return new WaitForSeconds(1f);
			
	mainMode = "Closed";
	// Replacing the password with the current time makes later match messages from the old
	// opponent fail their password check.
	matchPassword = System.DateTime.Now.ToString();
	mainMultiScript.mainMode = "Closed";
	// Puts the camera back to the main menu view before StartScript takes over.
	mainStartScript.mainCamera.gameObject.transform.position = new Vector3(-3.5f, 2.8f, -13f);
	mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45f, 0f, 0f);
	mainStartScript.mainCamera.fieldOfView = 60;
	mainStartScript.mainMode = "MainMenu";
	mainStartScript.mainMessage = string.Empty;
}

// ########################################################################
void ShowLobbies(){

			// Draws a 2 by 5 grid of lobby buttons numbered i + j*5 + 1. The top row is Lobby-1 to
			// Lobby-5, and for example j=1, i=2 gives Lobby-8.
			for(int j = 0; j < 2; j++){
				for(int i = 0; i < 5; i++){

					// Online count for this lobby, taken from the cached list; a lobby missing
					// from the list counts as 0 and shows Empty.
					numberOfPlayersInLobby = 0;
					for (int k = 0; k < lobbyRooms.Length; k++) {
						if (lobbyRooms[k].Id.ToString() == "Lobby-" + (i + j*5 + 1).ToString()){
								numberOfPlayersInLobby = lobbyRooms[k].OnlineUsers;
						}
					}
											
					// A click joins only while the screen is ShowLobbies and the lobby does not
					// already hold 45 users, the number of server slots 0 to 44. The click also
					// switches to Moment, so a repeated click is ignored.
					if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4f*i, mainStartScript.margineY + mainStartScript.fieldHeight*2.2f + mainStartScript.fieldHeight*5.5f*j, mainStartScript.fieldWidth*4f, 
						mainStartScript.fieldHeight*4f), aLobbyButtons[i + j*5], lobbyStyle) && mainMode == "ShowLobbies" && numberOfPlayersInLobby != 45){
					
						mainMode = "Moment";
						lobbyIdInt = i + j*5 + 1;
						mainMessage = "Connecting to Lobby-" + lobbyIdInt.ToString() + "...";
						CreateOrJoinToLobby("Lobby-" + lobbyIdInt.ToString());
					}	
											
						// Lobby-1 shows ten more players than are online, matching the ten
						// computer opponents placed in slots 45 to 54 there. This runs after the
						// full-lobby check, so it does not affect joining.
						if (i + j*5 + 1 == 1) { numberOfPlayersInLobby += 10; }
										
						GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0.2f + mainStartScript.fieldWidth*4f*i, mainStartScript.margineY + mainStartScript.fieldHeight*6.3f + mainStartScript.fieldHeight*5.5f*
						j, mainStartScript.fieldWidth*3.6f, mainStartScript.fieldHeight*1f), aTextureTextBack);	
						
					if (numberOfPlayersInLobby == 0) {
						// Empty is drawn in black, and the colour is set back to white straight
						// away because lobbyStyle is shared by every other label.
						lobbyStyle.normal.textColor = Color.black;
						GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4f*i, mainStartScript.margineY + mainStartScript.fieldHeight*6.3f + mainStartScript.fieldHeight*5.5f*
						j, mainStartScript.fieldWidth*4f, mainStartScript.fieldHeight*1f), "Empty", lobbyStyle);
						lobbyStyle.normal.textColor = Color.white;
					} else {
						GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4f*i, mainStartScript.margineY + mainStartScript.fieldHeight*6.3f + mainStartScript.fieldHeight*5.5f*
						j, mainStartScript.fieldWidth*4f, mainStartScript.fieldHeight*1f), "Players: " + numberOfPlayersInLobby.ToString(), lobbyStyle);
					}
				}
			}
		
	// OnGUI runs several times per frame, so 300 calls is a count of GUI passes rather than a
	// fixed time.
	lobbyCounter++;	
	if (lobbyCounter > 300){
		lobbyCounter = 0;
		RefreshLobbies();
	}
}

// ########################################################################
private void RefreshLobbies() {

	playerClient.Multiplayer.ListRooms("Lobby", null, 0, 0, delegate(RoomInfo[] rooms) {
		// On success the cached array is replaced. On failure the old list stays and nothing is
		// shown.
		if (rooms != lobbyRooms){
			lobbyRooms = rooms;
		}
		}, delegate(PlayerIOError error){});	
}

// ########################################################################
private void CreateOrJoinToLobby(string lobbyId){	

	// Avatar, rating and flag go along as join data, so the server can announce this player to the
	// others.
	Dictionary<string, string> roomData = new Dictionary<string, string>();
	roomData.Add("Avatar", mainStartScript.okAvatarId.ToString());
	roomData.Add("Rating", mainStartScript.profile.GetInt("Rating").ToString());
	roomData.Add("Flag", mainStartScript.profile.GetInt("Flag").ToString());
	// Profile status starts at 0 until the server's PlayerReady makes this player available.
	mainStartScript.profile.Set("CurrentStatus", 0);
	
	entries = new ArrayList();
	// Clears all 55 slots before joining, so only players reported by this lobby are shown.
	for(int i = 0; i < 55; i++){
		lobbyPlayers[i] = string.Empty;
		lobbyAvatars[i] = 0;
		lobbyRatings[i] = 0;
		lobbyFlags[i] = 0;
		lobbyStatus[i] = 0;
	}
	
	// Creates the named lobby room if it is absent or joins it. On success the message handler is
	// attached before the screen switches, so messages sent right after the join are queued.
	playerClient.Multiplayer.CreateJoinRoom(lobbyId, "Lobby", true, null, roomData, 
		delegate(Connection connection) {
			// The lobby id is kept for the chat title, the Lobby-1 check in PlayerReady, and the
			// RefreshRooms search.
			currentLobbyId = lobbyId;	
			lobbyConnection = connection;
			lobbyConnection.OnMessage += lobbyHandleMessage;
			joinedLobby = true;
			mainMode = "ShowPlayers";
			mainMessage = "Ask someone to match...";				
	}, delegate(PlayerIOError error) {
			InternetError();
	});
}

// ########################################################################
private void ShowPlayers(){

	// Assigning null restores Unity's default skin; its scrollbar widths are then set from the
	// field width on every call.
	GUI.skin = null;
	GUI.skin.verticalScrollbar.fixedWidth = mainStartScript.fieldWidth*0.8f;
	GUI.skin.verticalScrollbarThumb.fixedWidth = mainStartScript.fieldWidth*0.8f;
	
	// Before the game has been shared (isShared 0), the chat window is shorter and leaves room for
	// the share prompt drawn by OnGUI. After sharing it is taller, and a text field with a Send
	// button appears below it.
	if (mainStartScript.isShared == 0){
		windowLobbies = new Rect(mainStartScript.margineX, mainStartScript.margineY + mainStartScript.fieldHeight*2f, mainStartScript.fieldWidth*7.5f, 
			mainStartScript.fieldHeight*5.5f);

	} else {
		windowLobbies = new Rect(mainStartScript.margineX, mainStartScript.margineY + mainStartScript.fieldHeight*2f, mainStartScript.fieldWidth*7.5f, 
			mainStartScript.fieldHeight*8.7f);
	}
	// Window ids 1 and 2 keep the chat and player windows apart. The rects are rebuilt on every
	// call, so a dragged position does not persist.
	windowLobbies = GUI.Window(1, windowLobbies, GlobalChatWindow, string.Empty);
	windowPlayers = new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*7.7f, mainStartScript.margineY + mainStartScript.fieldHeight*2f, mainStartScript.fieldWidth*12.3f, 
			mainStartScript.fieldHeight*10.5f);
	windowPlayers = GUI.Window(2, windowPlayers, GlobalPlayersWindow, string.Empty);

	if (mainStartScript.isShared != 0){
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0f, mainStartScript.margineY + mainStartScript.fieldHeight*11f, mainStartScript.fieldWidth*4.7f, 
			mainStartScript.fieldHeight*1.5f), mainStartScript.aTextureTextBack);
			
		// Chat input is limited to 100 characters.
		inputField = GUI.TextField(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0.1f, mainStartScript.margineY + mainStartScript.fieldHeight*11f, mainStartScript.fieldWidth*4.5f, 
			mainStartScript.fieldHeight*1.5f), inputField, 100, lobbyStyle);
		
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*5f, mainStartScript.margineY + mainStartScript.fieldHeight*11f, mainStartScript.fieldWidth*2.5f, 
			mainStartScript.fieldHeight*1.5f), mainStartScript.aTextureTextBack);
			
		// Empty input is not sent. The text is cleared right after sending, and the line appears
		// only when it comes back as a ChatLobby message.
		if (GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*5f, mainStartScript.margineY + mainStartScript.fieldHeight*11f, mainStartScript.fieldWidth*2.5f, 
			mainStartScript.fieldHeight*1.5f), "Send", lobbyStyle) && inputField != string.Empty) {
				lobbyConnection.Send("ChatLobby", inputField);
				inputField = string.Empty;				
		}
	}
}

// ########################################################################
private void GlobalChatWindow(int id) {

    // Draws nothing until the lobby join has succeeded.
    if (joinedLobby){

		lobbyStyle.normal.textColor = Color.white;
		scrollChatPosition = GUILayout.BeginScrollView(scrollChatPosition);
		GUILayout.Label(currentLobbyId + " - Chat!\n----------------------------\n", lobbyStyle);
		// Left alignment and word wrap are switched on the shared style only for the entries, and
		// put back after the scroll view ends.
		lobbyStyle.alignment  = TextAnchor.MiddleLeft;
		lobbyStyle.wordWrap = true;
	       	foreach (ChatLobbyEntries entry in entries){
	               
			GUILayout.BeginHorizontal();
			// Own lines, flagged when the ChatLobby slot equals ownId, are tinted yellow; the
			// colours are restored right after so other labels stay white.
			if (!entry.ownText){
				GUI.contentColor = Color.white;
               			GUILayout.Label(entry.content, lobbyStyle);
			} else {
				GUI.contentColor = Color.yellow;
				lobbyStyle.normal.textColor = Color.yellow;
               			GUILayout.Label(entry.content, lobbyStyle);
				lobbyStyle.normal.textColor = Color.white;
				GUI.contentColor = Color.white;
			}
           			GUILayout.EndHorizontal();
            			GUILayout.Space(1);
	       	}
		GUILayout.EndScrollView();
		lobbyStyle.wordWrap = false;
		lobbyStyle.alignment  = TextAnchor.MiddleCenter;
    }
}

// ########################################################################
private void GlobalPlayersWindow(int id) {

	// Medal index from rating: (rating - 1000) / 100 with integer division, clamped to 0..10.
	// Example: 1350 gives 3, 900 gives -1 and is clamped to 0, and 2300 gives 13 and is clamped to
	// 10.
	ownMedalId = (lobbyRatings[ownId] - 1000)/100;
	if (ownMedalId > 10){ownMedalId =10;}
	if (ownMedalId < 0){ownMedalId =0;}

    if (joinedLobby){

		lobbyStyle.normal.textColor = Color.white;
		scrollPlayersPosition = GUILayout.BeginScrollView(scrollPlayersPosition);
		GUILayout.Label("P l a y e r s :" + "\n----------------------------\n", lobbyStyle);
		lobbyStyle.alignment  = TextAnchor.MiddleLeft;
				
		GUI.contentColor = Color.white;
		// Lists every occupied slot, computer opponents included, with name, rating, avatar, flag
		// and medal.
		for(int i = 0; i < 55; i++){
			if (lobbyPlayers[i] != string.Empty) {
				
				int medalId = (lobbyRatings[i] - 1000)/100;
				if (medalId > 10){medalId =10;}
				if (medalId < 0){medalId =0;}

               		GUILayout.BeginHorizontal();
                		GUILayout.Label(lobbyPlayers[i] + " ( Rating = " + lobbyRatings[i] + " )", lobbyStyle);
               		GUILayout.EndHorizontal();
                		GUILayout.Space(1);
				GUILayout.BeginHorizontal();
					GUILayout.Button(mainStartScript.profileAvatars[lobbyAvatars[i]], mainStartScript.mainStyle, GUILayout.Width(
						mainStartScript.fieldWidth*1.5f), GUILayout.Height(mainStartScript.fieldHeight*1.5f)); 
					GUILayout.Button(mainStartScript.aFlagImages[lobbyFlags[i]], mainStartScript.mainStyle, GUILayout.Width(
						mainStartScript.fieldWidth*1.5f), GUILayout.Height(mainStartScript.fieldHeight*1.5f));
					GUILayout.Button(mainStartScript.aTextureMedals[medalId], mainStartScript.mainStyle, GUILayout.Width(
						mainStartScript.fieldWidth*1.5f), GUILayout.Height(mainStartScript.fieldHeight*1.5f)); 
					// The ask button appears only for other players whose status is 1. Otherwise
					// the own slot reads You and any other slot reads Busy.
					if (lobbyStatus[i] == 1 && i != ownId) {
					if(GUILayout.Button(mainStartScript.aButtonAskForTheGame, mainStartScript.mainStyle, GUILayout.Width(mainStartScript.fieldWidth*6f), GUILayout.Height(mainStartScript.fieldHeight*1.5f)) ){
						// Refuses a slot whose name equals the own UserId, and refuses to
						// challenge while own status is not 1.
						if (mainStartScript.profile.GetString("UserId") == lobbyPlayers[i]) {
							ChatText("Server:\nYou can't play with yourself!\n", false);
						} else if (lobbyStatus[ownId] != 1) {
							ChatText("Please Wait!\n", false);
						} else {
							// Marks this player busy, then builds the room name from UserId and
							// the saved CreatedRoom count plus one. Example: user id P with
							// CreatedRoom 4 gives P-5.
							ChangeStatus(2);
							roomName = mainStartScript.profile.GetString("UserId") + "-" + (mainStartScript.profile.GetInt("CreatedRoom") + 1).ToString();
							opponentName = lobbyPlayers[i];
							opponentAvatarId = i-44;
							opponentId = i;
							opponentFlagId = lobbyFlags[i];
							opponentRating = lobbyRatings[i];
							opponentAvatarId = lobbyAvatars[i];
							opponentMedalId = medalId;
							// The password joins UserId and the current time. The loop swaps every
							// space for an underscore, so a time string with spaces becomes one
							// token.
							matchPassword = mainStartScript.profile.GetString("UserId") + "-" + System.DateTime.Now.ToString();
							string rePassword = string.Empty;
							int pwdLn = matchPassword.Length;
							for(int j = 0; j < pwdLn; j++){
								if (matchPassword.Substring(j, 1) != " "){
									rePassword += matchPassword.Substring(j, 1);
								} else {
									rePassword += "_";
								}
							}
							matchPassword = rePassword;
							// A slot above 44 is a computer opponent: no message is sent and
							// preparation starts at once. Otherwise a Challenge goes to the server
							// with the slot, password and room name, and a 10-second wait begins.
							if (opponentId > 44){
								mainMessage = "Preparing...";
								StartPreparing();
							} else {
								lobbyConnection.Send("Challenge", opponentId, matchPassword, roomName);
								WaitChallengeAnswer();
							}
						}
					}
					} else {
						if (i == ownId){
							GUILayout.Label("          You!!!", lobbyStyle);						
						} else {
							GUILayout.Label("          Busy...", lobbyStyle);
						}
					}					
				GUILayout.EndHorizontal();
				GUILayout.Space(10);
			}
		}
		GUILayout.EndScrollView();
		lobbyStyle.wordWrap = false;
		lobbyStyle.alignment  = TextAnchor.MiddleCenter;
    }
}

// ########################################################################
private void RefreshRooms() {
			
	// Lists Lobby rooms tagged with RoomMode Join and the current lobby id; errors are ignored and
	// the previous list is kept.
	Dictionary<string, string> searchCriteria = new Dictionary<string, string>();
	searchCriteria.Add("RoomMode", "Join");
	searchCriteria.Add("LobbyId", currentLobbyId);

	playerClient.Multiplayer.ListRooms("Lobby", searchCriteria, 0, 0, delegate(RoomInfo[] freshRooms) {
		if (freshRooms != roomRooms) {
			roomRooms = freshRooms;
		}
		}, delegate(PlayerIOError error) {});

}

// ########################################################################
public void ReturnFromRoom(){

	// Public entry after a match. It resets the camera, marks the game finished, and sets status 1
	// so others can ask again, then refreshes the room list and returns to the player list.
	mainStartScript.mainCamera.gameObject.transform.position = new Vector3(-3.5f, 2.8f, -5f);
	mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45f, 0f, 0f);
	mainStartScript.mainCamera.fieldOfView = 60;
	lastGameName = "FinishedGame";
	ChangeStatus(1);
	mainMode = "ShowPlayers";
	mainMessage = "Ask someone to match...";
	RefreshRooms();
	mainStartScript.ShowAdMob();
}

// ########################################################################
void OnGUI(){

// Closed draws nothing. Moment draws the avatar, the message and the arena, and every other mode
// reads the current event and draws its own screen.
if (mainMode != "Closed"){

    if (mainMode == "Moment"){

		GUI.DrawTexture(new Rect(mainStartScript.margineX, mainStartScript.margineY, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.profileAvatars[mainStartScript.okAvatarId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*16f, mainStartScript.fieldWidth*10f,
			 mainStartScript.fieldHeight*2f), mainMessage, mainStartScript.mainStyle);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6f, mainStartScript.margineY + mainStartScript.fieldHeight*4f, mainStartScript.fieldWidth*8f, 
			mainStartScript.fieldHeight*8f), aArenaTexture);	} else {
		// Captured only outside Moment, because only the lobby and player screens hit-test the
		// mouse.
		e = Event.current;

    // ###### lobbysceen - open ####################################################################
    if (mainMode == "ShowLobbies"){
		
		GUI.DrawTexture(new Rect(mainStartScript.margineX, mainStartScript.margineY, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.profileAvatars[mainStartScript.okAvatarId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, mainStartScript.margineY, mainStartScript.fieldWidth*16f,
			mainStartScript.fieldHeight*1.8f), mainStartScript.profile.GetString("UserId"), mainStartScript.mainStyle);

		ShowLobbies();

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*13f, mainStartScript.fieldWidth*18f,
			mainStartScript.fieldHeight*1f), mainMessage, mainStartScript.mainStyle);


		GUI.DrawTexture(new Rect(Screen.width - mainStartScript.margineX - mainStartScript.fieldWidth*2f, mainStartScript.margineY, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), aTextureBack);


		// The back texture at the top right is hit-tested by hand on mouse up. Leaving from the
		// lobby list disconnects any lobby, closes the panel and returns StartScript to its main
		// menu.
		if (e.isMouse && e.type == EventType.MouseUp){
			if (e.mousePosition.x > Screen.width - mainStartScript.margineX - mainStartScript.fieldWidth*2f){
				if (e.mousePosition.x < Screen.width - mainStartScript.margineX){
					if (e.mousePosition.y > mainStartScript.margineY){
						if (e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2f){
							mainMode = "Closed";
							if(lobbyConnection != null) { lobbyConnection.Disconnect(); }
							lobbyConnection = null;
							mainStartScript.mainCamera.gameObject.transform.position = new Vector3(-3.5f, 2.8f, -13f);
							mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45f, 0f, 0f);
							mainStartScript.mainCamera.fieldOfView = 60;
							mainStartScript.mainMode = "MainMenu";
							mainStartScript.mainMessage = string.Empty;
						}
					}
				}
			}
		}

	// ###### ShowPlayers #########################################################################
	} else if (mainMode == "ShowPlayers"){
				
		GUI.DrawTexture(new Rect(mainStartScript.margineX, mainStartScript.margineY, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.profileAvatars[mainStartScript.okAvatarId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, mainStartScript.margineY, mainStartScript.fieldWidth*16f,
			mainStartScript.fieldHeight*1.8f), mainStartScript.profile.GetString("UserId"), mainStartScript.mainStyle);

		ShowPlayers();
		
		// Share prompt and button are shown only until the game has been shared.
		if (mainStartScript.isShared == 0){
		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0f, mainStartScript.margineY + mainStartScript.fieldHeight*7.9f, mainStartScript.fieldWidth*7.5f, 
			mainStartScript.fieldHeight*3f), "If you like this game\nplease share...\nChat will be opened!", mainStartScript.mainStyle);
			
		if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0.5f, mainStartScript.margineY + mainStartScript.fieldHeight*11f, mainStartScript.fieldWidth*6.5f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aButtonShare, mainStartScript.mainStyle)){
			ShareNow();
		}
		}

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*13f, mainStartScript.fieldWidth*18f,
			mainStartScript.fieldHeight*1f), mainMessage, mainStartScript.mainStyle);

		GUI.DrawTexture(new Rect(Screen.width - mainStartScript.margineX - mainStartScript.fieldWidth*2f, mainStartScript.margineY, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), aTextureBack);	

		// Back from the player list on mouse down. It disconnects the lobby and lists lobbies
		// again, returning to ShowLobbies once the listing arrives.
		if (e.isMouse && e.type == EventType.MouseDown){
			if (e.mousePosition.x > Screen.width - mainStartScript.margineX - mainStartScript.fieldWidth*2f){
				if (e.mousePosition.x < Screen.width - mainStartScript.margineX){
					if (e.mousePosition.y > mainStartScript.margineY){
						if (e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2f){
							mainMode = "Moment";
							mainMessage = "Moment...";
							if(lobbyConnection != null) { lobbyConnection.Disconnect(); }
							lobbyConnection = null;
							ListLobbyRooms();
						}
					}
				}
			}
		}
	
// ########################################################################
    } else if (mainMode == "Challenge"){

		// Challenger's waiting screen: own avatar, flag, medal and name on the left, the
		// opponent's on the right, with the room name on top.
		GUI.DrawTexture(new Rect(mainStartScript.margineX, mainStartScript.margineY, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.profileAvatars[mainStartScript.okAvatarId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, mainStartScript.margineY + mainStartScript.fieldHeight*0f, mainStartScript.fieldWidth*16f,
			mainStartScript.fieldHeight*2f), roomName, mainStartScript.mainStyle);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*4f, mainStartScript.fieldWidth*4f, 
			mainStartScript.fieldHeight*4f), mainStartScript.profileAvatars[lobbyAvatars[ownId]]);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aFlagImages[lobbyFlags[ownId]]);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*3f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureMedals[ownMedalId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0f, mainStartScript.margineY + mainStartScript.fieldHeight*10f, mainStartScript.fieldWidth*10f,
			mainStartScript.fieldHeight*2f), lobbyPlayers[ownId], mainStartScript.mainStyle);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*9f, mainStartScript.margineY + mainStartScript.fieldHeight*7f, mainStartScript.fieldWidth*2f,
			mainStartScript.fieldHeight*2f), "V S", mainStartScript.mainStyle);
		
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*15f, mainStartScript.margineY + mainStartScript.fieldHeight*4f, mainStartScript.fieldWidth*4f, 
			mainStartScript.fieldHeight*4f), mainStartScript.profileAvatars[opponentAvatarId]);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*15f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aFlagImages[opponentFlagId]);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*17f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureMedals[opponentMedalId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*10f, mainStartScript.margineY + mainStartScript.fieldHeight*10f, mainStartScript.fieldWidth*10f,
			mainStartScript.fieldHeight*2f), lobbyPlayers[opponentId], mainStartScript.mainStyle);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*12f, mainStartScript.fieldWidth*18f,
			mainStartScript.fieldHeight*2f), mainMessage, mainStartScript.mainStyle);

		// Cancelling sends nothing to the opponent. WrongChallengeAnswer replaces the password, so
		// a later answer to this challenge is ignored.
		if (GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*7f, mainStartScript.margineY + mainStartScript.fieldHeight*3f, mainStartScript.fieldWidth*6f,
			mainStartScript.fieldHeight*2f), mainStartScript.aButtonCancel, mainStartScript.mainStyle)){
			mainMessage = "Challenge canceled!";
			WrongChallengeAnswer();
		}

// ###### challenge answer #################################################################

    } else if (mainMode == "ChallengeAnswer"){

		// Screen for the challenged player: the opponent is on the left and own data is on the
		// right, mirroring the Challenge screen.
		GUI.DrawTexture(new Rect(mainStartScript.margineX, mainStartScript.margineY, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.profileAvatars[mainStartScript.okAvatarId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, mainStartScript.margineY + mainStartScript.fieldHeight*0f, mainStartScript.fieldWidth*16f,
			mainStartScript.fieldHeight*2f), roomName, mainStartScript.mainStyle);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*4f, mainStartScript.fieldWidth*4f, 
			mainStartScript.fieldHeight*4f), mainStartScript.profileAvatars[opponentAvatarId]);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aFlagImages[opponentFlagId]);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*3f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureMedals[opponentMedalId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0f, mainStartScript.margineY + mainStartScript.fieldHeight*10f, mainStartScript.fieldWidth*10f,
			mainStartScript.fieldHeight*2f), lobbyPlayers[opponentId], mainStartScript.mainStyle);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*9f, mainStartScript.margineY + mainStartScript.fieldHeight*6f, mainStartScript.fieldWidth*2f,
			mainStartScript.fieldHeight*2f), "V S", mainStartScript.mainStyle);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*15f, mainStartScript.margineY + mainStartScript.fieldHeight*4f, mainStartScript.fieldWidth*4f, 
			mainStartScript.fieldHeight*4f), mainStartScript.profileAvatars[lobbyAvatars[ownId]]);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*15f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aFlagImages[lobbyFlags[ownId]]);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*17f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureMedals[ownMedalId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*10f, mainStartScript.margineY + mainStartScript.fieldHeight*10f, mainStartScript.fieldWidth*10f,
			mainStartScript.fieldHeight*2f), lobbyPlayers[ownId], mainStartScript.mainStyle);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*12f, mainStartScript.fieldWidth*18f,
			mainStartScript.fieldHeight*2f), mainMessage, mainStartScript.mainStyle);

		if (GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*7f, mainStartScript.margineY + mainStartScript.fieldHeight*3f, mainStartScript.fieldWidth*6f,
			mainStartScript.fieldHeight*2f), mainStartScript.aButtonCancel, mainStartScript.mainStyle)){
			mainMessage = "Challenge canceled!";
			// Declining sends a No answer that carries the same password, so the challenger
			// accepts it, then resets locally.
			lobbyConnection.Send("ChallengeAnswer", opponentId, matchPassword, "No", "Sorry! Challenge canceled!");
			WrongChallengeAnswer();
		}
		if (GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*7f, mainStartScript.margineY + mainStartScript.fieldHeight*9f, mainStartScript.fieldWidth*6f,
			mainStartScript.fieldHeight*2f), mainStartScript.aButtonAccept, mainStartScript.mainStyle)){
			mainMessage = "Challenge accepted!";
			// Accepting replies Yes, marks this player as in a match, and enters PrepareMatch at
			// step 0. The 15-second timer there waits for the challenger's countdown messages.
			lobbyConnection.Send("ChallengeAnswer", opponentId, matchPassword, "Yes", lobbyPlayers[ownId] + " accept your challenge!");
			ChangeStatus(3);
			prepare321 = 0;
			NowIsPrepareMode();
		}						

// ###### Prepare mode #################################################################

    } else if (mainMode == "PrepareMatch"){

		GUI.DrawTexture(new Rect(mainStartScript.margineX, mainStartScript.margineY, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.profileAvatars[mainStartScript.okAvatarId]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, mainStartScript.margineY + mainStartScript.fieldHeight*0f, mainStartScript.fieldWidth*16f,
			mainStartScript.fieldHeight*2f), roomName, mainStartScript.mainStyle);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*4f, mainStartScript.fieldWidth*4f, 
			mainStartScript.fieldHeight*4f), mainStartScript.profileAvatars[opponentAvatarId]);
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aFlagImages[opponentFlagId]);
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*3f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureMedals[opponentMedalId]);
		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0f, mainStartScript.margineY + mainStartScript.fieldHeight*10f, mainStartScript.fieldWidth*10f,
			mainStartScript.fieldHeight*2f), lobbyPlayers[opponentId], mainStartScript.mainStyle);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*9f, mainStartScript.margineY + mainStartScript.fieldHeight*4f, mainStartScript.fieldWidth*2f,
			mainStartScript.fieldHeight*2f), "V S", mainStartScript.mainStyle);

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*15f, mainStartScript.margineY + mainStartScript.fieldHeight*4f, mainStartScript.fieldWidth*4f, 
			mainStartScript.fieldHeight*4f), mainStartScript.profileAvatars[lobbyAvatars[ownId]]);
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*15f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aFlagImages[lobbyFlags[ownId]]);
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*17f, mainStartScript.margineY + mainStartScript.fieldHeight*8f, mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureMedals[ownMedalId]);
		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*10f, mainStartScript.margineY + mainStartScript.fieldHeight*10f, mainStartScript.fieldWidth*10f,
			mainStartScript.fieldHeight*2f), lobbyPlayers[ownId], mainStartScript.mainStyle);

		// prepare321 picks the countdown image from now321, so it must stay within that array's
		// range.
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*8f, mainStartScript.margineY + mainStartScript.fieldHeight*6f, mainStartScript.fieldWidth*4f, 
			mainStartScript.fieldHeight*4f), mainStartScript.now321[prepare321]);

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1f, mainStartScript.margineY + mainStartScript.fieldHeight*12f, mainStartScript.fieldWidth*18f,
			mainStartScript.fieldHeight*2f), mainMessage, mainStartScript.mainStyle);

	// ########################################################################
    } else if (mainMode == "HideShips"){

		// Even seconds show dots and odd seconds show the number, or Hurry! below 6, so the box
		// blinks. Example: 30 shows dots, 29 shows 29, 5 shows Hurry! and 4 shows dots.
		if (hideTimer/2f == (int)(hideTimer/2f)) {
			hideString = "...";
		} else {
			hideString = hideTimer.ToString();
			if (hideTimer < 6) {hideString = "Hurry!";}
		}

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*18f, 
			mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
			mainStartScript.fieldWidth*2.5f + mainStartScript.margineX, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureTextBack);	

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*17.5f, 
			mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
			mainStartScript.fieldWidth*2.5f + mainStartScript.margineX, 
			mainStartScript.fieldHeight*2f), hideString, mainStartScript.mainStyle);
	
// ###### my turn #################################################################
// ########################################################################
    } else if (mainMode == "MovePlayer"){

		// On own turn, the footer shows own avatar with a Fire label.
		GUI.DrawTexture(new Rect(mainStartScript.margineX, 
			mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
			mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.profileAvatars[lobbyAvatars[ownId]]);	

		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, 
			mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
			mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureTextBack);	

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, 
			mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
			mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), "Fire", mainStartScript.mainStyle);

// ###### game or end of game #################################################################
// ########################################################################
    } else if (mainMode == "Waiting"){
		// Skips the opponent avatar when its id is negative.
		if (opponentAvatarId >= 0){
			GUI.DrawTexture(new Rect(mainStartScript.margineX, 
				mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
				mainStartScript.fieldWidth*2f, 
				mainStartScript.fieldHeight*2f), mainStartScript.profileAvatars[opponentAvatarId]);	
		}
		GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, 
			mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
			mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), mainStartScript.aTextureTextBack);	

		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2f, 
			mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
			mainStartScript.fieldWidth*2f, 
			mainStartScript.fieldHeight*2f), "Wait", mainStartScript.mainStyle);

// ###### winner #################################################################
// ########################################################################
    } else if (mainMode == "Winner"){

		// Final result text across the full width.
		GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0f, 
			mainStartScript.margineY + mainStartScript.fieldHeight*14f, 
			mainStartScript.fieldWidth*20f, 
			mainStartScript.fieldHeight*2f), mainMessage, mainStartScript.mainStyle);
    }
   }
  }
 }

// ########################################################################
private void ShareNow(){
	// Shows a thank-you, unlocks chat, and starts sharing through StartScript's SharingScript;
	// WaitShare returns to the player list after 3 seconds.
	mainMode = "Moment";
	mainMessage = "Thank you! Now you can chat with your friends...";
	mainStartScript.isShared = 1;
	// Stored in PlayerPrefs so the chat stays unlocked in later sessions.
	PlayerPrefs.SetInt("isShared", 1);
	mainStartScript.SharingScript.ShareNow();
	StartCoroutine(WaitShare());
}

// ########################################################################
IEnumerator WaitShare() {
	yield return new WaitForSeconds(3f);
	mainMessage = "Ask someone to match...";
	mainMode = "ShowPlayers";
}

// ########################################################################
private void ConnectionErrorInLobby(){
	// Drops the lobby connection and invalidates the match password, then returns to the lobby
	// list after 2 seconds. The caller sets mainMessage first.
	mainMode = "Moment";
	matchPassword = System.DateTime.Now.ToString();
	if(lobbyConnection != null) { lobbyConnection.Disconnect(); }
	lobbyConnection = null;
	StartCoroutine(ConnectionErrorWaiting());
}

// ########################################################################
IEnumerator ConnectionErrorWaiting() {
	yield return new WaitForSeconds(2f);
	// Reuses the lobby list cached by the last listing.
	mainMode = "ShowLobbies";
}


// ########################################################################
void FixedUpdate(){

	// Messages are handled only while the panel is open. In Closed mode the queue is neither read
	// nor cleared, so waiting messages are handled when it opens again.
	if (mainMode != "Closed"){
		lobbyStyle.fontSize = (int)(mainStartScript.fieldHeight*0.6f);
		
        	// Every case checks that field 0 is a slot from 0 to 44 before indexing the arrays.
        	// Most also require the name field to match the name stored for that slot, so messages
        	// about an unannounced slot are dropped.
        	foreach (Message message in messageList) {
				switch (message.Type) {
				
                			// ------- lobby - limitations --------
				case "LobbyJoinedError":
					mainMessage = message.GetString(0);
					ConnectionErrorInLobby();
					break;

						// ------ Chat, Status ------
				case "PlayerJoinedLobby":
					// A join fills the slot from fields 1 to 5: name, flag, rating, avatar and
					// status.
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						ChatText("Server:\nUser '" + message.GetString(1) + "' joined to room.\n", false);
						lobbyPlayers[message.GetInt(0)] = message.GetString(1);
						lobbyFlags[message.GetInt(0)] = message.GetInt(2);
						lobbyRatings[message.GetInt(0)] = message.GetInt(3);
						lobbyAvatars[message.GetInt(0)] = message.GetInt(4);
						lobbyStatus[message.GetInt(0)] = message.GetInt(5);
					}
					break;

						// ------ Chat, Status ------
				case "PlayerReady":
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						// PlayerReady assigns this player's slot. It is accepted only if a
						// PlayerJoinedLobby for that slot with the same name came first; otherwise
						// the lobby is left with an error.
						if (lobbyPlayers[message.GetInt(0)] == message.GetString(1)){
							if (currentLobbyId == "Lobby-1"){
								// In Lobby-1, slots 45 to 54 get computer opponents: names from
								// NamesNavyAI, avatars 1 to 10, ratings 950 + (i-45)*40, flag 63
								// and status 1. Example: slot 47 gets avatar 3 and rating 1030.
								for(int i = 45; i < 55; i++){
									lobbyPlayers[i] = mainStartScript.NamesNavyAI[i-45];
									lobbyAvatars[i] = i - 44;
									lobbyRatings[i] = 950 + (i-45)*40;
									lobbyFlags[i] = 63;
									lobbyStatus[i] = 1;
								}
							}
							// ownId must be set before ChangeStatus, which writes to
							// lobbyStatus[ownId].
							ownId = message.GetInt(0);
							ChangeStatus(1);
						} else {
							mainMessage = "Internet Error!";
							ConnectionErrorInLobby();
						}
					} else {
						mainMessage = "Internet Error!";
						ConnectionErrorInLobby();
					}
					break;

						// ------ Status ------
				case "CurrentStatus":
							if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
								if (lobbyPlayers[message.GetInt(0)] == message.GetString(1)){
									lobbyStatus[message.GetInt(0)] = message.GetInt(2);
								}
							}
							break;
		
                // ------- Lobby - get a chat ----------
				case "ChatLobby":
							if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
								if (lobbyPlayers[message.GetInt(0)] == message.GetString(1)){
									isOwnMessage = false;
									// Own lines are detected by slot, not by name.
									if (message.GetInt(0) == ownId) {isOwnMessage = true;}
									ChatText(message.GetString(1) + " says:\n" + message.GetString(2) + "\n", isOwnMessage);
								}
							}
							break;

						// ------ Lobby - Chat, status ------
				case "PlayerLeftLobby":
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						if (lobbyPlayers[message.GetInt(0)] == message.GetString(1)){
							ChatText("Server:\nUser '" + message.GetString(1) + "' left the Lobby!\n", false);
							// If the opponent leaves during a game that has no result yet, this
							// player is declared winner. Setting lastGameName to FinishedGame
							// stops a later Winner message from applying a result again.
							if (message.GetInt(0) == opponentId && mainMode != "Winner" && lastGameName != "FinishedGame"){
								mainMessage = "Opponent left this duel! You won!";
								mainMultiScript.PlayerIsWinner();
								lastGameName = "FinishedGame";
							}
							// Frees the slot: the empty name hides it from the list, and its data
							// is zeroed.
							lobbyPlayers[message.GetInt(0)] = string.Empty;
							lobbyAvatars[message.GetInt(0)] = 0;
							lobbyRatings[message.GetInt(0)] = 0;
							lobbyFlags[message.GetInt(0)] = 0;
							lobbyStatus[message.GetInt(0)] = 0;
						}
					}
					break;

						// ------ Lobby - Challenge ------
				case "Challenge":
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						// A challenge that arrives while own status is not 1 is answered No with
						// the sender's password, so the sender can match it. Otherwise this player
						// copies the sender's slot data, password and room name, then waits for a
						// decision.
						if (lobbyStatus[ownId] != 1){
							lobbyConnection.Send("ChallengeAnswer", message.GetInt(0), message.GetString(1), "No",
								"Player '" + lobbyPlayers[ownId] + "' is busy!");
						} else {
							ChangeStatus(2);
							opponentId = message.GetInt(0);
							opponentName = lobbyPlayers[opponentId];
							opponentFlagId = lobbyFlags[opponentId];
							opponentRating = lobbyRatings[opponentId];
							opponentAvatarId = lobbyAvatars[opponentId];
							matchPassword = message.GetString(1);
							roomName = message.GetString(2);
							WaitStartCommand();
						}
					}
					break;

						// ------ Lobby - Challenge Answer ------
				case "ChallengeAnswer":
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						if (mainMode != "Winner"){
							// Answers count only when they carry the current password, so an
							// answer to a cancelled or timed-out challenge is ignored.
							if (matchPassword == message.GetString(1)){
								if (message.GetString(2) == "Yes") {
									ownRating = lobbyRatings[ownId];
									opponentRating = lobbyRatings[opponentId];
									mainMessage = message.GetString(3);

									// On Yes, the saved CreatedRoom counter rises so the next
									// challenge builds a new room name; then the challenger starts
									// the countdown.
									if (mainStartScript.profile.Contains("CreatedRoom")) {
										mainStartScript.profile.Set("CreatedRoom", mainStartScript.profile.GetInt("CreatedRoom") + 1);
										mainStartScript.profile.Save();
									}
									StartPreparing();
								} else {
									mainMessage = message.GetString(3);
									WrongChallengeAnswer();
								}
							}
						}
					}
					break;

						// ------ Lobby - Prepare Match ------
				case "PrepareMatch":
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						if (mainMode != "Winner"){
							// A PrepareMatch with another password gets a busy reply. Otherwise
							// field 2 is the step: 3 enters PrepareMatch and restarts its
							// 15-second timer, 2 and 1 only change the image, 0 starts hiding with
							// firstId from field 3, and -1 starts play with this player firing
							// first.
							if (matchPassword != message.GetString(1)){
								lobbyConnection.Send("ChallengeAnswer", message.GetInt(0), message.GetString(1), "No",
									"Player '" + lobbyPlayers[ownId] + "' is busy!");
							} else {
								prepare321 = message.GetInt(2);
								if (prepare321 == 3) {
									NowIsPrepareMode();
								} else if (prepare321 == 0) {
									firstId = message.GetInt(3);
									NowIsHideShipsMode();
								} else if (prepare321 == -1) {
									moveId = 0;
									oldMoveId = 0;
									opponentMoveId = 0;
									opponentOldMoveId = 0;
									OwnMove();
								}
							}
						}
					}
					break;

						// ------ Lobby - Move ------
				case "MovePlayer":
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						if ((matchPassword == message.GetString(1)) && (mainMode != "Winner")){
							// Counting the received move lets WaitOpponent30s see that the
							// opponent acted; the coordinates go to MultiScript before it is told
							// about the move.
							opponentMoveId ++;
							mainMultiScript.placeX = message.GetInt(2);
							mainMultiScript.placeZ = message.GetInt(3);
							mainMultiScript.NewOpponentMoveReceived();
						}
					}
					break;

						// ------ Lobby - Answer ------
				case "AnswerPlayer":
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						if ((matchPassword == message.GetString(1)) && (mainMode != "Winner")){
							// answerTimer 1 tells WaitAnswer6s the answer came in, and the
							// GetAnswer mode hands the fields to MultiScript.
							answerTimer = 1;
							answerX = message.GetInt(2);
							answerZ = message.GetInt(3);
							answerPogodak = message.GetInt(4);
							answerShipId = message.GetInt(5);
							answerShipIdPlus = message.GetInt(6);
							answerShipX = message.GetInt(7);
							answerShipZ = message.GetInt(8);
							answerShipRotation = message.GetInt(9);
							mainMultiScript.mainMode = "GetAnswer";
						}
					}
					break;

						// ------ Lobby - Winner ------
				case "Winner":
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						// A Winner message applies only to the current match, and only once per
						// match.
						if ((matchPassword == message.GetString(1)) && (mainMode != "Winner") && lastGameName != "FinishedGame"){
							mainMessage = message.GetString(3);
							mainMultiScript.PlayerIsWinner();
							lastGameName = "FinishedGame";
						}
					}
					break;

						// ------ Lobby - Rating ------
				case "Rating":
					// Fields 0, 2 and 3 carry one player's slot, name and new rating, and fields
					// 4, 5 and 6 carry the other's. A slot whose name is the own UserId also
					// updates the saved profile rating.
					if (message.GetInt(0) >= 0 && message.GetInt(0) < 45) {
						if (lobbyPlayers[message.GetInt(0)] == message.GetString(2)){
							lobbyRatings[message.GetInt(0)] = message.GetInt(3);
							if (lobbyPlayers[message.GetInt(0)] == mainStartScript.profile.GetString("UserId")){
								if (mainStartScript.profile.Contains("Rating")) {
									mainStartScript.profile.Set("Rating", message.GetInt(3));
									mainStartScript.profile.Save();
								}
							}
						}
					}
					if (message.GetInt(4) >= 0 && message.GetInt(4) < 45) {
						if (lobbyPlayers[message.GetInt(4)] == message.GetString(5)){
							lobbyRatings[message.GetInt(4)] = message.GetInt(6);
							if (lobbyPlayers[message.GetInt(4)] == mainStartScript.profile.GetString("UserId")){
								if (mainStartScript.profile.Contains("Rating")) {
									mainStartScript.profile.Set("Rating", message.GetInt(6));
									mainStartScript.profile.Save();
								}
							}
						}
					}
					// A rating message for the current match closes it: the password is replaced
					// and the game is marked finished, so late match messages are ignored.
					if (matchPassword == message.GetString(1)){
						matchPassword = System.DateTime.Now.ToString();
						lastGameName = "FinishedGame";
					}
					break;
					
				}
		}

        		// ------ Clear all ------
		messageList.Clear();	
	}
}

// ########################################################################
private void NowIsPrepareMode() {
	// Enters PrepareMatch, marks a game as running, and starts a 15-second watchdog.
	mainMode = "PrepareMatch";
	lastGameName = "OkGame";
	prepareTimer = 15;
	ControlPrepareModeNow();
}

// ########################################################################
private void ControlPrepareModeNow() {
	// Each call schedules one more second while time is left; if the count reaches 0 still in
	// PrepareMatch, the match is cancelled. Leaving PrepareMatch ends the chain, because both this
	// method and ControlPrepareMode check the mode.
	if (mainMode == "PrepareMatch" && prepareTimer > 0) {
		StartCoroutine(ControlPrepareMode());
	} else if (mainMode == "PrepareMatch") {
		mainMessage = "Sorry! Match Canceled!";
		WrongChallengeAnswer();
	}
}
// ########################################################################
IEnumerator ControlPrepareMode() {

	// Waits one second, then counts down only if still in PrepareMatch. Example: entering at 15
	// cancels after about 15 seconds unless step 0 arrives.
	yield return new WaitForSeconds(1);
	if (mainMode == "PrepareMatch") {
		prepareTimer--;
		ControlPrepareModeNow();
	}
}

// ########################################################################
private void WrongChallengeAnswer() {

	// Invalidates the password so stale match messages fail, closes MultiScript, and moves the
	// camera before the 2-second pause.
	matchPassword = System.DateTime.Now.ToString();
	mainMultiScript.mainMode = "Closed";
	mainStartScript.mainCamera.gameObject.transform.position = new Vector3(0f, 2.8f, -5f);
	mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45f, 0f, 0f);
	mainStartScript.mainCamera.fieldOfView = 60;
	StartCoroutine(WrongChallengeAnswerWaiting());
}

// ########################################################################
IEnumerator WrongChallengeAnswerWaiting() {
	// Moment is set before the wait, so the challenge screen's buttons vanish at once. After 2
	// seconds the player is set to status 1 and returned to the player list.
	mainMode = "Moment";
	yield return new WaitForSeconds(2f);
	ChangeStatus(1);
	mainMessage = "Ask someone to match...";
	mainMode = "ShowPlayers";
}

// ########################################################################
private void WaitChallengeAnswer() {
	// Challenger waits up to 10 seconds for an answer, with the password snapshot taken for the
	// timeout check.
	mainMessage = "Moment! Wait for answer...";
	mainMode = "Challenge";
	currentMatchPassword = matchPassword;
	StartCoroutine(ChallengeAnswerWaiting());
}

// ########################################################################
IEnumerator ChallengeAnswerWaiting() {

	yield return new WaitForSeconds(10);
	// Fires only while still waiting on this same challenge.
	if (mainMode == "Challenge" && matchPassword == currentMatchPassword) {
		mainMessage = "Sorry, no answer!";
		WrongChallengeAnswer();
	}
}

// ########################################################################
private void WaitStartCommand() {

	// Announces the challenge in chat and on screen, and gives this player 12 seconds to accept or
	// decline.
	currentMatchPassword = matchPassword;
	mainMessage = opponentName + " (R=" + opponentRating + ") ask you for the game!";
	ChatText("Server:\n" + mainMessage + "\n", false);
	mainMode = "ChallengeAnswer";
	StartCoroutine(StartCommandWaiting());
}

// ########################################################################
IEnumerator StartCommandWaiting() {

	yield return new WaitForSeconds(12);
	if (mainMode == "ChallengeAnswer" && matchPassword == currentMatchPassword) {
		mainMessage = "Sorry, no answer!";
		WrongChallengeAnswer();
	}
}

// ########################################################################
private void StartPreparing() {
	// Used by the challenger and for every match against a computer opponent: the opponent fires
	// first, status becomes 3, and the countdown starts at 3. The new currentMatchPassword no
	// longer equals matchPassword, so a pending challenge timeout will not fire.
	hideTimer = 30;
	NowIsPrepareMode();
	firstId = opponentId;
	currentMatchPassword = System.DateTime.Now.ToString();
	lastGameName = "OkGame";
	prepare321 = 3;
	ChangeStatus(3);
	PrepareForStart();
}

// ########################################################################
private void PrepareForStart() {
	// Sends the current step to a human opponent and waits 1.5 seconds. With Wait321 this sends 3,
	// 2 and 1, and then HideShips sends 0, about 4.5 seconds in all.
	if (opponentId <= 44) {
		lobbyConnection.Send("PrepareMatch", opponentId, matchPassword, prepare321, firstId);
	}
	StartCoroutine(Wait321());
}

// ########################################################################
IEnumerator Wait321() {
		yield return new WaitForSeconds(1.5f);
		// After each pause the step drops by one; while it is above 0 the next step is sent, and
		// at 0 hiding starts.
		prepare321 --;
		if (prepare321 > 0) {
			PrepareForStart();
		} else {
			HideShips();
		}
}

// ########################################################################
private void NowIsHideShipsMode() {
	// Entry for the challenged player on step 0: 30 seconds to hide ships, a board reset in
	// MultiScript, and a 40-second watchdog in case step -1 never arrives.
	hideTimer = 30;
	mainMode = "HideShips";
	currentMatchPassword = System.DateTime.Now.ToString();
	mainMultiScript.PrepareNewGame();
	StartCoroutine(ControllHideShipsMode());
	HideShipsTimer();
}

// ########################################################################
IEnumerator ControllHideShipsMode() {
	// Cancels only if, after 40 seconds, this player is still in HideShips.
	yield return new WaitForSeconds(40f);
	if (mainMode == "HideShips") {
		mainMessage = "Sorry! Match Canceled!";
		WrongChallengeAnswer();
	}
}

// ########################################################################
private void HideShips() {
	// Entry for the challenger at step 0: it tells a human opponent to start hiding, with the same
	// firstId, resets the board, and starts its own 30-second count.
	hideTimer = 30;
	mainMode = "HideShips";
	if (opponentId <= 44) {
		lobbyConnection.Send("PrepareMatch", opponentId, matchPassword, prepare321, firstId);
	}
	mainMultiScript.PrepareNewGame();
	StartCoroutine(Wait40s());
	HideShipsTimer();
}

// ########################################################################
IEnumerator Wait40s() {
		yield return new WaitForSeconds(40f);
		// Cancels only if the countdown has run out (hideTimer -99) and the mode is still
		// HideShips after 40 seconds.
		if (mainMode == "HideShips" && hideTimer == -99) {
			mainMessage = "Sorry! Match Canceled!";
			WrongChallengeAnswer();
		} 
}

// ########################################################################
private void HideShipsTimer() {
	StartCoroutine(ChangeHideTimer());
}

// ########################################################################
IEnumerator ChangeHideTimer() {

	// Ticks once a second while in HideShips. At 0 it sets hideTimer to -99 and prepare321 to -1.
	yield return new WaitForSeconds(1f);
	if (mainMode == "HideShips") {
		hideTimer --;
		if (hideTimer > 0) {
			HideShipsTimer();
		} else {
			hideTimer = -99;
			prepare321 = -1;
			// The player who does not fire first announces step -1 and starts waiting. The first
			// player only reacts when that message arrives, so both start their turns from the
			// same signal.
			if (firstId != ownId) {
				moveId = 0;
				oldMoveId = 0;
				opponentMoveId = 0;
				opponentOldMoveId = 0;
				if (opponentId <= 44) {
					lobbyConnection.Send("PrepareMatch", opponentId, matchPassword, prepare321, firstId);
				}
				OpponentMove();
			}
		}
	}
}

// ########################################################################
public void SendMove() {
	// Sends the target stored in MultiScript's placeX and placeZ, tagged with the match password.
	lobbyConnection.Send("MovePlayer", opponentId, matchPassword, mainMultiScript.placeX, mainMultiScript.placeZ);
}
// ########################################################################
public void SendAnswer() {
	// Switches to Waiting before sending the answer fields in the order the AnswerPlayer handler
	// reads them.
	mainMode = "Waiting";
	lobbyConnection.Send("AnswerPlayer", opponentId, matchPassword, answerX, answerZ, answerPogodak, answerShipId, answerShipIdPlus, answerShipX, answerShipZ, answerShipRotation);
}
// ########################################################################
public void SendWinner() {
	// No winner message is sent against a computer opponent, since there is no one to receive it.
	if (opponentId <= 44) {
		lobbyConnection.Send("Winner", opponentId, matchPassword, winnerId, winnerMessage);
	}
}
// ########################################################################
public void SendRating(int winner, string winnerName, int winnerRating, int loser, string loserName, int loserRating){ 
	// Computer matches report through AIRating and human matches through Rating, with the same
	// field layout.
	if (opponentId <= 44) {
		lobbyConnection.Send("Rating", winner, matchPassword, winnerName, winnerRating, loser, loserName, loserRating);
	} else {
		lobbyConnection.Send("AIRating", winner, matchPassword, winnerName, winnerRating, loser, loserName, loserRating);
	}
}
// ########################################################################
public void OwnMove() {
	// MultiScript is first set to CameraToOpponent for the camera move, then left in IzaberiMetu
	// with a cleared target and a 15-second move timer. A 20-second check follows.
	mainMode = "MovePlayer";
	mainMultiScript.mainMode = "CameraToOpponent";
	mainMultiScript.MoveCamera();
	mainMultiScript.placeX = -1;
	mainMultiScript.placeZ = -1;
	mainMultiScript.mainMode = "IzaberiMetu";
	mainMultiScript.moveTimer = 15;
	mainMultiScript.ChangeTimer();
	StartCoroutine(WaitOwn20s());
}

// ########################################################################
public void OpponentMove() {
	// Turns the camera to the own area and leaves MultiScript waiting. Against a computer
	// opponent, MultiScript makes the opponent's move itself; either way a 30-second check
	// follows.
	mainMode = "Waiting";
	mainMultiScript.mainMode = "CameraToOwnArea";
	mainMultiScript.MoveCamera();
	mainMultiScript.placeX = -1;
	mainMultiScript.placeZ = -1;
	mainMultiScript.mainMode = "Waiting";
	if (opponentId > 44){
		mainMultiScript.OpponentMoveNow();
	}
	StartCoroutine(WaitOpponent30s());
}

// ########################################################################
public void GetAnswerWait6s() {
	// Clears the answer flag and starts a 6-second check for the opponent's answer.
	answerTimer = 0;
	StartCoroutine(WaitAnswer6s());
}
// ########################################################################
IEnumerator WaitAnswer6s() {
	yield return new WaitForSeconds(6f);
	if (mainMode == "GetAnswer" && answerTimer == 0) {
		winnerMessage = "Your answer time has run out! You won!";
		mainMultiScript.PlayerIsWinner();
		mainMessage = "Answer time has run out! You won!";
	}
}
// ########################################################################
IEnumerator WaitOwn20s() {
	yield return new WaitForSeconds(20f);
	// Example: moveId and oldMoveId are both 0. If moveId was raised to 1 during the 20 seconds,
	// the values differ and oldMoveId becomes 1, so the next turn compares 1 with 1 again.
	if (mainMode == "MovePlayer" && moveId == oldMoveId) {
		winnerMessage = "Opponent time has run out! You won!";
		mainMultiScript.OpponentIsWinner();
		mainMessage = "Time has run out! You lost!";
	} else {
		oldMoveId ++;
	}
}

// ########################################################################
IEnumerator WaitOpponent30s() {
	yield return new WaitForSeconds(30f);
	// Same scheme with opponentMoveId, which the MovePlayer handler raises; a timeout makes this
	// player the winner.
	if (mainMode == "Waiting" && opponentMoveId == opponentOldMoveId) {
		mainMessage = "Opponent time has run out! You won!";
		mainMultiScript.PlayerIsWinner();
	} else {
		opponentOldMoveId ++;
	}
}

// ########################################################################
private void ChangeStatus(int newStatus){
	
	// Updates the own slot, the saved profile and the server together. It needs ownId and a live
	// lobbyConnection.
	lobbyStatus[ownId] = newStatus;
	mainStartScript.profile.Set("CurrentStatus", newStatus);
	lobbyConnection.Send("CurrentStatus", newStatus);
}

// ########################################################################
private void ChatText(string newContent, bool ownContent){
	ChatLobbyEntries entry = new ChatLobbyEntries();
	entry.content = newContent;
	entry.ownText = ownContent;
	entries.Add(entry);
	// Keeps at most 50 lines by dropping the oldest.
	if (entries.Count > 50){
		entries.RemoveAt(0);
	}
	// An oversized y scrolls the chat to the bottom, since the scroll view clamps it to its
	// content.
	scrollChatPosition.y = 1000000;
}

// ########################################################################
private void lobbyHandleMessage(object sender, Message newMessage) {

	// Only queues the message; handling waits for FixedUpdate. A sound plays per message while on
	// the player list if StartScript has sound effects on.
	messageList.Add(newMessage);
	if (mainMode == "ShowPlayers" && mainStartScript.soundFxOk == 1){
		mainStartScript.GetComponent<AudioSource>().PlayOneShot(chatSound);
	}
}
// ###### end methods ########################################################################
}
