/*
 * Runs one duel of ten ships per side on two 10 by 10 boards: it deals both fleets at random, lets
 * the player reposition their own, animates each shot, resolves hits and sinkings, and ends with a
 * winner animation and a rating exchange. The string mainMode drives everything. OnGUI changes it
 * on button presses and FixedUpdate advances it tick by tick through aiming, bomb flight,
 * explosion and turn hand-off, while Update only latches input for FixedUpdate. Ship shapes come
 * from the rasporedBrodaX/Z offset tables, occupancy lives in ownArea and opponentArea, and
 * remaining hits in the two status arrays. When LobbyScript's opponentId is above 44, the
 * opponent's fleet and shots are resolved here, with SmartOpponent choosing its targets. Otherwise
 * moves and answers pass through LobbyScript's SendMove, SendAnswer and GetAnswerWait6s, and the
 * public methods PrepareNewGame, NewOpponentMoveReceived, OpponentMoveNow and ChangeTimer serve as
 * entry points.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Needs StartObject and LobbyObject carrying StartScript and LobbyScript. It also needs ownShips
/// and opponentShips arrays of at least 16 objects, because Start and the placement methods index 0
/// through 15 in both.
/// </summary>
public class MultiScript : MonoBehaviour {
	public GameObject StartObject;
	/// <summary>
	/// Shared settings and assets read throughout: the main camera, layout margins and field sizes,
	/// sound switches and clips, flag textures, and the confirmation and camera preferences.
	/// </summary>
	private StartScript mainStartScript;
	
	public GameObject LobbyObject;
  private LobbyScript mainLobbyScript;
  
	public Texture aButtonEmpty; 
	public Texture aButtonCancel; 
	public Texture aButtonChange; 
	public Texture aButtonFinish; 
	public Texture aButtonNewGame; 
	public Texture aButtonNext; 
	public Texture aButtonRandom; 
	public Texture aButtonFire;
	
	public Texture aArrowUp; 
	public Texture aArrowDown; 
	public Texture aArrowLeft; 
	public Texture aArrowRight; 
	
	public Texture aZoomPlus;
	public Texture aZoomMinus;
	
	public Texture aCamera; 
	public Texture aCameraReset; 
	public Texture aRorateLeft;
	public Texture aRorateRight;
	
	public Texture aRedBack; 
	
	public Texture aPhoto; 
	public Texture aEdit; 
	public Texture aTransformShip;
  
	/// <summary>
	/// State machine key for both FixedUpdate and OnGUI. Values compared here include Menu,
	/// Prepare, Options, PreEdit, EditOk, Camera, Cancel, IzaberiMetu, PucajSada, BombaLeti,
	/// GetAnswer, Explosion, Opponent, CameraToOwnArea, FireOpponent, OpponentExplosion,
	/// WinnerPlayer, WinnerOpponent, Resign, Waiting and PlayAgain. A misspelt literal matches no
	/// branch and the game stalls in that mode.
	/// </summary>
	public string mainMode = "Menu";
	/// <summary>
	/// Mode restored when the resign dialog is answered No.
	/// </summary>
	public string oldMode = "Menu";
	/// <summary>
	/// Serves two roles. It holds the mode the Camera screen returns to. After a shot it also holds
	/// who moves next: IzaberiMetu or Opponent after the player's shot, FireOpponent or Player
	/// after the opponent's.
	/// </summary>
	public string nextMode = "Menu";
	int animId;
	float endX;
	float endZ;
	float stepX;
	float stepZ;
	float endRotX;
	float endRotY;
	float stepRotX;
	float stepRotY;

	/// <summary>
	/// Fleet slot 0 to 9 of the own ship being edited. EditOk drawing and FindPossibleMove act only
	/// when it lies in that range.
	/// </summary>
	public int editId;
	/// <summary>
	/// Names of the 16 own ship objects by object index, so a clicked object can be mapped back to
	/// its fleet slot through ownShipsModel.
	/// </summary>
	string[] shipNames;
	
  public string isMouseDown = "no";
  /// <summary>
  /// Set on Android whenever the touch count is anything other than exactly one, zero included.
  /// While true, a tap does not select a ship in edit mode.
  /// </summary>
  public bool touchDoubleMode;
  // A tap or the back key holds for one frame. Update keeps it until the next FixedUpdate tick,
  // since a frame may run no tick, or several.
  bool fire1Down;
  bool escapeDown;
	
	public GameObject ownAreaObject;
	public GameObject opponentAreaObject;
	
	/// <summary>
	/// Maps each of the ten fleet slots to one of the 16 ship objects. Slots 0 to 6 keep their own
	/// index. Slots 7 and 8 use either object id or id+3, and slot 9 one of objects 9, 12, 13, 14
	/// or 15.
	/// </summary>
	int[] ownShipsModel = new int[10];
	
	public GameObject[] ownShips;
  GameObject target;
  
	int[] opponentShipsModel = new int[10];
  public GameObject[] opponentShips;
  
  /// <summary>
  /// Own occupancy grid indexed [x,z]. 1 marks an intact ship cell and 0 marks water or a cell
  /// already hit, because a hit decrements the cell.
  /// </summary>
  int[,] ownArea;
  /// <summary>
  /// Opponent occupancy grid with the same meaning. Hits are resolved against it only when the
  /// opponent's fleet is placed locally.
  /// </summary>
  int[,] opponentArea;
  /// <summary>
  /// Shot memory of the own board, used when the opponent's shots are resolved here. 0 means not
  /// shot, 7 shot or ruled out, 8 an untried edge neighbour of a hit, and 9 a hit on a ship still
  /// afloat. SmartOpponent prefers cells holding 8, and NewSmartMove chooses among cells holding 0.
  /// </summary>
  int[,] currentArrea;
  
	/// <summary>
	/// Cell offset tables indexed [model, rot*4+i]. For ship object model at rotation rot 0 to 3,
	/// entry i gives the x offset (or, in rasporedBrodaZ, the z offset) of that ship's i-th cell
	/// from its anchor cell. A -99 in either table marks an unused entry and is skipped everywhere,
	/// which is how shorter ships use fewer than four cells.
	/// </summary>
	int[,] rasporedBrodaX;
	int[,] rasporedBrodaZ = new int[16,16];
  
	/// <summary>
	/// Column 0 counts the hits each fleet slot can still take before it sinks. PrepareNewGame
	/// replaces this array with a 10 by 9 one.
	/// </summary>
	int[,] ownShipsStatus = new int[10,5];
  /// <summary>
  /// Column 0 has the same meaning as for the own fleet. Columns 1 to 8 hold up to four x,z cell
  /// pairs that RandomAllOpponent writes, and unused pairs keep -9.
  /// </summary>
  int[,] opponentShipsStatus = new int[10,9];
  
	public GameObject ownPlaces;
	string[] placeNameX;
	/// <summary>
	/// Target cell of the shot being handled, for either side. Fire animations, hit tests, sounds
	/// and on-screen labels all read it.
	/// </summary>
	public int placeX; 
	public int placeZ;
  
	/// <summary>
	/// Which edit actions the selected ship can take now. Index 0 rotates down, 1 rotates up, 2
	/// moves x-1, 3 moves x+1, 4 moves z-1, 5 moves z+1, and 6 switches model. FindPossibleMove
	/// fills it and OnGUI draws only the allowed buttons.
	/// </summary>
	public bool[] possibleMove = new bool[8];
  
  /// <summary>
  /// Marker object per board cell, collected in Start by parsing child names. An active marker
  /// shows a shot or ruled-out cell. On the opponent board an active marker also makes that cell
  /// refuse selection.
  /// </summary>
  GameObject[,] ownAfterFields = new GameObject[10,10];
  GameObject[,] opponentAfterFields = new GameObject[10,10];
  /// <summary>
  /// Fleet slot hit by the shot being resolved, or -1 for none. It is reset each tick outside the
  /// edit and aiming modes, before a shot is looked up.
  /// </summary>
  int injuredId = -1;
  string moveString = string.Empty;
  /// <summary>
  /// Countdown shown while aiming. ChangeMoveTimer lowers it once per second, only while mainMode
  /// stays IzaberiMetu.
  /// </summary>
  public int moveTimer = 15;
  
  /// <summary>
  /// Tick counter for the bomb flight, explosion and winner animations. Every path that starts one
  /// of these sets it back to 0.
  /// </summary>
  int fireAnimationId;
  
	public GameObject bomb;
  /// <summary>
  /// Effect prefabs as used below: 0 to 5 for a miss, 10 to 13 for a hit, 15 to 19 for a sinking,
  /// 21 for the hit marker and 22 for the sunk marker.
  /// </summary>
  public Transform[] effectObj;
  Transform efectExplosion;
  int effectId;
  /// <summary>
  /// Parent of every spawned effect and marker, so PrepareNewGame and the winner methods can clear
  /// them all by destroying its children.
  /// </summary>
  public Transform newInstantiate;
  public Transform ownAfterObject;
  public Transform opponentAfterObject;
  
  int audioId;
  /// <summary>
  /// Patch labels written by NewSmartMove's flood fill. 0 means not yet in any patch.
  /// </summary>
  private int[,] smartArray = new int[10,10];
  public int[] smartValuesX;
  public int[] smartValuesZ;
  public int nrOfFields;
  public int maxNrOfFields;
  public int targetValue;
  public int finishedValue;
  
  //for edit and random
  Event e;
  Ray ray;
  RaycastHit hit;
  int nrField;
  int randomId;
  bool isOkPos;
  int newX;
  int newZ;
  
	public int id;

  /// <summary>
  /// Caches the two script components and builds the lookup tables, then parks every ship object
  /// off board and indexes the cell markers. It must run before PrepareNewGame, which relies on
  /// ownAfterFields, opponentAfterFields and currentArrea.
  /// </summary>
  void Start () {
  
    mainMode = "Menu";
    
		mainStartScript = StartObject.GetComponent<StartScript>();
		mainLobbyScript = LobbyObject.GetComponent<LobbyScript>();

		placeNameX = new string[10] {"A","B","C","D","E","F","G","H","I","J"};
		
		// Keep the rows of both tables in step. An entry that is -99 in either table is ignored by
		// every method, even if the other table holds a number.
		rasporedBrodaX = new int[16,16] {
									{0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99},// 0
									{0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99},// 1
									{0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99},// 2
									{0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99},// 3
									 
									{0,0,-99,-99,  0,1,-99,-99,  0,0,-99,-99,  0,-1,-99,-99},// 4
									{0,0,-99,-99,  0,1,-99,-99,  0,0,-99,-99,  0,-1,-99,-99},// 5
									{0,0,-99,-99,  0,1,-99,-99,  0,0,-99,-99,  0,-1,-99,-99},// 6
									 
									{0,0,0,-99,  0,1,2,-99,  0,0,0,-99,  0,-1,-2,-99},// 7
									{0,0,0,-99,  0,1,2,-99,  0,0,0,-99,  0,-1,-2,-99},// 8
									 
									{0,0,0,0,  0,1,2,3,  0,0,0,0,  0,-1,-2,-3}, //9
									{0,0,1,-99,  0,1,1,-99,  0,0,-1,-99,  0,-1,-1,-99},  // 10
									{0,0,1,-99,  0,1,1,-99,  0,0,-1,-99,  0,-1,-1,-99},  //11
									
									{0,0,0,1,  0,1,2,1,  0,0,0,-1,  0,-1,-2,-1},      //12
									{0,0,0,1,  0,1,2,2,  0,0,0,-1,  0,-1,-2,-2},      //13
									
									{0,0,1,1,  0,1,0,1,  0,0,-1,-1,  0,-1,0,-1},     //14
									{0,0,1,1,  0,1,1,2,  0,0,-1,-1,  0,-1,-1,-2}};    //15
									
		rasporedBrodaZ = new int[16,16] {
		
									{0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99},  //0
									{0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99},  //1
									{0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99},  //2
									{0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99, 0,-99,-99,-99},  //3
									
                  {0,1,-99,-99,  0,0,-99,-99,  0,-1,-99,-99,  0,0,-99,-99}, //4
									{0,1,-99,-99,  0,0,-99,-99,  0,-1,-99,-99,  0,0,-99,-99},  //5
									{0,1,-99,-99,  0,0,-99,-99,  0,-1,-99,-99,  0,0,-99,-99},  //6
									
									{0,1,2,-99,  0,0,0,-99,  0,-1,-2,-99,  0,0,0,-99},  //7
									{0,1,2,-99,  0,0,0,-99,  0,-1,-2,-99,  0,0,0,-99},  //8
									
									{0,1,2,3,  0,0,0,0,  0,-1,-2,-3,  0,0,0,0},   //9
									{0,1,1,-99,  0,0,-1,-99,  0,-1,-1,-99,  0,0,1,-99},   //10
									{0,1,1,-99,  0,0,-1,-99,  0,-1,-1,-99,  0,0,1,-99},   //11
									
									{0,1,2,1,  0,0,0,-1,  0,-1,-2,-1,  0,0,0,1},    //12
									{0,1,2,2,  0,0,0,-1,  0,-1,-2,-2,  0,0,0,1}, //13
									
									{0,1,0,1,  0,0,-1,-1,  0,-1,0,-1,  0,0,1,1},      //14
									{0,1,1,2,  0,0,-1,-1,  0,-1,-1,-2,  0,0,1,1}};    //15
									
		// Moves all 16 objects of both fleets to height 1000, so nothing shows on the boards until
		// PrepareNewGame places them.
		shipNames = new string[16];
		
		for (int i=0;i<16;i++) {
		
			ownShips[i].transform.localPosition = new Vector3(0,1000,0);
			shipNames[i] = ownShips[i].name;
			opponentShips[i].transform.localPosition = new Vector3(0,1000,0);
		}
		
		currentArrea = new int[10,10];
		
    // Each child's name must carry its x digit at index 6 and its z digit at index 8, or
    // Int32.Parse throws. A child with 3 and 7 in those places fills ownAfterFields[3,7].
    foreach (Transform child in ownAfterObject) {
     
      int x = Int32.Parse(child.gameObject.name.Substring(6,1));
      int z = Int32.Parse(child.gameObject.name.Substring(8,1));

      ownAfterFields[x,z] = child.gameObject;
    }
    
    foreach (Transform child in opponentAfterObject) {
     
      int x = Int32.Parse(child.gameObject.name.Substring(6,1));
      int z = Int32.Parse(child.gameObject.name.Substring(8,1));

      opponentAfterFields[x,z] = child.gameObject;
    }
  }


  /// <summary>
  /// Resets both boards and starts setup. The order matters. ownArea and opponentArea are recreated
  /// before RandomAllOwn and RandomAllOpponent fill them. opponentShipsStatus is reset before
  /// RandomAllOpponent writes cell coordinates into it, because reversing these steps would
  /// overwrite the coordinates with -9. The method ends in Options, where the player can reshuffle
  /// or edit.
  /// </summary>
  public void PrepareNewGame() {
  
		mainMode = "Prepare";
		
    fireAnimationId = 0;
    
    for (int x=0;x<=9;x++) { for (int z=0;z<=9;z++) { 
    
      ownAfterFields[x,z].SetActive(false);
      opponentAfterFields[x,z].SetActive(false);
    }}

    // Destroying the children of newInstantiate removes every hit marker, sunk marker and
    // explosion left from the previous game.
    foreach (Transform child in newInstantiate) {
    
      Destroy(child.gameObject);
    }

    // Fresh zeroed grids. Both must exist before the random placement below, which reads and
    // writes them.
    ownArea = new int[10,10];
    opponentArea = new int[10,10];
    target = null;
    
    for (int button=0;button<8;button++) {
    
      possibleMove[button] = false;
    }

  	ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);
  	
    mainStartScript.mainCamera.fieldOfView = mainStartScript.fieldOfView;
    
  	ownPlaces.transform.localPosition = new Vector3(25,-0.51f,0);
    
    // cameraPos comes from saved preferences. Values 0 to 3 view the own board from its four sides
    // at a 45 degree pitch, and 4 looks straight down from above its centre. Any other value uses
    // the same view as 2.
    switch (mainStartScript.cameraPos) {
    
      case 0:
    
        mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(-3,6,5);
        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,90,0);
        break;
      
      case 1:
    
        mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(13,6,5);
        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,270,0);
        break;
      
      case 2:
    
        mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,-3);
        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);
        break;
      
      case 3:
    
        mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,13);
        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,180,0);
        break;
      
      case 4:
    
        mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,5);
        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(90,0,0);
        break;
      
      default:
    
        mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,-3);
        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);
        break;
    }
    
    // Deals the own fleet into the ownArea just created. The ship status arrays are reset
    // afterwards, and placement does not read them.
    RandomAllOwn();

    HideAllOpponentShips();

    // Column 0 holds the hits each slot takes: four slots of 1, three of 2, two of 3 and one of 4,
    // 20 in total. After a hit, the sum of column 0 gives the hits still needed, and zero ends the
    // game.
    ownShipsStatus = new int[10,9] {
    
      {1,-9,-9,-9,-9,-9,-9,-9,-9},
      {1,-9,-9,-9,-9,-9,-9,-9,-9},
      {1,-9,-9,-9,-9,-9,-9,-9,-9},
      {1,-9,-9,-9,-9,-9,-9,-9,-9},
      {2,-9,-9,-9,-9,-9,-9,-9,-9},
      {2,-9,-9,-9,-9,-9,-9,-9,-9},
      {2,-9,-9,-9,-9,-9,-9,-9,-9},
      {3,-9,-9,-9,-9,-9,-9,-9,-9},
      {3,-9,-9,-9,-9,-9,-9,-9,-9},
      {4,-9,-9,-9,-9,-9,-9,-9,-9}
    };

    opponentShipsStatus = new int[10,9] {
    
      {1,-9,-9,-9,-9,-9,-9,-9,-9},
      {1,-9,-9,-9,-9,-9,-9,-9,-9},
      {1,-9,-9,-9,-9,-9,-9,-9,-9},
      {1,-9,-9,-9,-9,-9,-9,-9,-9},
      {2,-9,-9,-9,-9,-9,-9,-9,-9},
      {2,-9,-9,-9,-9,-9,-9,-9,-9},
      {2,-9,-9,-9,-9,-9,-9,-9,-9},
      {3,-9,-9,-9,-9,-9,-9,-9,-9},
      {3,-9,-9,-9,-9,-9,-9,-9,-9},
      {4,-9,-9,-9,-9,-9,-9,-9,-9}
    };

    // currentArrea is only cleared here, because Start allocated it once.
    for (int x=0;x<=9;x++) {
    
      for (int y=0;y<=9;y++) {
      
        currentArrea[x,y] = 0;
        opponentArea[x,y] = 0;
      }
    }
    mainStartScript.ownMaterial.SetTexture("_MainTex", mainStartScript.aFlagImages[mainStartScript.flagId]);
   
    RandomAllOpponent();
    
    // Above 44 the opponent flag texture is StartScript.opponentTexture. Otherwise it is taken
    // from the flag list by opponentFlagId.
    if (mainLobbyScript.opponentId > 44) {
      mainStartScript.opponentMaterial.SetTexture ("_MainTex", mainStartScript.opponentTexture);
    }
    else {
      mainStartScript.opponentMaterial.SetTexture("_MainTex", mainStartScript.aFlagImages[mainLobbyScript.opponentFlagId]);
    }
    
    mainMode = "Options";
  }
  
  /// <summary>
  /// Clears ownArea, parks all 16 own objects, then places slots from 9 down to 0. Slot 9, with
  /// four hits, goes first and the one-hit slots go last, so the biggest ships land on the emptiest
  /// board. Each slot gets a random anchor and rotation, and CorrectPosition moves the anchor if
  /// that spot is illegal.
  /// </summary>
  void RandomAllOwn() {
  
    ownShipsModel = new int[10] {0,1,2,3,4,5,6,7,8,9};

    for (int i=0;i<16;i++) {
    
			ownShips[i].transform.localPosition = new Vector3(0,1000,0); 
    }

    for (int x=0;x<10;x++) {
    
      for (int y=0;y<10;y++) {
      
        ownArea[x,y] = 0;
      }
    }

    for (int id=9;id>=0;id--) {
     
      int randomX = Random.Range(0,10);
      int randomZ = Random.Range(0,10);
      int randomRot = Random.Range(0,4);
      int randomWings = Random.Range(0,2);

      // randomWings picks the model for slots 7 and 8. 0 keeps object id and 1 gives id+3, so slot
      // 7 becomes object 7 or object 10.
      if (id == 7 || id == 8) {
      
        ownShipsModel[id] = id + randomWings*3;
      }
      
      // Slot 9 draws 0 to 4, which gives 9 to 13, and any value of 10 or more gets 2 added. The
      // possible objects are therefore 9, 12, 13, 14 and 15.
      if (id == 9) {
      
        randomWings = Random.Range(0,5);
        
        ownShipsModel[9] = 9 + randomWings;

        if (ownShipsModel[9] >= 10) {
        
          ownShipsModel[9] = ownShipsModel[9] + 2;
        }
      }
      
      // The random rotation is always kept. Only the anchor moves when the first choice is
      // rejected.
      int[] fixPosition = CorrectPosition(id, randomX, randomZ, randomRot);
      
      ShowOwnShip(id, fixPosition[0], fixPosition[1], randomRot);
    }
  }
  
  
  /// <summary>
  /// Returns the requested anchor when IsPosibblePlace accepts it. Otherwise it hands the same slot
  /// and rotation to FindNewPositions.
  /// </summary>
  int[] CorrectPosition(int shipId, int posX, int posZ, int rot) {
  
    int[] corrPos = new int[2];
    bool correct = IsPosibblePlace(shipId, posX, posZ, rot);
    
    if (correct) {
    
      corrPos[0] = posX;
      corrPos[1] = posZ;
      return corrPos;
    }
    else {
    
      corrPos = FindNewPositions(shipId, posX, posZ, rot);
      return corrPos;
    }
  }


  /// <summary>
  /// Scans all 100 anchors, starting at the requested one and wrapping around the board: offsets x
  /// and z each run 0 to 9 and are added modulo 10. Once found is true, later iterations change
  /// nothing, so the first legal anchor is returned. Starting from (8,5) it tries (8,5) through
  /// (8,9), then (8,0) to (8,4), then (9,5), and so on. If nothing fits, the last anchor probed is
  /// returned, which is ((posX+9)%10, (posZ+9)%10), and the rotation is never varied.
  /// </summary>
  int[] FindNewPositions(int shipId, int posX, int posZ, int rot) {
  
    int newFixPosX = 0;
    int newFixPosZ = 0;
    bool found = false;

    for (int x=0;x<10;x++) {
      for (int z=0;z<10;z++) { 

        if (!found) {

          newFixPosX = x+posX;

          if (newFixPosX > 9) {

            newFixPosX = newFixPosX-10;
          }

          newFixPosZ = z+posZ;

          if (newFixPosZ > 9) {

            newFixPosZ = newFixPosZ-10;
          }

          found = IsPosibblePlace(shipId, newFixPosX, newFixPosZ, rot);
        }
      } 
    } 

    int[] corrPos = new int[2];
    corrPos[0] = newFixPosX;
    corrPos[1] = newFixPosZ;

    return corrPos;
  }
  
  
  
  /// <summary>
  /// Accepts an anchor and rotation for the slot's current model in two passes. First, every used
  /// cell must lie on the board and be 0 in ownArea. Only if that holds, every on-board cell of the
  /// 3 by 3 block around each used cell must also be 0, so no two ships touch, even at a corner.
  /// Because the second pass runs only after bounds are confirmed, its indexing stays in range. The
  /// slot's own cells must be cleared with EmptyPlace first, or the ship blocks itself.
  /// </summary>
  bool IsPosibblePlace(int shipId, int posX, int posZ, int rot) {
  
    bool correct = true;

    for (int i=0;i<4;i++) {
    
      // A -99 in either offset table marks an unused entry for this model, so that entry is
      // skipped.
      if (rasporedBrodaX[ownShipsModel[shipId], rot*4+i] != -99 && rasporedBrodaZ[ownShipsModel[shipId], rot*4+i] != -99) {

        if (posX+rasporedBrodaX[ownShipsModel[shipId], rot*4+i] < 0 || posX+rasporedBrodaX[ownShipsModel[shipId], rot*4+i] > 9 || posZ+rasporedBrodaZ[ownShipsModel[shipId], rot*4+i] < 0 || posZ+rasporedBrodaZ[ownShipsModel[shipId], rot*4+i] > 9) {

          correct = false;
        }
        else if (ownArea[posX+rasporedBrodaX[ownShipsModel[shipId], rot*4+i], posZ+rasporedBrodaZ[ownShipsModel[shipId], rot*4+i]] != 0) {
      
          correct = false;
        }
      }
    }

    // Neighbour test. It runs only when every cell is already known to be on the board and free.
    if (correct) {
    
      for (int i=0;i<4;i++) {
      
        if (rasporedBrodaX[ownShipsModel[shipId], rot*4+i] != -99 && rasporedBrodaZ[ownShipsModel[shipId], rot*4+i] != -99) {

          for (int x=-1;x<=1;x++) {

            for (int z=-1;z<=1;z++) {

              if (posX+rasporedBrodaX[ownShipsModel[shipId], rot*4+i]+x >= 0 && posX+rasporedBrodaX[ownShipsModel[shipId], rot*4+i]+x <= 9 && posZ+rasporedBrodaZ[ownShipsModel[shipId], rot*4+i]+z >= 0 && posZ+rasporedBrodaZ[ownShipsModel[shipId], rot*4+i]+z <= 9) {

                if (ownArea[posX+rasporedBrodaX[ownShipsModel[shipId], rot*4+i]+x, posZ+rasporedBrodaZ[ownShipsModel[shipId], rot*4+i]+z] != 0) {

                  correct = false;
                }
              }
            }
          }
        }
      }
    }

    return correct;
  }
  
  
  
  /// <summary>
  /// Puts the model's object at the cell centre (anchor plus 0.5) with a yaw of 90 times rot, and
  /// marks its cells 1 in ownArea. Other methods recover the anchor and rotation from this
  /// transform: x 3.5 gives anchor 3, and yaw 270 gives rot 3. There is no bounds check here, so
  /// callers pass an anchor that IsPosibblePlace accepted or one the ship already held.
  /// </summary>
  void ShowOwnShip(int shipId, int posX, int posZ, int rot) {
  
    ownShips[ownShipsModel[shipId]].transform.localPosition = new Vector3(posX+0.5f, 0, posZ+0.5f);
    ownShips[ownShipsModel[shipId]].transform.localEulerAngles = new Vector3(0, 90f*rot, 0);
    
    for (int i=0;i<4;i++) {
    
      if (rasporedBrodaX[ownShipsModel[shipId], rot*4+i] != -99 && rasporedBrodaZ[ownShipsModel[shipId], rot*4+i] != -99) {

        ownArea[posX+rasporedBrodaX[ownShipsModel[shipId], rot*4+i], posZ+rasporedBrodaZ[ownShipsModel[shipId], rot*4+i]] = 1;
      }
    }
  }

  /// <summary>
  /// Recomputes possibleMove for the slot in editId from its current transform. It lifts the ship
  /// out of ownArea with EmptyPlace, tests each candidate move with IsPosibblePlace, and puts the
  /// ship back with ShowOwnShip, so ownArea ends as it started.
  /// </summary>
  void FindPossibleMove() {

    for (int i=0;i<8;i++) {
    
      possibleMove[i] = false;
    }

    if (editId >= 0 && editId <= 9) {
      
      int id = editId;
      int newRot;
      int ship = ownShipsModel[id];
      // Yaw divided by 90, then folded into 0 to 3 by the two loops. 270 degrees gives 3.
      int rot = (int)(ownShips[ship].transform.localEulerAngles.y / 90);
      
      for (;rot<0;rot=rot+4);
      for (;rot>=4;rot=rot-4);
      
      int posX = (int)(ownShips[ship].transform.localPosition.x - 0.5f);
      int posZ = (int)(ownShips[ship].transform.localPosition.z - 0.5f);
      
      EmptyPlace(id, posX, posZ, rot);

      // Rotation one step down, wrapped. From 0 the value becomes -1, and the loop adds 4 to give
      // 3.
      newRot = ((int)(ownShips[ownShipsModel[id]].transform.localEulerAngles.y / 90f))-1;

      for (;newRot<0;newRot=newRot+4);
      for (;newRot>=4;newRot=newRot-4);

      possibleMove[0] = IsPosibblePlace(id, posX, posZ, newRot);

      // Rotation one step up. From 3 the value becomes 4, and the loop folds it to 0.
      newRot = ((int)(ownShips[ownShipsModel[id]].transform.localEulerAngles.y / 90f))+1;

      for (;newRot<0;newRot=newRot+4);
      for (;newRot>=4;newRot=newRot-4);

      possibleMove[1] = IsPosibblePlace(id, posX, posZ, newRot);

      // A move past the board edge is not tested and stays false.
      if (posX > 0) {
      
        possibleMove[2] = IsPosibblePlace(id, posX-1, posZ, rot);
      }

      if (posX < 9) {
      
        possibleMove[3] = IsPosibblePlace(id, posX+1, posZ, rot);
      }

      if (posZ > 0) {
      
        possibleMove[4] = IsPosibblePlace(id, posX, posZ-1, rot);
      }

      if (posZ < 9) {
      
        possibleMove[5] = IsPosibblePlace(id, posX, posZ+1, rot);
      }

      // The model switch is tested by changing ownShipsModel for a moment, following the same
      // cycle the edit button applies. 7 and 10 swap, 8 and 11 swap, and 9 goes to 12, then 13,
      // 14, 15 and back to 9. Slots 0 to 6 match no branch, so their test simply repeats the
      // current model.
      if (ship == 10 || ship == 11) {
      
        ownShipsModel[id] = ownShipsModel[id]-3;
      }
      else if (ship == 7 || ship == 8) {
      
        ownShipsModel[id] = ownShipsModel[id]+3;
      }
      else if (ship == 9) {
      
        ownShipsModel[id] = 12;
      }
      else if (ship > 11) {
      
        ownShipsModel[id] = ownShipsModel[id]+1;

        if (ownShipsModel[id] == 16) {
        
          ownShipsModel[id] = 9;
        }
      }
      possibleMove[6] = IsPosibblePlace(id, posX, posZ, rot);
      // Restoring the real model before ShowOwnShip makes it write the current shape back into
      // ownArea.
      ownShipsModel[id] = ship;
      
      ShowOwnShip(id, posX, posZ, rot);
    }
  }
  
  /// <summary>
  /// Undoes the marking done by ShowOwnShip by zeroing the model's cells at the given anchor and
  /// rotation. It must get the model, anchor and rotation the ship was placed with, or other cells
  /// are cleared.
  /// </summary>
  void EmptyPlace(int shipId, int posX, int posZ, int rot) {
  
    for (int i=0;i<4;i++) {
    
      if (rasporedBrodaX[ownShipsModel[shipId], rot*4+i] != -99 && rasporedBrodaZ[ownShipsModel[shipId], rot*4+i] != -99) {

        ownArea[posX+rasporedBrodaX[ownShipsModel[shipId], rot*4+i], posZ+rasporedBrodaZ[ownShipsModel[shipId], rot*4+i]] = 0;
      }
    }
  }
  
  /// <summary>
  /// Uses the same placement rules as RandomAllOwn, applied to opponentArea and opponentShipsModel.
  /// It also records each slot's absolute cells in opponentShipsStatus columns 1 to 8. All 16
  /// objects are active while being placed and are hidden at the end, so the fleet stays unseen
  /// until ships sink or the match ends.
  /// </summary>
  void RandomAllOpponent() {
  
    opponentShipsModel = new int[10] {0,1,2,3,4,5,6,7,8,9};

    for (int i=0;i<16;i++) {
    
			opponentShips[i].transform.localPosition = new Vector3(0,1000,0); 
			opponentShips[i].SetActive(true);
    }

    for (int x=0;x<10;x++) {
    
      for (int y=0;y<10;y++) {
      
        opponentArea[x,y] = 0;
      }
    }

    for (int id=9;id>=0;id--) {
     
      int randomX = Random.Range(0,10);
      int randomZ = Random.Range(0,10);
      int randomRot = Random.Range(0,4);
      int randomWings = Random.Range(0,2);

      if (id == 7 || id == 8) {
      
        opponentShipsModel[id] = id + randomWings*3;
      }
      
      if (id == 9) {
      
        randomWings = Random.Range(0,5);
        
        opponentShipsModel[9] = 9 + randomWings;

        if (opponentShipsModel[9] >= 10) {
        
          opponentShipsModel[9] = opponentShipsModel[9] + 2;
        }
      }
      
      int[] fixPosition = CorrectOpponentPosition(id, randomX, randomZ, randomRot);
      
      ShowOpponentShip(id, fixPosition[0], fixPosition[1], randomRot);
      
      // Cell i stores its x in column 1+2i and its z in column 2+2i. A one-cell slot fills only
      // columns 1 and 2, and the rest keep -9.
      for (int i=0;i<4;i++) {
      
        if (rasporedBrodaX[opponentShipsModel[id], randomRot*4+i] != -99 && rasporedBrodaZ[opponentShipsModel[id], randomRot*4+i] != -99) {

          opponentShipsStatus[id, 1+i*2] = fixPosition[0]+rasporedBrodaX[opponentShipsModel[id], randomRot*4+i];
          opponentShipsStatus[id, 1+i*2+1] = fixPosition[1]+rasporedBrodaZ[opponentShipsModel[id], randomRot*4+i];
        }
      }
    }
    
    // Hiding happens after all ten slots are placed. Placement itself reads only the grids and
    // tables, not visibility.
    for (int i=0;i<16;i++) {
    
      opponentShips[i].SetActive(false);
    }
  }

  /// <summary>
  /// Works like CorrectPosition, checked against opponentArea and opponentShipsModel.
  /// </summary>
  int[] CorrectOpponentPosition(int shipId, int posX, int posZ, int rot) {
  
    int[] corrPos = new int[2];
    bool correct = IsPosibbleOpponentPlace(shipId, posX, posZ, rot);
    
    if (correct) {
    
      corrPos[0] = posX;
      corrPos[1] = posZ;
      return corrPos;
    }
    else {
    
      corrPos = FindNewOpponentPositions(shipId, posX, posZ, rot);
      return corrPos;
    }
  }

  /// <summary>
  /// Uses the same wrapping scan as FindNewPositions, and likewise returns the last anchor probed
  /// when none fits.
  /// </summary>
  int[] FindNewOpponentPositions(int shipId, int posX, int posZ, int rot) {
  
    int newFixPosX = 0;
    int newFixPosZ = 0;
    bool found = false;

    for (int x=0;x<10;x++) {
      for (int z=0;z<10;z++) { 

        if (!found) {

          newFixPosX = x+posX;

          if (newFixPosX > 9) {

            newFixPosX = newFixPosX-10;
          }

          newFixPosZ = z+posZ;

          if (newFixPosZ > 9) {

            newFixPosZ = newFixPosZ-10;
          }

          found = IsPosibbleOpponentPlace(shipId, newFixPosX, newFixPosZ, rot);
        }
      } 
    } 

    int[] corrPos = new int[2];
    corrPos[0] = newFixPosX;
    corrPos[1] = newFixPosZ;

    return corrPos;
  }
  
  
  
  /// <summary>
  /// Applies the same two-pass rule as IsPosibblePlace, on opponentArea with opponentShipsModel:
  /// cells on the board and free, then nothing occupied in the 3 by 3 block around each cell.
  /// </summary>
  bool IsPosibbleOpponentPlace(int shipId, int posX, int posZ, int rot) {
  
    bool correct = true;

    for (int i=0;i<4;i++) {
    
      if (rasporedBrodaX[opponentShipsModel[shipId], rot*4+i] != -99 && rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i] != -99) {

        if (posX+rasporedBrodaX[opponentShipsModel[shipId], rot*4+i] < 0 || posX+rasporedBrodaX[opponentShipsModel[shipId], rot*4+i] > 9 || posZ+rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i] < 0 || posZ+rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i] > 9) {

          correct = false;
        }
        else if (opponentArea[posX+rasporedBrodaX[opponentShipsModel[shipId], rot*4+i], posZ+rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i]] != 0) {
        
          correct = false;
        }
      }
    }

    if (correct) {
    
      for (int i=0;i<4;i++) {
      
        if (rasporedBrodaX[opponentShipsModel[shipId], rot*4+i] != -99 && rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i] != -99) {

          for (int x=-1;x<=1;x++) {

            for (int z=-1;z<=1;z++) {

              if (posX+rasporedBrodaX[opponentShipsModel[shipId], rot*4+i]+x >= 0 && posX+rasporedBrodaX[opponentShipsModel[shipId], rot*4+i]+x <= 9 && posZ+rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i]+z >= 0 && posZ+rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i]+z <= 9) {

                if (opponentArea[posX+rasporedBrodaX[opponentShipsModel[shipId], rot*4+i]+x, posZ+rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i]+z] != 0) {

                  correct = false;
                }
              }
            }
          }
        }
      }
    }

    return correct;
  }
  
  /// <summary>
  /// Resets opponent models to their defaults, parks and hides all 16 opponent objects, and clears
  /// opponentArea. PrepareNewGame calls it before RandomAllOpponent refills all of this.
  /// </summary>
  void HideAllOpponentShips ()
  {
    opponentShipsModel = new int[10] {0,1,2,3,4,5,6,7,8,9};

    for (int i=0;i<16;i++)
    {
      opponentShips[i].transform.localPosition = new Vector3(0,1000,0);
      opponentShips[i].SetActive(false);
    }

    for (int x=0;x<10;x++)
    {
      for (int y=0;y<10;y++)
      {
        opponentArea[x,y] = 0;
      }
    }
  }
  
  
  /// <summary>
  /// Works like ShowOwnShip for the opponent board, but writes into opponentArea only when neither
  /// anchor coordinate is negative.
  /// </summary>
  void ShowOpponentShip(int shipId, int posX, int posZ, int rot) {
  
    opponentShips[opponentShipsModel[shipId]].transform.localPosition = new Vector3(posX+0.5f, 0, posZ+0.5f);
    opponentShips[opponentShipsModel[shipId]].transform.localEulerAngles = new Vector3(0, 90f*rot, 0);
    
    if (posX >= 0 && posZ >= 0) {
      for (int i=0;i<4;i++) {
      
        if (rasporedBrodaX[opponentShipsModel[shipId], rot*4+i] != -99 && rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i] != -99) {

          opponentArea[posX+rasporedBrodaX[opponentShipsModel[shipId], rot*4+i], posZ+rasporedBrodaZ[opponentShipsModel[shipId], rot*4+i]] = 1;
        }
      }
    }
  }
  
		/// <summary>
		/// Ends the match with the player as winner. It advances both move ids by 10, puts
		/// LobbyScript into Winner and reports winnerId. It then moves the camera over the opponent
		/// board if needed, clears all effects, and parks each surviving own ship at a fixed offset
		/// from the opponent board for the WinnerPlayer animation. Finally it sends new ratings for
		/// both players.
		/// </summary>
		public void PlayerIsWinner () {
			mainLobbyScript.moveId = mainLobbyScript.moveId+10;
			mainLobbyScript.opponentMoveId = mainLobbyScript.opponentMoveId+10;
			mainLobbyScript.answerTimer = 1;
			mainLobbyScript.mainMode = "Winner";
			
			if (mainStartScript.soundFxOk == 1) {
				mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[7]);
			}
			
			mainLobbyScript.winnerId = mainLobbyScript.ownId;
			mainLobbyScript.SendWinner();
			
			// Camera x above zero means it is viewing the own board. Subtracting the vector
			// between the two boards keeps the same angle, now over the opponent board.
			if (mainStartScript.mainCamera.gameObject.transform.position.x > 0f) {
      
				CameraAnimation(mainStartScript.mainCamera.gameObject.transform.position.x - (ownAreaObject.transform.position.x - opponentAreaObject.transform.position.x), mainStartScript.mainCamera.gameObject.transform.position.z - (ownAreaObject.transform.position.z - opponentAreaObject.transform.position.z), mainStartScript.mainCamera.gameObject.transform.eulerAngles.y);
			}
			
			fireAnimationId = 0;
			
			mainMode = "WinnerPlayer";
			
			foreach (Transform child in newInstantiate) {

				Destroy(child.gameObject);
			}
			
			// Only slots with hits left are placed. ownShipsModel picks which object stands for
			// each slot.
			if (ownShipsStatus[9,0] > 0) {

				ownShips[ownShipsModel[9]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[9]].transform.position = opponentAreaObject.transform.position + new Vector3(1.5f,0,23.5f);
			}
			if (ownShipsStatus[8,0] > 0) {

				ownShips[ownShipsModel[8]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[8]].transform.position = opponentAreaObject.transform.position + new Vector3(4.5f,0,21.5f);
			}
			if (ownShipsStatus[7,0] > 0) {

				ownShips[ownShipsModel[7]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[7]].transform.position = opponentAreaObject.transform.position + new Vector3(4.5f,0,26.5f);
			}
			if (ownShipsStatus[6,0] > 0) {

				ownShips[ownShipsModel[6]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[6]].transform.position = opponentAreaObject.transform.position + new Vector3(6.5f,0,21.5f);
			}
			if (ownShipsStatus[5,0] > 0) {

				ownShips[ownShipsModel[5]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[5]].transform.position = opponentAreaObject.transform.position + new Vector3(6.5f,0,24.5f);
			}
			if (ownShipsStatus[4,0] > 0) {

				ownShips[ownShipsModel[4]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[4]].transform.position = opponentAreaObject.transform.position + new Vector3(6.5f,0,27.5f);
			}
			if (ownShipsStatus[3,0] > 0) {

				ownShips[ownShipsModel[3]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[3]].transform.position = opponentAreaObject.transform.position + new Vector3(8.5f,0,21.5f);
			}
			if (ownShipsStatus[2,0] > 0) {

				ownShips[ownShipsModel[2]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[2]].transform.position = opponentAreaObject.transform.position + new Vector3(8.5f,0,23.5f);
			}
			if (ownShipsStatus[1,0] > 0) {

				ownShips[ownShipsModel[1]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[1]].transform.position = opponentAreaObject.transform.position + new Vector3(8.5f,0,26.5f);
			}
			if (ownShipsStatus[0,0] > 0) {

				ownShips[ownShipsModel[0]].transform.localEulerAngles = new Vector3(0,0,0);
				ownShips[ownShipsModel[0]].transform.position = opponentAreaObject.transform.position + new Vector3(8.5f,0,28.5f);
			}
			
			// Rating exchange using integer division. When the winner is rated at or above the
			// loser, the change is 2 plus a hundredth of the gap; otherwise it is 5 plus a
			// twentieth. Own 1500 beating 1300 gives 2 + 200/100 = 4, and own 1300 beating 1500
			// gives 5 + 200/20 = 15. The loser drops by the same amount.
			int ratingChange = 2+((mainLobbyScript.lobbyRatings[mainLobbyScript.ownId]-mainLobbyScript.opponentRating)/100);
			if (mainLobbyScript.lobbyRatings[mainLobbyScript.ownId] < mainLobbyScript.opponentRating) {
			
				ratingChange = 5+((mainLobbyScript.opponentRating-mainLobbyScript.lobbyRatings[mainLobbyScript.ownId])/20);
			}
			
			mainLobbyScript.SendRating (mainLobbyScript.ownId, mainLobbyScript.lobbyPlayers[mainLobbyScript.ownId], mainLobbyScript.lobbyRatings[mainLobbyScript.ownId]+ratingChange, mainLobbyScript.opponentId, mainLobbyScript.opponentName, mainLobbyScript.opponentRating-ratingChange);
		}
		
		
		/// <summary>
		/// Mirror of PlayerIsWinner for a loss. It is also reached when the player resigns, cancels
		/// setup or presses the Android back key. It reveals the opponent's surviving ships and
		/// parks them near the own board, and it sends ratings only when opponentId is above 44.
		/// </summary>
		public void OpponentIsWinner () {
			mainLobbyScript.moveId = mainLobbyScript.moveId+10;
			mainLobbyScript.opponentMoveId = mainLobbyScript.opponentMoveId+10;
			mainLobbyScript.answerTimer = 1;
			mainLobbyScript.mainMode = "Winner";
			
			if (mainStartScript.soundFxOk == 1) {
				mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[7]);
			}
			
			mainLobbyScript.mainMessage = "You lost!";
			
			mainLobbyScript.winnerId = mainLobbyScript.opponentId;
			mainLobbyScript.SendWinner();
			
			if (mainStartScript.mainCamera.gameObject.transform.position.x < 0f) {
      
				CameraAnimation(mainStartScript.mainCamera.gameObject.transform.position.x + (ownAreaObject.transform.position.x - opponentAreaObject.transform.position.x), mainStartScript.mainCamera.gameObject.transform.position.z + (ownAreaObject.transform.position.z - opponentAreaObject.transform.position.z), mainStartScript.mainCamera.gameObject.transform.eulerAngles.y);
			}
			
			fireAnimationId = 0;
			
			mainMode = "WinnerOpponent";
			
			foreach (Transform child in newInstantiate) {

				Destroy(child.gameObject);
			}
			
			// Each surviving opponent object is activated first, because RandomAllOpponent left
			// them all hidden.
			if (opponentShipsStatus[9,0] > 0) {

				opponentShips[opponentShipsModel[9]].SetActive(true);
				opponentShips[opponentShipsModel[9]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[9]].transform.position = ownAreaObject.transform.position - new Vector3(-1.5f,0,-23.5f);
			}
			if (opponentShipsStatus[8,0] > 0) {

				opponentShips[opponentShipsModel[8]].SetActive(true);
				opponentShips[opponentShipsModel[8]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[8]].transform.position = ownAreaObject.transform.position - new Vector3(-4.5f,0,-21.5f);
			}
			if (opponentShipsStatus[7,0] > 0) {

				opponentShips[opponentShipsModel[7]].SetActive(true);
				opponentShips[opponentShipsModel[7]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[7]].transform.position = ownAreaObject.transform.position - new Vector3(-4.5f,0,-26.5f);
			}
			if (opponentShipsStatus[6,0] > 0) {

				opponentShips[opponentShipsModel[6]].SetActive(true);
				opponentShips[opponentShipsModel[6]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[6]].transform.position = ownAreaObject.transform.position - new Vector3(-6.5f,0,-21.5f);
			}
			if (opponentShipsStatus[5,0] > 0) {

				opponentShips[opponentShipsModel[5]].SetActive(true);
				opponentShips[opponentShipsModel[5]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[5]].transform.position = ownAreaObject.transform.position - new Vector3(-6.5f,0,-24.5f);
			}
			if (opponentShipsStatus[4,0] > 0) {

				opponentShips[opponentShipsModel[4]].SetActive(true);
				opponentShips[opponentShipsModel[4]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[4]].transform.position = ownAreaObject.transform.position - new Vector3(-6.5f,0,-27.5f);
			}
			if (opponentShipsStatus[3,0] > 0) {

				opponentShips[opponentShipsModel[3]].SetActive(true);
				opponentShips[opponentShipsModel[3]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[3]].transform.position = ownAreaObject.transform.position - new Vector3(-8.5f,0,-21.5f);
			}
			if (opponentShipsStatus[2,0] > 0) {

				opponentShips[opponentShipsModel[2]].SetActive(true);
				opponentShips[opponentShipsModel[2]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[2]].transform.position = ownAreaObject.transform.position - new Vector3(-8.5f,0,-23.5f);
			}
			if (opponentShipsStatus[1,0] > 0) {

				opponentShips[opponentShipsModel[1]].SetActive(true);
				opponentShips[opponentShipsModel[1]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[1]].transform.position = ownAreaObject.transform.position - new Vector3(-8.5f,0,-26.5f);
			}
			if (opponentShipsStatus[0,0] > 0) {

				opponentShips[opponentShipsModel[0]].SetActive(true);
				opponentShips[opponentShipsModel[0]].transform.localEulerAngles = new Vector3(0,0,0);
				opponentShips[opponentShipsModel[0]].transform.position = ownAreaObject.transform.position - new Vector3(-8.5f,0,-28.5f);
			}
			
			// Same formula with the roles swapped. An opponent rated 1300 beating own 1500 gives 5
			// + 200/20 = 15.
			int ratingChange = 2+((mainLobbyScript.opponentRating-mainLobbyScript.lobbyRatings[mainLobbyScript.ownId])/100);
			if (mainLobbyScript.opponentRating < mainLobbyScript.lobbyRatings[mainLobbyScript.ownId]) {
			
				ratingChange = 5+((mainLobbyScript.lobbyRatings[mainLobbyScript.ownId]-mainLobbyScript.opponentRating)/20);
			}
			// For opponentId 44 or below, no rating is sent from this side.
			if (mainLobbyScript.opponentId > 44) {
			
				mainLobbyScript.SendRating (mainLobbyScript.opponentId, mainLobbyScript.opponentName, mainLobbyScript.opponentRating+ratingChange, mainLobbyScript.ownId, mainLobbyScript.lobbyPlayers[mainLobbyScript.ownId], mainLobbyScript.lobbyRatings[mainLobbyScript.ownId]-ratingChange);
			}
		}
  
  void Update () {
    fire1Down = fire1Down || Input.GetButtonDown("Fire1");
    escapeDown = escapeDown || Input.GetKeyDown(KeyCode.Escape);
  }

  /// <summary>
  /// Advances the match at the fixed tick. Edit selection, target picking, bomb flight, explosion,
  /// waiting for an answer, the opponent's shot and the winner animations each take one branch on
  /// mainMode. In Menu and PlayAgain nothing runs, and the input flags are just dropped.
  /// </summary>
  void FixedUpdate () {
  
		if (mainMode != "Menu" && mainMode != "PlayAgain") {
      // Edit branch: a press on part of an own ship selects that ship.
      if (mainMode == "PreEdit" || mainMode == "EditOk") {
      
        ray = Camera.main.ScreenPointToRay (Input.mousePosition);

        if (Application.platform == RuntimePlatform.Android) {

          if (Input.touchCount == 1) {

            touchDoubleMode = false;
          }
          else {

            touchDoubleMode = true;
          }
        }
        
        // The length check keeps Substring(0,3) in range for objects with short names.
        if (fire1Down && !touchDoubleMode && Physics.Raycast(ray, out hit, 100) && hit.collider != null && hit.collider.gameObject.name.Length >= 3) {

          string namePrefix = hit.collider.gameObject.name.Substring(0, 3);

          // Prefixes of the part objects that count as a click on a ship. The ship itself is the
          // nearest ancestor tagged Player.
          if (namePrefix == "Mov" || namePrefix == "Shi" || namePrefix == "Hau" || namePrefix == "Top" || namePrefix == "Vrh" || namePrefix == "Kab") {

            target = hit.collider.gameObject.transform.parent.gameObject;
            while (target.tag != "Player") {
            
              target = target.transform.parent.gameObject;
            }

            // Finds the slot whose current model object has that name. editId is not cleared
            // first, so it keeps its last value when no slot matches.
            for (int z=0;z<=9;z++) {

              if (shipNames[ownShipsModel[z]] == target.name) {

                editId = z;
              }
            }

            // FindPossibleMove fills possibleMove before EditOk draws its buttons on the next
            // OnGUI pass.
            if (editId >= 0 && editId <= 9) {

              FindPossibleMove();

              mainMode = "EditOk";
            }
            else {

              mainMode = "PreEdit";
            }
          }
          else {

            mainMode = "PreEdit";
          }
        }
      }
      else if (mainMode == "IzaberiMetu") {
      
        ray = Camera.main.ScreenPointToRay (Input.mousePosition);

				// A valid target has an 8-character name starting with Place, whose characters at
				// index 5 and 7 are the x and z digits.
				if (fire1Down && Physics.Raycast(ray, out hit, 100) && hit.collider != null && hit.collider.gameObject.name.Length == 8 && hit.collider.gameObject.name.Substring(0,5) == "Place") {
					placeX = Int32.Parse(hit.collider.gameObject.name.Substring(5,1));
					placeZ = Int32.Parse(hit.collider.gameObject.name.Substring(7,1));

          // Cells already shot have an active marker and are refused. A fresh cell moves to
          // PucajSada with moveTimer set to 5.
          if (!opponentAfterFields[placeX, placeZ].activeSelf) {

            moveTimer = 5;
            mainMode = "PucajSada";

          }
				}
      }
      else {
      
        // Cleared before every lookup, so the -1 test below tells whether this shot hit anything.
        injuredId = -1;
        
        // The player's bomb flies for 99 ticks, starting 30 units beyond the target on x and
        // moving toward it.
        if (mainMode == "BombaLeti") {
        
          fireAnimationId++;

          if (fireAnimationId < 100) {
          
            // x runs at 30.5 + placeX - 0.3 per tick, and height is 0.5 times sqrt(50 - |50 -
            // tick|). Tick 1 gives height 0.5, tick 50 gives the peak of about 3.54, and tick 99
            // gives 0.5 again at 0.8 past placeX.
            bomb.transform.position = opponentAreaObject.transform.position + new Vector3(-0.3f*fireAnimationId + 30.5f + placeX, 0.5f*Mathf.Sqrt(50f - Mathf.Abs(50f-fireAnimationId)), placeZ + 0.5f);
          }
          else {
          
            // On tick 100 the bomb snaps to the cell centre and the cell's marker turns on,
            // whatever the result.
            bomb.transform.position = opponentAreaObject.transform.position + new Vector3(placeX + 0.5f, 0f, placeZ + 0.5f);
            
            opponentAfterFields[placeX, placeZ].SetActive(true);

            // Above 44 the shot is resolved here against opponentArea. Otherwise the mode waits in
            // GetAnswer for the reply that LobbyScript stores in its answer fields.
            if (mainLobbyScript.opponentId > 44) {
            
              if (opponentArea[placeX,placeZ] == 0) {

                effectId = Random.Range(0, 6);
                nextMode = "Opponent";
              }
              else {

                // Finds the slot covering the target by rebuilding each ship's cells from its
                // transform and the offset tables. Placement keeps cells unique, so at most one
                // slot matches.
                for (int i=0;i<=9;i++) {

                  int rot = (int)(opponentShips[opponentShipsModel[i]].transform.localEulerAngles.y / 90);

                  for (;rot<0;rot=rot+4);
                  for (;rot>=4;rot=rot-4);

                  int posX = (int)(opponentShips[opponentShipsModel[i]].transform.localPosition.x - 0.5f);
                  int posZ = (int)(opponentShips[opponentShipsModel[i]].transform.localPosition.z - 0.5f);

                  for (int j=0;j<4;j++) {

                    if (rasporedBrodaX[opponentShipsModel[i], rot*4+j] != -99 && rasporedBrodaZ[opponentShipsModel[i], rot*4+j] != -99) {

                      if (placeX == posX + rasporedBrodaX[opponentShipsModel[i], rot*4+j] && placeZ == posZ + rasporedBrodaZ[opponentShipsModel[i], rot*4+j]) {

                        injuredId = i;
                      }
                    }
                  }
                }

                // The cell was 1 in opponentArea but no ship transform covers it; that case falls
                // through as a miss.
                if (injuredId != -1) {

                  // One hit: the slot loses one hit, and the cell drops to 0 so it no longer
                  // counts as ship.
                  opponentShipsStatus[injuredId,0]--;
                  opponentArea[placeX, placeZ]--;

                  // The hit marker is named InjOpp plus the slot. Every hit on one ship shares
                  // this name, so when the ship sinks all its markers are found and replaced.
                  Transform injParticle = Instantiate(effectObj[21], bomb.transform.position, Quaternion.identity);
                  injParticle.parent = newInstantiate;
                  injParticle.name = "InjOpp" + injuredId;

                  // Random.Range(0,5) yields 0 to 4, so explosions[2] plays on 3 or 4, two times
                  // in five, and explosions[3] plays otherwise.
                  if (opponentShipsStatus[injuredId,0] > 0) {

                    effectId = Random.Range(10, 14);
                    
                    if (mainStartScript.soundFxOk == 1) {
                      if (Random.Range(0,5) > 2) {
                        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[2]);
                      }
                      else {
                        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[3]);
                      }
                    }
                  }
                  else {

                    //destroyed ship
                    
                    if (mainStartScript.soundFxOk == 1) {
                      // Four rolls in seven go on to a two-in-five choice of explosions[6] over
                      // explosions[4]. The other three in seven play explosions[5].
                      if (Random.Range(0,7) > 2) {
                        if (Random.Range(0,5) > 2) {
                          mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[6]);
                        }
                        else {
                          mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[4]);
                        }
                        
                      }
                      else {
                        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[5]);
                      }
                    }

                    effectId = Random.Range(15, 20);

                    // A sunk opponent ship becomes visible at the position where it was placed.
                    opponentShips[opponentShipsModel[injuredId]].SetActive(true);
                    foreach (Transform child in newInstantiate) {

                      if (child.gameObject.name == "InjOpp" + injuredId) {

                        Transform desParticle = Instantiate(effectObj[22], child.transform.position, Quaternion.identity);
                        desParticle.parent = newInstantiate;

                        Destroy(child.gameObject);
                      }
                    }

                    // Around every cell of the sunk ship, each on-board cell still 0 in
                    // opponentArea gets its marker, showing the surrounding water as ruled out.
                    // The ship's own cells are 0 by now as well, so they are marked too.
                    int rot = (int)(opponentShips[opponentShipsModel[injuredId]].transform.localEulerAngles.y / 90);

                    for (;rot<0;rot=rot+4);
                    for (;rot>=4;rot=rot-4);

                    int posX = (int)(opponentShips[opponentShipsModel[injuredId]].transform.localPosition.x - 0.5f);
                    int posZ = (int)(opponentShips[opponentShipsModel[injuredId]].transform.localPosition.z - 0.5f);
                    
                    for (int i=0;i<4;i++) {
                    
                      if (rasporedBrodaX[opponentShipsModel[injuredId], rot*4+i] != -99 && rasporedBrodaZ[opponentShipsModel[injuredId], rot*4+i] != -99) {

                        for (int x=-1;x<=1;x++) {

                          for (int z=-1;z<=1;z++) {

                            if (posX+rasporedBrodaX[opponentShipsModel[injuredId], rot*4+i]+x >= 0 && posX+rasporedBrodaX[opponentShipsModel[injuredId], rot*4+i]+x <= 9 && posZ+rasporedBrodaZ[opponentShipsModel[injuredId], rot*4+i]+z >= 0 && posZ+rasporedBrodaZ[opponentShipsModel[injuredId], rot*4+i]+z <= 9) {

                              if (opponentArea[posX+rasporedBrodaX[opponentShipsModel[injuredId], rot*4+i]+x, posZ+rasporedBrodaZ[opponentShipsModel[injuredId], rot*4+i]+z] == 0) {

                                opponentAfterFields[posX+rasporedBrodaX[opponentShipsModel[injuredId], rot*4+i]+x, posZ+rasporedBrodaZ[opponentShipsModel[injuredId], rot*4+i]+z].SetActive(true);
                              }
                            }
                          }
                        }
                      }
                    }
                  }

                  // Any hit, whether damaging or sinking, gives the player another shot.
                  nextMode = "IzaberiMetu";
                }
                else {

                  nextMode = "Opponent";
                  effectId = Random.Range(0, 6);
                }
              }

              // Spawns the effect chosen above at the bomb and starts the Explosion phase from
              // tick 0.
              efectExplosion = Instantiate(effectObj[effectId], bomb.transform.position, Quaternion.identity);
              efectExplosion.parent = newInstantiate;

              fireAnimationId = 0;
              mainMode = "Explosion";
            
            }
            else {
            
              // GetAnswerWait6s is called once. The GetAnswer branch then polls LobbyScript's
              // answer fields every tick.
              mainMode = "GetAnswer";
              mainLobbyScript.GetAnswerWait6s();
            }
          }
        }
        else if (mainMode == "Explosion" || mainMode == "GetAnswer") {
        
          // GetAnswer does nothing until a reply lands, then spawns effects the same way as the
          // local branch.
          if (mainMode == "GetAnswer") {
          
            // answerPogodak stays -1, as PucajSada set it, until a reply arrives. 0 is a miss, 1 a
            // hit, and any other value is handled as a sinking.
            if (mainLobbyScript.answerPogodak != -1) {

              effectId = Random.Range(0, 6);
              
              if (mainLobbyScript.answerPogodak == 0) {
              
                nextMode = "Opponent";
              }
              else {
              
                // A hit marker is created for every answer other than a miss, named with the
                // reported slot so a later sinking can find it.
                Transform injParticle = Instantiate(effectObj[21], bomb.transform.position, Quaternion.identity);
                injParticle.parent = newInstantiate;
                injParticle.name = "InjOpp" + mainLobbyScript.answerShipId;
                
                if (mainLobbyScript.answerPogodak == 1) {
              
                    effectId = UnityEngine.Random.Range(10, 14);
                    
                    if (mainStartScript.soundFxOk == 1) {
                      if (UnityEngine.Random.Range(0,5) > 2) {
                        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[2]);
                      }
                      else {
                        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[3]);
                      }
                    }
                }
                else {
              
                    if (mainStartScript.soundFxOk == 1) {
                      if (UnityEngine.Random.Range(0,7) > 2) {
                        if (UnityEngine.Random.Range(0,5) > 2) {
                          mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[6]);
                        }
                        else {
                          mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[4]);
                        }
                        
                      }
                      else {
                        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[5]);
                      }
                    }
              
                    effectId = UnityEngine.Random.Range(15, 20);
                    
                    // The other side reports the sinking directly, so the hit count is set to 0
                    // rather than decremented.
                    opponentShipsStatus[mainLobbyScript.answerShipId,0] = 0;
                    
                    // answerShipIdPlus is the object index on the other side, so it indexes
                    // opponentShips directly without going through opponentShipsModel.
                    opponentShips[mainLobbyScript.answerShipIdPlus].SetActive(true);
                    
                    foreach (Transform child in newInstantiate) {

                      if (child.gameObject.name == "InjOpp" + mainLobbyScript.answerShipId) {

                        Transform desParticle = Instantiate(effectObj[22], child.transform.position, Quaternion.identity);
                        desParticle.parent = newInstantiate;
                        
                        // Marks every opponent board field within 1.5 units of the hit marker in
                        // local x and z, which is the 3 by 3 block around that hit cell. This runs
                        // for each marker of the ship.
                        for (int x=0;x<=9;x++) {
                          
                          for (int z=0;z<=9;z++) {
                            
                            if (child.transform.localPosition.x - opponentAfterFields[x,z].transform.localPosition.x < 1.5) {
                              if (child.transform.localPosition.x - opponentAfterFields[x,z].transform.localPosition.x > -1.5) {
                                if (child.transform.localPosition.z - opponentAfterFields[x,z].transform.localPosition.z < 1.5) {
                                  if (child.transform.localPosition.z - opponentAfterFields[x,z].transform.localPosition.z > -1.5) {
                                    
                                    opponentAfterFields[x,z].SetActive(true);
                                  }
                                }
                              }
                            }
                          }
                        }

                        Destroy(child.gameObject);
                      }
                    }
                    
                    // The other side sends the anchor as the integer part of an x.5 position, so
                    // adding 0.5 restores the cell centre. The rotation arrives in degrees and is
                    // applied as is.
                    opponentShips[mainLobbyScript.answerShipIdPlus].transform.localPosition = new Vector3(mainLobbyScript.answerShipX + 0.5f, 0, mainLobbyScript.answerShipZ + 0.5f);
                    opponentShips[mainLobbyScript.answerShipIdPlus].transform.localEulerAngles = new Vector3(0, mainLobbyScript.answerShipRotation, 0);
                    
                }
                
                nextMode = "IzaberiMetu";
              }
              
              efectExplosion = Instantiate(effectObj[effectId], bomb.transform.position, Quaternion.identity);
              efectExplosion.parent = newInstantiate;
              
              fireAnimationId = 0;
              
              mainMode = "Explosion";
            }
          }
          else {
          
            // Explosion phase: for 49 ticks the bomb sinks 0.1 units per tick, then the effect is
            // removed and the turn is decided.
            fireAnimationId++;

            if (fireAnimationId < 50) {
          
              bomb.transform.position = bomb.transform.position + new Vector3(0,-0.1f,0);
            }
            else {

              Destroy (efectExplosion.gameObject);
              
              // Total hits still needed to sink the whole opponent fleet.
              int nrOpponentShips = 0;
              
              for (int i=0;i<=9;i++) {
              
                nrOpponentShips = nrOpponentShips+opponentShipsStatus[i,0];
              }

              // For opponentId 44 or below, local hit counts do not track every remote hit, so the
              // answer code decides instead: 3 ends the game and anything else continues.
              if (mainLobbyScript.opponentId <= 44) {
              
                if (mainLobbyScript.answerPogodak == 3) {
                
                  nrOpponentShips = 0;
                }
                else {
                
                  nrOpponentShips = 1;
                }
              }

              // An empty fleet ends the match as a win. Otherwise nextMode, set when the shot was
              // resolved, picks whose turn follows.
              if (nrOpponentShips == 0) {

                mainLobbyScript.mainMessage = "You won! Congratulations!";
                
                PlayerIsWinner();
              }
              else if (nextMode == "IzaberiMetu") {

                // you move, opponent is waiting
                mainLobbyScript.OwnMove();
              }
              else {

                // opponent move, you're waiting
                mainLobbyScript.OpponentMove();
              }
            }
          }
        }
        else if (mainMode == "FireOpponent") {
        
          fireAnimationId++;

          // The opponent's bomb crosses the other way. x starts at placeX - 29.2 on tick 1 and
          // reaches placeX + 0.2 on tick 99, with the same height curve.
          if (fireAnimationId < 100) {
          
            bomb.transform.position = ownAreaObject.transform.position + new Vector3(0.3f*fireAnimationId - 29.5f + placeX, 0.5f*Mathf.Sqrt(50f - Mathf.Abs(50f-fireAnimationId)), placeZ + 0.5f);
          }
          else {
          
            bomb.transform.position = ownAreaObject.transform.position + new Vector3(placeX + 0.5f, 0f, placeZ + 0.5f);

            // The answer fields are cleared first and then filled as the shot resolves. SendAnswer
            // passes them on when opponentId is 44 or below.
            mainLobbyScript.answerX = placeX;
            mainLobbyScript.answerZ = placeZ;
            mainLobbyScript.answerPogodak = 0;
            mainLobbyScript.answerShipId = 0;
            mainLobbyScript.answerShipIdPlus = 0;
            mainLobbyScript.answerShipX = 0;
            mainLobbyScript.answerShipZ = 0;
            mainLobbyScript.answerShipRotation = 0;

            // Miss: the cell becomes 7 in currentArrea so neither target picker chooses it again.
            if (ownArea[placeX,placeZ] == 0) {

              effectId = Random.Range(0, 6);
              currentArrea[placeX,placeZ] = 7;
              
              ownAfterFields[placeX, placeZ].SetActive(true);
              
              nextMode = "Player";
            }
            else {

              // Same cell lookup as on the player's side, using the own fleet's transforms.
              for (int i=0;i<=9;i++) {

                int rot = (int)(ownShips[ownShipsModel[i]].transform.localEulerAngles.y / 90);

                for (;rot<0;rot=rot+4);
                for (;rot>=4;rot=rot-4);

                int posX = (int)(ownShips[ownShipsModel[i]].transform.localPosition.x - 0.5f);
                int posZ = (int)(ownShips[ownShipsModel[i]].transform.localPosition.z - 0.5f);

                for (int j=0;j<4;j++) {

                  if (rasporedBrodaX[ownShipsModel[i], rot*4+j] != -99 && rasporedBrodaZ[ownShipsModel[i], rot*4+j] != -99) {

                    if (placeX == posX + rasporedBrodaX[ownShipsModel[i], rot*4+j] && placeZ == posZ + rasporedBrodaZ[ownShipsModel[i], rot*4+j]) {

                      injuredId = i;
                    }
                  }
                }
              }

              if (injuredId != -1) {

                mainLobbyScript.answerPogodak = 1;
                mainLobbyScript.answerShipId = injuredId;

                // The slot loses one hit, the cell drops to 0 in ownArea, and currentArrea records
                // 9 for a hit on a ship still afloat.
                ownShipsStatus[injuredId,0]--;
                ownArea[placeX, placeZ]--;
                currentArrea[placeX,placeZ] = 9;

                Transform injParticle = Instantiate(effectObj[21], bomb.transform.position, Quaternion.identity);
                injParticle.parent = newInstantiate;
                injParticle.name = "InjOwn" + injuredId;

                // The four edge neighbours not yet tried become 8, candidates for SmartOpponent's
                // next shot. A hit at (0,4) marks (1,4), (0,5) and (0,3), because the x-1 side is
                // off the board.
                if (placeX < 9) {
                  if (currentArrea[placeX+1,placeZ] == 0) {

                    currentArrea[placeX+1,placeZ] = 8;
                  }
                }
                if (placeZ < 9) {
                  if (currentArrea[placeX,placeZ+1] == 0) {

                    currentArrea[placeX,placeZ+1] = 8;
                  }
                }
                if (placeX > 0) {
                  if (currentArrea[placeX-1,placeZ] == 0) {

                    currentArrea[placeX-1,placeZ] = 8;
                  }
                }
                if (placeZ > 0) {
                  if (currentArrea[placeX,placeZ-1] == 0) {

                    currentArrea[placeX,placeZ-1] = 8;
                  }
                }

                // Ship still afloat: a hit effect and one of two hit sounds play.
                if (ownShipsStatus[injuredId,0] > 0) {

                  effectId = Random.Range(10, 14);
                  
                  if (mainStartScript.soundFxOk == 1) {
                    if (Random.Range(0,5) > 2) {
                      mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[2]);
                    }
                    else {
                      mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[3]);
                    }
                  }
                }
                else {

                  // A sinking is reported as 2, along with the model object, anchor and yaw the
                  // receiver needs to reveal the ship.
                  mainLobbyScript.answerPogodak = 2;
                  
                  //destroyed ship
                  
                  if (mainStartScript.soundFxOk == 1) {
                    // Same odds as on the player's side: four in seven go on to a two-in-five
                    // choice, and three in seven play explosions[5].
                    if (Random.Range(0,7) > 2) {
                      if (Random.Range(0,5) > 2) {
                        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[3]);
                      }
                      else {
                        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[4]);
                      }
                      
                    }
                    else {
                      mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[5]);
                    }
                  }

                  effectId = Random.Range(15, 20);

                  // The sunk own ship is activated; own ships are not hidden by placement.
                  ownShips[ownShipsModel[injuredId]].SetActive(true);

                  mainLobbyScript.answerShipId = injuredId;
                  mainLobbyScript.answerShipIdPlus = ownShipsModel[injuredId];
                  // The integer part of the x.5 position is the anchor, and the receiver adds 0.5
                  // back.
                  mainLobbyScript.answerShipX = (int)ownShips[ownShipsModel[injuredId]].transform.localPosition.x;
                  mainLobbyScript.answerShipZ = (int)ownShips[ownShipsModel[injuredId]].transform.localPosition.z;
                  mainLobbyScript.answerShipRotation = (int)ownShips[ownShipsModel[injuredId]].transform.localEulerAngles.y;

                  foreach (Transform child in newInstantiate) {

                    if (child.gameObject.name == "InjOwn" + injuredId) {

										  Transform desParticle = Instantiate(effectObj[22], child.transform.position, Quaternion.identity);
										  desParticle.parent = newInstantiate;

                      Destroy(child.gameObject);
                    }
                  }
                  
                  // After a sinking, every cell still marked 8 becomes ruled out (7) and shows its
                  // marker, because the ships cannot touch.
                  for (int x=0;x<=9;x++) {
                    for (int z=0;z<=9;z++) {
                      
                      if (currentArrea[x,z] == 8) {
                        
                        currentArrea[x,z] = 7;
                        ownAfterFields[x, z].SetActive(true);
                      }
                    }
                  }
                  
                  // Every cell marked 9 on the board then becomes 7, so later picks no longer
                  // treat any hit cell as part of a ship afloat.
                  for (int x=0;x<=9;x++) {
                    for (int z=0;z<=9;z++) {
                      
                      if (currentArrea[x,z] == 9) {
                      
                        currentArrea[x,z] = 7;
                      }
                    }
                  }
                }
                
                // A hit lets the opponent shoot again.
                nextMode = "FireOpponent";
              }
              else {

                nextMode = "Player";
                effectId = Random.Range(0, 6);
              }
            }
            // SendAnswer is called only for opponentId 44 or below, once the answer fields hold
            // the result.
            if (mainLobbyScript.opponentId <= 44) {
              mainLobbyScript.SendAnswer ();
            }
            efectExplosion = Instantiate(effectObj[effectId], bomb.transform.position, Quaternion.identity);
            efectExplosion.parent = newInstantiate;

            fireAnimationId = 0;
            mainMode = "OpponentExplosion";
          }
        }
        else if (mainMode == "OpponentExplosion") {
        
          // Same 49-tick sink of the bomb as in Explosion, then the turn is handed over.
          fireAnimationId++;

          if (fireAnimationId < 50) {
          
            bomb.transform.position = bomb.transform.position + new Vector3(0,-0.1f,0);
          }
          else {

            Destroy (efectExplosion.gameObject);
            
            // Total hits the own fleet can still take.
            int nrOwnShips = 0;
            
            for (int i=0;i<=9;i++) {
            
              nrOwnShips = nrOwnShips+ownShipsStatus[i,0];
            }

            // No hits left on the own fleet ends the match as a loss.
            if (nrOwnShips == 0) {

              mainLobbyScript.winnerMessage = "You won! Congratulations!";
              OpponentIsWinner();
            }
            else if (nextMode == "FireOpponent") {

              // opponent move
              mainLobbyScript.OpponentMove();
            }
            else {
              
              // you move
              mainLobbyScript.OwnMove();
            }
          }
        }
        else if (mainMode == "WinnerPlayer") {
        
          // From tick 1 to 149 every opponent object sinks 0.01 units per tick, about 1.5 units in
          // all. Surviving own ships move 0.1 units along -z per tick until tick 199. On tick 200
          // control passes to PlayAgain.
          fireAnimationId++;

          if (fireAnimationId < 200) {
            
            for (int i=0;i<=15;i++) {
            
              if (fireAnimationId < 150) {
              
                opponentShips[i].transform.position = new Vector3(opponentShips[i].transform.position.x,opponentShips[i].transform.position.y-0.01f,opponentShips[i].transform.position.z);
              }
              if (i<10) {
                if (ownShipsStatus[i,0] > 0) {
              
                  ownShips[ownShipsModel[i]].transform.position = ownShips[ownShipsModel[i]].transform.position - new Vector3(0,0,0.1f);
                }
              }
            }
          }
          else {

            mainLobbyScript.mainMode = "Winner";
            mainMode = "PlayAgain";
          }
        }
        else if (mainMode == "WinnerOpponent") {
        
          // Mirror animation for a loss: own ships sink while surviving opponent ships move along
          // -z.
          fireAnimationId++;

          if (fireAnimationId < 200) {
          
            for (int i=0;i<=9;i++) {
              
              if (fireAnimationId < 150) {

                ownShips[ownShipsModel[i]].transform.position = new Vector3(ownShips[ownShipsModel[i]].transform.position.x,ownShips[ownShipsModel[i]].transform.position.y-0.01f,ownShips[ownShipsModel[i]].transform.position.z);
              }
              
              if (opponentShipsStatus[i,0] > 0) {
            
                opponentShips[opponentShipsModel[i]].transform.position = opponentShips[opponentShipsModel[i]].transform.position - new Vector3(0,0,0.1f);
              }
            }
          }
          else {

            mainLobbyScript.mainMode = "Winner";
            mainMode = "PlayAgain";
          }
        }
      }
      
			// Android back key. During play it concedes through OpponentIsWinner; on the winner
			// screens it leaves the room instead.
			if (Application.platform == RuntimePlatform.Android && escapeDown) {
      
        if (mainMode != "WinnerOpponent" && mainMode != "WinnerPlayer") {

					mainLobbyScript.winnerMessage = "Opponent left this duel! You won!";
					OpponentIsWinner();
        }
        else {

					mainMode = "Menu";
					mainLobbyScript.ReturnFromRoom();
        }
			}
  	}
    // Cleared at the end of every tick, so a latched press is consumed by the next FixedUpdate
    // even in modes that ignore it.
    fire1Down = false;
    escapeDown = false;
  }

  /// <summary>
  /// Draws the controls for the current mode and handles clicks. Besides drawing, it changes state:
  /// Opponent mode becomes FireOpponent here, and PucajSada fires at once when no confirmation is
  /// asked. OnGUI runs more than once per frame, so these steps happen on the first pass that sees
  /// the mode.
  /// </summary>
  void OnGUI () {
  
		if (mainMode != "Menu" && mainMode != "PlayAgain") {
      GUI.color = Color.white;
  
      // Result of the last legality test in EditOk. When it is false, the ship stays where it was.
      bool IzaberiMene = false;

      // Music toggle. Its icon index is soundOk+2, and the choice is saved in PlayerPrefs.
      if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*16, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundOk+2], mainStartScript.mainStyle)) {
      
        if (mainStartScript.soundOk == 1) {

          StartObject.GetComponent<AudioSource>().Stop();
          mainStartScript.soundOk = 0;
        }
        else {

          StartObject.GetComponent<AudioSource>().Play();
          mainStartScript.soundOk = 1;
        }
        PlayerPrefs.SetInt("soundOk", mainStartScript.soundOk);
      }

      if (mainMode == "Prepare") {
      
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "Preparing...", mainStartScript.mainStyle);
      }
      else if (mainMode == "Options") {

        // Random re-deals only the own fleet. The opponent's fleet is untouched.
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*0, mainStartScript.margineY+mainStartScript.fieldHeight*0, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aButtonRandom, mainStartScript.mainStyle)) {

          mainMode = "Prepare";

          RandomAllOwn();

          mainMode = "Options";
        }
        
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aEdit, mainStartScript.mainStyle)) {

          // Selection starts from slot 1 until a ship is clicked.
          editId = 1;

          mainMode = "PreEdit";
        }
        
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aCamera, mainStartScript.mainStyle)) {

          // nextMode remembers the screen to return to when Camera is closed.
          nextMode = mainMode;
          
          mainMode = "Camera";
        }
        
        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        GUI.Box (new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "Hide Ships...", mainStartScript.mainStyle);

        if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {

          mainMode = "Cancel";
        }
      }
      else if (mainMode == "Camera") {

        // Top view over whichever board the camera is on. cameraPos 4 makes later CameraAnimation
        // calls keep the top view.
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aPhoto, mainStartScript.mainStyle)) {

          if (mainStartScript.mainCamera.gameObject.transform.position.x > 0f) {
          
            mainStartScript.mainCamera.gameObject.transform.position = new Vector3(ownAreaObject.transform.position.x+5f, 6, ownAreaObject.transform.position.z+5f);
          }
          else {
          
            mainStartScript.mainCamera.gameObject.transform.position = new Vector3(opponentAreaObject.transform.position.x+5f, 6, opponentAreaObject.transform.position.z+5f);
          }
          
          mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(90, 0, 0);
          mainStartScript.cameraPos = 4;
          PlayerPrefs.SetInt("CameraPos", mainStartScript.cameraPos);
        }
        
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aZoomMinus, mainStartScript.mainStyle)) {
        
				  // Zooming out adds 5 to the field of view and applies it only while the result
				  // stays below 120. Zooming in subtracts 5 and applies it only above 10. The
				  // preference is written with the new value in both cases.
				  float newFieldOfView = mainStartScript.mainCamera.fieldOfView + 5f;

				  if (newFieldOfView < 120f) {

					  mainStartScript.mainCamera.fieldOfView = newFieldOfView;
				  }
				  
				  mainStartScript.fieldOfView = (int)newFieldOfView;
				  PlayerPrefs.SetInt("FieldOfView", mainStartScript.fieldOfView);
        }
        
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aZoomPlus, mainStartScript.mainStyle)) {
        
				  float newFieldOfView = mainStartScript.mainCamera.fieldOfView - 5f;

				  if (newFieldOfView > 10f) {

					  mainStartScript.mainCamera.fieldOfView = newFieldOfView;
				  }
				  
				  mainStartScript.fieldOfView = (int)newFieldOfView;
				  PlayerPrefs.SetInt("FieldOfView", mainStartScript.fieldOfView);
        }
        
        // Reset returns to the pitch-45 view from the near side of the current board, a 60 degree
        // field of view, and cameraPos 2, and saves these values.
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aCameraReset, mainStartScript.mainStyle)) {

          ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);

          if (mainStartScript.mainCamera.gameObject.transform.position.x > 0f) {
          
            mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,-3);
          } 
          else {
          
            mainStartScript.mainCamera.gameObject.transform.position = opponentAreaObject.transform.position + new Vector3(5,6,-3);
          }

          mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);
          mainStartScript.mainCamera.fieldOfView = 60;
          mainStartScript.fieldOfView = 60;
          PlayerPrefs.SetInt("FieldOfView", mainStartScript.fieldOfView);
          
          mainStartScript.cameraPos = 2;
          PlayerPrefs.SetInt("CameraPos", mainStartScript.cameraPos);
        }
        
        // The side views sit 3 units outside the 10 by 10 board on its centre line, looking in:
        // left from x-3 at yaw 90, right from x+13 at 270, down from z-3 at 0, and up from z+13 at
        // 180.
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*8, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),  aArrowLeft, mainStartScript.mainStyle)) {

          if (mainStartScript.mainCamera.gameObject.transform.position.x > 0f) {
          
            CameraAnimation (ownAreaObject.transform.position.x - 3f, ownAreaObject.transform.position.z + 5f, 90);
          }
          else {
          
            CameraAnimation (opponentAreaObject.transform.position.x - 3f, opponentAreaObject.transform.position.z + 5f, 90);
          }
          
          mainStartScript.cameraPos = 0;
          PlayerPrefs.SetInt("CameraPos", mainStartScript.cameraPos);
        }
        
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*10, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),  aArrowRight, mainStartScript.mainStyle)) {

          if (mainStartScript.mainCamera.gameObject.transform.position.x > 0f) {
          
            CameraAnimation (ownAreaObject.transform.position.x + 13f, ownAreaObject.transform.position.z + 5f, 270);
          }
          else {
          
            CameraAnimation (opponentAreaObject.transform.position.x + 13f, opponentAreaObject.transform.position.z + 5f, 270);
          }
          
          mainStartScript.cameraPos = 1;
          PlayerPrefs.SetInt("CameraPos", mainStartScript.cameraPos);
        }
        
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*12, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),  aArrowDown, mainStartScript.mainStyle)) {

          if (mainStartScript.mainCamera.gameObject.transform.position.x > 0f) {
          
            CameraAnimation (ownAreaObject.transform.position.x + 5f, ownAreaObject.transform.position.z - 3f, 0);
          }
          else {
          
            CameraAnimation (opponentAreaObject.transform.position.x + 5f, opponentAreaObject.transform.position.z - 3f, 0);
          }
          
          mainStartScript.cameraPos = 2;
          PlayerPrefs.SetInt("CameraPos", mainStartScript.cameraPos);
        }

        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*14, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),  aArrowUp, mainStartScript.mainStyle)) {

          if (mainStartScript.mainCamera.gameObject.transform.position.x > 0f) {
          
            CameraAnimation (ownAreaObject.transform.position.x + 5f, ownAreaObject.transform.position.z + 13f, 180);
          }
          else {
          
            CameraAnimation (opponentAreaObject.transform.position.x + 5f, opponentAreaObject.transform.position.z + 13f, 180);
          }
          
          mainStartScript.cameraPos = 3;
          PlayerPrefs.SetInt("CameraPos", mainStartScript.cameraPos);
        }

        // Both back buttons return to the mode saved in nextMode when Camera opened.
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonBack, mainStartScript.mainStyle)) {
          mainMode = nextMode;
        }
        
        if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {
          mainMode = nextMode;
        }
      }
      else if (mainMode == "EditOk" && editId >= 0 && editId <= 9) {

          // Buttons here are drawn as textures and hit-tested against the raw MouseDown event
          // instead of using GUI.Button. Each action is shown only when possibleMove allows it.
          e = Event.current;
          
          // Anchor and rotation are recovered from the transform that ShowOwnShip last set.
          int ship = ownShipsModel[editId];
          int posX = (int)(ownShips[ship].transform.localPosition.x - 0.5f);
          int posZ = (int)(ownShips[ship].transform.localPosition.z - 0.5f);
          int rot = (int)(ownShips[ship].transform.localEulerAngles.y / 90);
          
          for (;rot<0;rot=rot+4);
          for (;rot>=4;rot=rot-4);
          
          GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*14, mainStartScript.fieldHeight*2), aButtonEmpty);

          int newRot;

          // Each action clears the ship's cells, tests the new placement, keeps the old one if it
          // is rejected, re-marks the ship with ShowOwnShip and refreshes possibleMove.
          if (possibleMove[0]) {
          
            GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRorateLeft);
            if (e.isMouse && e.type == EventType.MouseDown) {
              if (e.mousePosition.x > mainStartScript.margineX+mainStartScript.fieldWidth*0 && e.mousePosition.x < mainStartScript.margineX+mainStartScript.fieldWidth*2) {
                if (e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY+mainStartScript.fieldHeight*2) {
                  
                  // Rotation reads the yaw of target, the object chosen by the raycast or by the
                  // last model switch.
                  mainMode = "Moment";
                
                  newRot = ((int)(target.transform.localEulerAngles.y / 90f))-1;
			
					        for (;newRot<0;newRot=newRot+4);
					        for (;newRot>=4;newRot=newRot-4);
                
                  EmptyPlace(editId, posX, posZ, rot);

                  IzaberiMene = IsPosibblePlace(editId, posX, posZ, newRot);

                  if (IzaberiMene) {

                    rot = newRot;
                  }

                  ShowOwnShip(editId, posX, posZ, rot);
                  
                  FindPossibleMove();

                  mainMode = "EditOk";
                }
              }
            }
          }
          
          if (possibleMove[1]) {
          
            GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRorateRight);
            if (e.isMouse && e.type == EventType.MouseDown) {
              if (e.mousePosition.x > mainStartScript.margineX+mainStartScript.fieldWidth*2 && e.mousePosition.x < mainStartScript.margineX+mainStartScript.fieldWidth*4) {
                if (e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY+mainStartScript.fieldHeight*2) {
                
                  mainMode = "Moment";
                
                  newRot = ((int)(target.transform.localEulerAngles.y / 90f))+1;
			
					        for (;newRot<0;newRot=newRot+4);
					        for (;newRot>=4;newRot=newRot-4);
                
                  EmptyPlace(editId, posX, posZ, rot);
                  
                  IzaberiMene = IsPosibblePlace(editId, posX, posZ, newRot);

                  if (IzaberiMene) {

                    rot = newRot;
                  }

                  ShowOwnShip(editId, posX, posZ, rot);
                  
                  FindPossibleMove();
                  
                  mainMode = "EditOk";
                }
              }
            }
          }
          
          
          if (possibleMove[2]) {
          
            GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowLeft);
            if (e.isMouse && e.type == EventType.MouseDown) {
              if (e.mousePosition.x > mainStartScript.margineX+mainStartScript.fieldWidth*4 && e.mousePosition.x < mainStartScript.margineX+mainStartScript.fieldWidth*6) {
                if (e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY+mainStartScript.fieldHeight*2) {
                
                  mainMode = "Moment";

                  EmptyPlace(editId, posX, posZ, rot);

                  // Bounds guard. IzaberiMene stays false for a move past the edge, so the ship
                  // stays put.
                  if (posX > 0) {

                    IzaberiMene = IsPosibblePlace(editId, posX-1, posZ, rot);
                  }

                  if (IzaberiMene) {

                    posX = posX-1;
                  }

                  ShowOwnShip(editId, posX, posZ, rot);
                  
                  FindPossibleMove();

                  mainMode = "EditOk";
                }
              }
            }
          }
          if (possibleMove[3]) {
          
            GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowRight);
            if (e.isMouse && e.type == EventType.MouseDown) {
              if (e.mousePosition.x > mainStartScript.margineX+mainStartScript.fieldWidth*6 && e.mousePosition.x < mainStartScript.margineX+mainStartScript.fieldWidth*8) {
                if (e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY+mainStartScript.fieldHeight*2) {
                
                  mainMode = "Moment";
                  
                  EmptyPlace(editId, posX, posZ, rot);

                  if (posX < 9) {

                    IzaberiMene = IsPosibblePlace(editId, posX+1, posZ, rot);
                  }

                  if (IzaberiMene) {

                    posX = posX+1;
                  }

                  ShowOwnShip(editId, posX, posZ, rot);
                  
                  FindPossibleMove();
                  
                  mainMode = "EditOk";
                }
              }
            }
          }
          
          if (possibleMove[4]) {
          
            GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*8, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowDown);
            if (e.isMouse && e.type == EventType.MouseDown) {
              if (e.mousePosition.x > mainStartScript.margineX+mainStartScript.fieldWidth*8 && e.mousePosition.x < mainStartScript.margineX+mainStartScript.fieldWidth*10) {
                if (e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY+mainStartScript.fieldHeight*2) {
                
                  mainMode = "Moment";
                  
                  EmptyPlace(editId, posX, posZ, rot);

                  if (posZ > 0) {

                    IzaberiMene = IsPosibblePlace(editId, posX, posZ-1, rot);
                  }

                  if (IzaberiMene) {

                    posZ = posZ-1;
                  }

                  ShowOwnShip(editId, posX, posZ, rot);
                  
                  FindPossibleMove();
                  
                  mainMode = "EditOk";
                }
              }
            }
          }
          
          if (possibleMove[5]) {
          
            GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*10, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowUp);
            if (e.isMouse && e.type == EventType.MouseDown) {
              if (e.mousePosition.x > mainStartScript.margineX+mainStartScript.fieldWidth*10 && e.mousePosition.x < mainStartScript.margineX+mainStartScript.fieldWidth*12) {
                if (e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY+mainStartScript.fieldHeight*2) {
                
                  mainMode = "Moment";
                  
                  EmptyPlace(editId, posX, posZ, rot);

                  if (posZ < 9) {

                    IzaberiMene = IsPosibblePlace(editId, posX, posZ+1, rot);
                  }

                  if (IzaberiMene) {

                    posZ = posZ+1;
                  }

                  ShowOwnShip(editId, posX, posZ, rot);
                  
                  FindPossibleMove();
                  
                  mainMode = "EditOk";
                }
              }
            }
          }
          
          // Only slots 7 to 9 have alternate models.
          if (possibleMove[6] && editId > 6) {

            GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*12, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aTransformShip);
            if (e.isMouse && e.type == EventType.MouseDown) {
              if (e.mousePosition.x > mainStartScript.margineX+mainStartScript.fieldWidth*12 && e.mousePosition.x < mainStartScript.margineX+mainStartScript.fieldWidth*14) {
                if (e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY+mainStartScript.fieldHeight*2) {
                
                  mainMode = "Moment";
                  
                  EmptyPlace(editId, posX, posZ, rot);
                  
                  // The old object is parked off board before the model changes, because
                  // ShowOwnShip moves only the object of the new model.
                  ownShips[ship].transform.localPosition = new Vector3(0,1000,0);
                  
                  if (ship == 10 || ship == 11) {
                  
                    ownShipsModel[editId] = ownShipsModel[editId]-3;
                  }
                  else if (ship == 7 || ship == 8) {
                  
                    ownShipsModel[editId] = ownShipsModel[editId]+3;
                  }
                  else if (ship == 9) {
                  
                    ownShipsModel[editId] = 12;
                  }
                  else if (ship > 11) {
                  
                    ownShipsModel[editId] = ownShipsModel[editId]+1;

                    if (ownShipsModel[editId] == 16) {
                    
                      ownShipsModel[editId] = 9;
                    }
                  }
                  
                  // The new model is tested at the same anchor and rotation. Its cells differ, so
                  // the neighbour rule can reject it.
                  IzaberiMene = IsPosibblePlace(editId, posX, posZ, rot);

                  // On rejection the slot keeps its old model, and ShowOwnShip brings the old
                  // object back from height 1000.
                  if (!IzaberiMene) {
                  
                    ownShipsModel[editId] = ship;
                  }
                  
                  ShowOwnShip(editId, posX, posZ, rot);
                  
                  // target follows the new object so the rotate buttons read its yaw.
                  target = ownShips[ownShipsModel[editId]];
                  
                  FindPossibleMove();
                  
                  mainMode = "EditOk";
                }
              }
            }
          }
          
  			  // Leaving edit returns to Options with the placement as it now stands.
  			  if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {
  				  
            mainMode = "Options";
  			  }
      }
      else if (mainMode == "PreEdit") {
      
        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*14, mainStartScript.fieldHeight*2), aButtonEmpty);
           
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "Select a SHIP...", mainStartScript.mainStyle);

        if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {

          // Changes editId before returning to Options. Below 9 it adds 2, 9 becomes 10, 10 and 11
          // subtract 2, and from 12 it counts up with 16 wrapping to 0. From 1 it becomes 3.
          if (editId < 9) {
          
            editId = editId+2;
          }
          else if (editId == 9) {
          
            editId = 10;
          }
          else if (editId < 12) {
          
            editId = editId-2;
          }
          else {
          
            editId = editId+1;

            if (editId == 16) {
            
              editId = 0;
            }
          }
          
          mainMode = "Options";
        }
      }
      else if (mainMode == "Opponent") {

        // Swings the camera to the own board and starts the opponent's bomb flight. placeX and
        // placeZ must already hold the target.
        mainMode = "CameraToOwnArea";

        MoveCamera ();

        mainMode = "FireOpponent";
      }
      else if (mainMode == "FireOpponent") {

        // Sound effects toggle. Its icon index is soundFxOk, and the choice is saved in
        // PlayerPrefs.
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk], mainStartScript.mainStyle)) {
        
          if (mainStartScript.soundFxOk == 1) {

            mainStartScript.soundFxOk = 0;
          }
          else {

            mainStartScript.soundFxOk = 1;
          }
          PlayerPrefs.SetInt("soundFxOk", mainStartScript.soundFxOk);
        }
      
        // Shows the incoming target as a letter for x and a number for z, so (2,5) reads C - 5.
        if (placeX != -1 && placeZ != -1) {

          GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
          
          GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "ALERT! " + placeNameX[placeX].ToString() + " - " + placeZ.ToString(), mainStartScript.mainStyle);
        }

        // Resign asks for confirmation and returns to this mode through oldMode if the player says
        // No.
        if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack, mainStartScript.mainStyle)) {

          oldMode = mainMode;
          mainMode = "Resign";
        }
      }
      else if (mainMode == "IzaberiMetu") {
      
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk], mainStartScript.mainStyle)) {
        
          if (mainStartScript.soundFxOk == 1) {

            mainStartScript.soundFxOk = 0;
          }
          else {

            mainStartScript.soundFxOk = 1;
          }
          PlayerPrefs.SetInt("soundFxOk", mainStartScript.soundFxOk);
        }
        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "Select a PLACE...", mainStartScript.mainStyle);

        // Even values show the number and odd values show "...", so the display blinks once per
        // second. Even values below 6 show Hurry! instead: 8 shows 8, 7 shows "...", and 4 shows
        // Hurry!.
        if (moveTimer/2f == (int)(moveTimer/2f)) {

          moveString = moveTimer.ToString();
          
          if (moveTimer < 6) {
          
            moveString = "Hurry!";
          }
        }
        else {

          moveString = "...";
        }
        
        // The countdown sits in the lower right corner, drawn over its own background texture.
        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*17.5f, mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*2.5f+mainStartScript.margineX, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*18, mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*2.5f+mainStartScript.margineX, mainStartScript.fieldHeight*2), moveString, mainStartScript.mainStyle);

        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aCamera, mainStartScript.mainStyle)) {

          nextMode = mainMode;
          
          mainMode = "Camera";
        }
        
        if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack, mainStartScript.mainStyle)) {

          oldMode = mainMode;
          mainMode = "Resign";
        }
      }
      else if (mainMode == "PucajSada") {

        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk], mainStartScript.mainStyle)) {
        
          if (mainStartScript.soundFxOk == 1) {

            mainStartScript.soundFxOk = 0;
          }
          else {

            mainStartScript.soundFxOk = 1;
          }
          PlayerPrefs.SetInt("soundFxOk", mainStartScript.soundFxOk);
        }
        
        // Re-armed on every pass: fireAnimationId starts the flight at 0, and answerPogodak at -1
        // makes GetAnswer wait for a fresh reply.
        fireAnimationId = 0;
        
        mainLobbyScript.answerPogodak = -1;
        
        // With confirmation on, the target is shown and the player must press fire or cancel.
        // Otherwise the shot goes out at once.
        if (mainStartScript.confirmationId == 1) {

          GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
          
          GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "FIRE...", mainStartScript.mainStyle);
          
          if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*1, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*6, mainStartScript.fieldHeight*2), aButtonCancel, mainStartScript.mainStyle)) {
            mainMode = "IzaberiMetu";
          }
          
          GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*7.5f, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*5, mainStartScript.fieldHeight*2), aButtonEmpty);
          
          GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*8, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*4, mainStartScript.fieldHeight*2), "" + placeNameX[placeX] + " - " + placeZ.ToString(), mainStartScript.mainStyle);
          
          if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*13, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*6, mainStartScript.fieldHeight*2), aButtonFire, mainStartScript.mainStyle)) {

            // moveId counts the player's shots. SendMove is called only for opponentId 44 or
            // below.
            mainLobbyScript.moveId++;
            
            if (mainLobbyScript.opponentId <= 44) {
            
              mainLobbyScript.SendMove ();
            }
            
            if (mainStartScript.soundFxOk == 1) {
              mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[1]);
            }
            mainMode = "BombaLeti";
          }

          if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack, mainStartScript.mainStyle)) {

            oldMode = mainMode;
            mainMode = "Resign";
          }
        }
        else {
        
          mainLobbyScript.moveId++;
        
          if (mainLobbyScript.opponentId <= 44) {
          
            mainLobbyScript.SendMove ();
          }
          
          if (mainStartScript.soundFxOk == 1) {
            mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[0]);
          }
          mainMode = "BombaLeti";
        }
      }
      else if (mainMode == "WinnerPlayer") {

        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "You are the WINNER!", mainStartScript.mainStyle);
          
        if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack, mainStartScript.mainStyle)) {
          
          mainMode = "Menu";
          mainLobbyScript.ReturnFromRoom ();
        }
      }
      else if (mainMode == "WinnerOpponent") {

        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "You lost!", mainStartScript.mainStyle);
          
        if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack, mainStartScript.mainStyle)) {
          
					mainMode = "Menu";
					mainLobbyScript.ReturnFromRoom ();
        }
      }
      else if (mainMode == "Resign") {

        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*4, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*4, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), "You will lose this game!", mainStartScript.mainStyle);

        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*7, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*7, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), "Are you sure?", mainStartScript.mainStyle);

        // No returns to the mode saved when Resign opened. Yes concedes the match.
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*1, mainStartScript.margineY+mainStartScript.fieldHeight*10, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonNo, mainStartScript.mainStyle)) {
          
          mainMode = oldMode;
        }
        
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*11, mainStartScript.margineY+mainStartScript.fieldHeight*10, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonYes, mainStartScript.mainStyle)) {
          
					mainLobbyScript.winnerMessage = "Opponent left this duel! You won!";
					OpponentIsWinner();
        }
      }
      else if (mainMode == "BombaLeti" || mainMode == "Explosion" || mainMode == "OpponentExplosion" || mainMode == "CameraInGameAnimation") {
        // The target label shows only while the player's own bomb is in flight or exploding.
        if (mainMode == "BombaLeti" || mainMode == "Explosion") {
          
          if (placeX != -1 && placeZ != -1) {

            GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
            
            GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "TARGET: " + placeNameX[placeX].ToString() + " - " + placeZ.ToString(), mainStartScript.mainStyle);
          }
        }
				if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk], mainStartScript.mainStyle)) {
        
          if (mainStartScript.soundFxOk == 1) {

            mainStartScript.soundFxOk = 0;
          }
          else {

            mainStartScript.soundFxOk = 1;
          }
          PlayerPrefs.SetInt("soundFxOk", mainStartScript.soundFxOk);
        }
      }
      else if (mainMode == "Cancel") {
      
        // Leaving during setup also counts as a loss. No returns to Options.
        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*4, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*4, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), "You will lose this game!", mainStartScript.mainStyle);

        GUI.DrawTexture(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*7, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
        
        GUI.Box(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*7, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), "Are you sure?", mainStartScript.mainStyle);

        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*1, mainStartScript.margineY+mainStartScript.fieldHeight*10, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonNo, mainStartScript.mainStyle)) {
          
          mainMode = "Options";
        }
        
        if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*11, mainStartScript.margineY+mainStartScript.fieldHeight*10, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonYes, mainStartScript.mainStyle)) {
          
					mainLobbyScript.winnerMessage = "Opponent left this duel! You won!";
					OpponentIsWinner();
        }
      }
    }
    
    // Checked outside the main block, because PlayAgain is excluded there. The camera can still be
    // adjusted, and either back button leaves the room.
    if (mainMode == "PlayAgain") {

      if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aCamera, mainStartScript.mainStyle)) {

        nextMode = mainMode;
        
        mainMode = "Camera";
      }

      if (GUI.Button(new Rect(mainStartScript.margineX+mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonBack, mainStartScript.mainStyle)) {
        mainMode = "Menu";
        mainLobbyScript.ReturnFromRoom ();
      }
      
      if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX-mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack, mainStartScript.mainStyle)) {
        mainMode = "Menu";
        mainLobbyScript.ReturnFromRoom ();
      }
    }
  }
  
  /// <summary>
  /// Starts a one-second tick. ChangeMoveTimer calls ChangeTimer again after each tick, so the
  /// countdown chains itself while IzaberiMetu lasts and stops on its own afterwards.
  /// </summary>
  public void ChangeTimer () {
  
    StartCoroutine (ChangeMoveTimer());
  }
  
  /// <summary>
  /// The mode is checked after the wait, so a shot chosen within the second ends the chain without
  /// a further decrement.
  /// </summary>
  IEnumerator ChangeMoveTimer () {

    yield return new WaitForSeconds(1);

    if (mainMode == "IzaberiMetu") {
    
      moveTimer = moveTimer-1;
      ChangeTimer ();
    }
  }
  
  /// <summary>
  /// Moves the camera between boards by the vector from the opponent board to the own board,
  /// keeping its yaw. In CameraToOwnArea it moves only from the opponent side, where x is below 0;
  /// in any other mode it moves only from the own side.
  /// </summary>
  public void MoveCamera () {
  
    if (mainMode == "CameraToOwnArea") {
    
      if (mainStartScript.mainCamera.gameObject.transform.position.x < 0f) {
      
        CameraAnimation(mainStartScript.mainCamera.gameObject.transform.position.x + (ownAreaObject.transform.position.x - opponentAreaObject.transform.position.x), mainStartScript.mainCamera.gameObject.transform.position.z + (ownAreaObject.transform.position.z - opponentAreaObject.transform.position.z), mainStartScript.mainCamera.gameObject.transform.eulerAngles.y);
      }
    }
    else {
    
      if (mainStartScript.mainCamera.gameObject.transform.position.x > 0f) {
      
        CameraAnimation(mainStartScript.mainCamera.gameObject.transform.position.x - (ownAreaObject.transform.position.x - opponentAreaObject.transform.position.x), mainStartScript.mainCamera.gameObject.transform.position.z - (ownAreaObject.transform.position.z - opponentAreaObject.transform.position.z), mainStartScript.mainCamera.gameObject.transform.eulerAngles.y);
      }
    }
  }

  /// <summary>
  /// Chooses the target of the locally resolved opponent and starts its bomb. Untried neighbours of
  /// hits (8) come first: one is picked at random by counting them in x-major order. With three
  /// candidates, a randomId of 1 takes the second one met, which becomes 7. Without candidates,
  /// NewSmartMove picks. The sound is chosen from ownArea before the shot lands.
  /// </summary>
  void SmartOpponent () {
  
    nrField = 0;
    
    for (int x=0;x<=9;x++) {
      
      for (int z=0;z<=9;z++) {
      
        if (currentArrea[x,z] == 8) {
          nrField = nrField+1;
        }
      }
    }
    
    if (nrField > 0) {
    
      // Random.Range with integers excludes the upper bound, so randomId is a valid candidate
      // index from 0 to nrField-1.
      randomId = Random.Range(0, nrField);
      
      nrField = 0;
      
      for (int x=0;x<=9;x++) {
      
        for (int z=0;z<=9;z++) {
        
          if (currentArrea[x,z] == 8) {
          
            if (randomId == nrField) {

              placeX = x;
              placeZ = z;
              currentArrea[x,z] = 7;
            }
            nrField = nrField+1;
          }
        }
      }
    }
    else {
    
      NewSmartMove();
    }
    mainLobbyScript.opponentMoveId = mainLobbyScript.opponentMoveId+1;

    fireAnimationId = 0;
    mainMode = "FireOpponent";
    
    if (mainStartScript.soundFxOk == 1) {
    
      if (ownArea[placeX,placeZ] == 0) {

        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[0]);
      }
      else {

        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[1]);
      }
    }
  }
  
  
  /// <summary>
  /// Picks a cell in the largest connected patch of untried (0) cells. It labels patches with a
  /// flood fill, compares their sizes, keeps the first largest, and picks one of its cells at
  /// random. With column x=5 fully tried, the patch x 0 to 4 (50 cells) gets label 1 and beats x 6
  /// to 9 (40 cells). If the largest patch has only one cell, every untried cell becomes a
  /// candidate instead.
  /// </summary>
  void NewSmartMove() {

    for (int x=0;x<=9;x++) {

      for(int z=0;z<=9;z++) {

        smartArray[x,z] = 0;
      }
    }

    maxNrOfFields = 0;
    id = 0;

    for (int x=0;x<=9;x++) {

      for(int z=0;z<=9;z++)
      {
        // A new label starts at each untried cell that is not yet in a patch.
        if (smartArray[x,z] == 0 && currentArrea[x,z] == 0) {

          id = id+1;
          nrOfFields = 1;
          smartArray[x,z] = id;
          isOkPos = false;

          // Each pass rescans the board and adds any untried, unlabelled cell that has an edge
          // neighbour already in this patch. A pass with no additions sets isOkPos and ends the
          // loop.
          while (isOkPos == false) {

            isOkPos = true;

            for (int newX=0;newX<=9;newX++) {

              for(int newZ=0;newZ<=9;newZ++) {

                if (smartArray[newX,newZ] == 0 && currentArrea[newX,newZ] == 0) {

                  if (newX > 0) {

                    if (smartArray[newX-1,newZ] == id) {

                      isOkPos = false;
                      smartArray[newX,newZ] = id;
                      nrOfFields = nrOfFields+1;
                    }
                  }
                  if (newX < 9) {

                    if (smartArray[newX+1,newZ] == id && smartArray[newX,newZ] == 0) {

                      isOkPos = false;
                      smartArray[newX,newZ] = id;
                      nrOfFields = nrOfFields+1;
                    }
                  }
                  if (newZ > 0) {

                    if (smartArray[newX,newZ-1] == id && smartArray[newX,newZ] == 0) {

                      isOkPos = false;
                      smartArray[newX,newZ] = id;
                      nrOfFields = nrOfFields+1;
                    }
                  }
                  if (newZ < 9) {

                    if (smartArray[newX,newZ+1] == id && smartArray[newX,newZ] == 0) {

                      isOkPos = false;
                      smartArray[newX,newZ] = id;
                      nrOfFields = nrOfFields+1;
                    }
                  }
                }
              }
            }
          }

          // The comparison is strict, so on equal sizes the patch found first in scan order wins.
          if (nrOfFields > maxNrOfFields) {
          
            maxNrOfFields = nrOfFields;
            targetValue = id;
          }
        }
      }
    }
    // All patches are single cells, so picking by patch would favour label 1. Every untried cell
    // is relabelled 1 and counted instead.
    if (maxNrOfFields == 1) {

      for (int x=0;x<=9;x++) {

        for (int z=0;z<=9;z++) {

          smartArray[x,z] = 0;
        }
      }
      maxNrOfFields = 0;
      targetValue = 1;

      for (int x=0;x<=9;x++) {

        for (int z=0;z<=9;z++) {

          if (currentArrea[x,z] == 0) {

            smartArray[x,z] = targetValue;
            maxNrOfFields = maxNrOfFields+1;
          }
        }
      }
    }

    // Collects the cells of the chosen patch in scan order for the random pick below.
    smartValuesX = new int[maxNrOfFields];
    smartValuesZ = new int[maxNrOfFields];
    nrOfFields = 0;

    for (int x=0;x<=9;x++) {

      for (int z=0;z<=9;z++) {

        if (smartArray[x,z] == targetValue && currentArrea[x,z] == 0) {

          smartValuesX[nrOfFields] = x;
          smartValuesZ[nrOfFields] = z;
          nrOfFields = nrOfFields+1;
        }
      }
    }

    // Integer Random.Range excludes maxNrOfFields, so finishedValue always indexes a collected
    // cell.
    finishedValue = Random.Range(0, maxNrOfFields);
    
    placeX = smartValuesX[finishedValue];
    placeZ = smartValuesZ[finishedValue];

  }
  
  /// <summary>
  /// Starts the opponent's shot at whatever placeX and placeZ hold, after moving the camera to the
  /// own board. The sound depends on whether that cell is still ship in ownArea.
  /// </summary>
  public void NewOpponentMoveReceived () {
  
    fireAnimationId = 0;
    mainMode = "CameraToOwnArea";

    MoveCamera ();
    
    if (mainStartScript.soundFxOk == 1) {
    
      if (ownArea[placeX,placeZ] == 0) {

        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[0]);
      }
      else {

        mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[1]);
      }
    }

    mainMode = "FireOpponent";
  }
  
  /// <summary>
  /// Starts OpponentFire as a coroutine. The shot happens only if mainMode is Waiting when the
  /// delay ends.
  /// </summary>
  public void OpponentMoveNow () {

    StartCoroutine (OpponentFire());
  }

  /// <summary>
  /// A 2-second pause before the computer shoots, so the previous result stays visible. It shoots
  /// only if the match still waits for it.
  /// </summary>
  IEnumerator OpponentFire () {

    yield return new WaitForSeconds(2);
    
    if (mainMode == "Waiting") {
      SmartOpponent();
    }
  }
  
  /// <summary>
  /// Despite the name, the camera jumps at once. With cameraPos 4 the top view is kept, and only
  /// the board is chosen, by the sign of the requested x. Otherwise the camera goes to the given x
  /// and z at height 6, pitch 45 and the given yaw. In Menu nothing moves.
  /// </summary>
  void CameraAnimation (float cameraNewEndX, float cameraNewEndZ, float cameraNewEndRotY) {
  
    if (mainMode != "Menu") {
      if (mainStartScript.cameraPos == 4) {

        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(90, 0, 0);
        
        if (cameraNewEndX > 0f) {

          mainStartScript.mainCamera.gameObject.transform.position = new Vector3(ownAreaObject.transform.position.x+5f, 6, ownAreaObject.transform.position.z+5f);
        } 
        else {

          mainStartScript.mainCamera.gameObject.transform.position = new Vector3(opponentAreaObject.transform.position.x+5f, 6, opponentAreaObject.transform.position.z+5f);
        }
      }
      else {

        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45, cameraNewEndRotY, 0);
        mainStartScript.mainCamera.gameObject.transform.position = new Vector3(cameraNewEndX, 6, cameraNewEndZ);
      }
    }
  }
}
