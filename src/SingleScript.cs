/*
 * Runs a single-player round of a ship-sinking game on two 10 by 10 boards, driven by the string
 * mainMode. OnGUI draws the buttons for the current mode and switches modes on clicks, while
 * FixedUpdate advances camera slides, shell flights, explosions and win animations tick by tick
 * and then hands over to the next mode. PrepareNewGame resets both boards and places all ten ships
 * of each side at random, using the same fit test as the edit buttons; it relies on Start having
 * built the shape tables and the cell marker maps. Player shots are resolved against opponentArea
 * and the transforms of the hidden opponent ships, while the computer's shots come from
 * SmartOpponent, which keeps what it knows of the player's board in currentArrea. Both sides share
 * placeX and placeZ as the cell under fire and fireAnimationId as the tick counter of whatever is
 * animating.
 */
using UnityEngine;
using System.Collections;

public class SingleScript : MonoBehaviour {
    /// <summary>
    /// StartScript is read from this object once in Start. OnGUI also starts and stops this
    /// object's AudioSource when the music button is pressed.
    /// </summary>
    public GameObject StartObject;
    StartScript mainStartScript;
    /// <summary>
    /// Current state of the game. FixedUpdate and OnGUI both branch on its exact string, so a new
    /// state has to be handled in both places; a value that neither handles leaves only the sound
    /// button drawn and nothing animating. While it is "Menu", OnGUI draws nothing and FixedUpdate
    /// only clears the input latches.
    /// </summary>
    public string mainMode = "Menu";
    /// <summary>
    /// Mode to return to. CameraAnimation stores it on every call and restores it when a
    /// camera-screen slide ends, and the No answer of Resign restores it. Because each
    /// CameraAnimation call overwrites it, it holds only the mode that was current when the last
    /// slide began.
    /// </summary>
    public string oldMode = "Menu";
    /// <summary>
    /// Mode that follows a hand-over. The end of CameraInGameAnimation and of both explosion states
    /// switch to it, and GameCamera's back buttons return to it. Fire and FireOpponent set it when
    /// the shell lands, and whether the shot hit decides whose turn comes next.
    /// </summary>
    public string nextMode = "Menu";
    /// <summary>
    /// Mode saved when the Android back key opens the BackToOptions question. The No answer returns
    /// to it only while the countdown has not finished.
    /// </summary>
    string backMode = "";
    /// <summary>
    /// Text shown in the two boxes of the Camera screen. It is set by the very first new game and
    /// cleared when the camera screen is opened from Options.
    /// </summary>
    string mainMessage = "";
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
    /// Camera slide state filled by CameraAnimation. animId counts FixedUpdate ticks up to 90,
    /// endX, endZ and endRotY hold the target, and stepX, stepZ and stepRotY hold the per-tick
    /// increment, so every slide takes 90 ticks whatever its length.
    /// </summary>
    int animId;
    float endX;
    float endZ;
    float stepX;
    float stepZ;
    float endRotX;
    float endRotY;
    float stepRotX;
    float stepRotY;

    public string isMouseDown = "no";
    /// <summary>
    /// Slot (0 to 9) of the own ship being edited. FindPossibleMove and the EditOk toolbar act only
    /// when it is in that range, and a tap on a ship in edit mode sets it to that ship's slot.
    /// </summary>
    public int editId = 0;

    /// <summary>
    /// Names of the 16 own ship objects, indexed like ownShips. A tapped ship's root name is
    /// compared against shipNames[ownShipsModel[slot]] to find which slot it belongs to.
    /// </summary>
    string[] shipNames;

     /// <summary>
     /// On Android this is true whenever the number of touches is not exactly one, which keeps a
     /// multi-finger gesture from selecting a ship. On other platforms it keeps its last value.
     /// </summary>
     public bool touchDoubleMode = false; 
    // A tap or the back key holds for one frame. Update keeps it until the next FixedUpdate tick,
    // since a frame may run no tick, or several.
    bool fire1Down = false;
    bool escapeDown = false;

    /// <summary>
    /// Board roots. Camera targets, shell paths and winner formations are all offsets from these
    /// two transforms, and MoveCamera shifts the camera by the difference between them.
    /// </summary>
    public GameObject ownAreaObject;
    public GameObject opponentAreaObject;
    /// <summary>
    /// For each of the ten ship slots, the shape index in use: it is the row of rasporedBrodaX/Z
    /// and the index into ownShips or opponentShips. Slots start as 0 to 9; when modeId is 1, slots
    /// 7 and 8 may take 10 or 11 and slot 9 may take 12 to 15, and the transform button in edit
    /// mode can change them.
    /// </summary>
    int[] ownShipsModel = new int[10];
    int[] opponentShipsModel = new int[10];
    /// <summary>
    /// All 16 ship objects, one per shape index. Only the ten chosen by ownShipsModel are put on
    /// the board; the others stay parked at height 1000.
    /// </summary>
    public GameObject[] ownShips; // create 16
    /// <summary>
    /// Root object, tagged Player, of the ship last tapped in edit mode. The rotate buttons read
    /// its yaw, which is why the transform button reassigns it to the new shape's object.
    /// </summary>
    GameObject target;
    public GameObject[] opponentShips; // create 16
    /// <summary>
    /// Occupancy of the player's board, indexed [x,z]. ShowOwnShip writes 1 on each ship cell,
    /// EmptyPlace writes 0, and a hit lowers the cell by one. IsPosibblePlace reads this grid, so a
    /// ship that is being moved must be cleared from it first or it blocks itself.
    /// </summary>
    int[,] ownArea; // [10,10]
    /// <summary>
    /// The same grid for the opponent's board. A player shot decides between water and ship from
    /// this grid.
    /// </summary>
    int[,] opponentArea; // [10,10]
    /// <summary>
    /// The computer's record of the player's board: 0 unknown, 7 shot or ruled out, 8 an unshot
    /// side neighbour of a hit and next in line, 9 a hit on a ship not yet sunk. SmartOpponent
    /// shoots at 8s first, and NewSmartMove chooses among 0s.
    /// </summary>
    int[,]currentArrea;
    /// <summary>
    /// Cell offsets for each shape. The row is the shape index, the column is rot*4 plus the cell
    /// number, and the same position in rasporedBrodaZ gives the z offset; -99 marks a cell the
    /// shape does not use. Shape 4 at rotation 1 reads columns 4 to 7, giving x offsets 0,1 and z
    /// offsets 0,0, so an anchor at (2,3) covers (2,3) and (3,3).
    /// </summary>
    int[,] rasporedBrodaX; // [16,16]
    int[,] rasporedBrodaZ = new int[16,16];
    /// <summary>
    /// Column 0 counts the cells still afloat for each slot: a slot at 0 is sunk, and all ten at 0
    /// ends the game. PrepareNewGame replaces both arrays with 10 by 9 ones, and the Start button
    /// writes the x,z pairs of each own ship's cells into ownShipsStatus columns 1 to 8.
    /// </summary>
    int[,] ownShipsStatus = new int[10,5];
    int[,] opponentShipsStatus = new int[10,9];
    int firstId;
    /// <summary>
    /// Shots resolved so far, raised at the end of every explosion that does not end the game. At
    /// 0, with the opponent about to fire, CameraInGameAnimation leaves the camera where
    /// PrepareNewGame placed it, near the player's board.
    /// </summary>
    int moveId;
    /// <summary>
    /// Countdown step shown as now321[startId]. The Start button sets it to 3, Wait1 lowers it once
    /// a second, and the game begins when it reaches 0.
    /// </summary>
    int startId = 3;

    /// <summary>
    /// Edit flags filled by FindPossibleMove: 0 rotate left, 1 rotate right, 2 x-1, 3 x+1, 4 z-1, 5
    /// z+1, 6 change shape. OnGUI draws and accepts only the buttons whose flag is true; index 7 is
    /// only ever cleared.
    /// </summary>
    public bool[] possibleMove = new bool[8];
    /// <summary>
    /// Moved between local heights 0.01 and -0.51. CameraAnimation lowers it before a slide in the
    /// camera screens, the end of every slide and the Start button raise it, and PrepareNewGame
    /// leaves it lowered.
    /// </summary>
    public GameObject ownPlaces;
    /// <summary>
    /// Marker objects for each cell of each board, found by name in Start. A shown marker means the
    /// cell has been shot or ruled out, and FirePlayer refuses any cell whose opponent marker is
    /// already active.
    /// </summary>
    GameObject[,]ownAfterFields = new GameObject[10,10];
    GameObject[,] opponentAfterFields = new GameObject[10,10];
    /// <summary>
    /// Letters used for x in the cell labels, so placeX 2 with placeZ 5 shows as "C - 5".
    /// </summary>
    string[] placeNameX;
    /// <summary>
    /// Cell under fire for whichever side is shooting. A tap in FirePlayer or
    /// SmartOpponent/NewSmartMove sets it, and the flight, the landing and the on-screen labels
    /// read it.
    /// </summary>
    int placeX;
    int placeZ;
    /// <summary>
    /// Becomes "Yes" when the countdown ends. From then on, the No answer in BackToOptions ends the
    /// game as a loss instead of going back.
    /// </summary>
    string isStarted = "No";
    /// <summary>
    /// Tick counter shared by the shell flight (100 ticks), the sinking shell after landing (50)
    /// and the winner animations (200). Each state resets it before handing over.
    /// </summary>
    int fireAnimationId;
    public GameObject bomb;
    public Transform[] effectObj; // 0-5 bomb - 10-13 injured - 15-19 destroyed - 21 explosion - 22 fire
    /// <summary>
    /// Landing effect spawned when a shell lands. It is destroyed when the explosion state that
    /// follows finishes.
    /// </summary>
    Transform nowEffectObj;
    int effectId;
    /// <summary>
    /// Parent of every spawned effect, so a new game and the winner setups can remove them all by
    /// destroying its children. Hit explosions are named "InjOpp" or "InjOwn" plus the slot number
    /// so that a sinking can find and replace them.
    /// </summary>
    public Transform newInstantiate;
    public Transform ownAfterObject;
    public Transform opponentAfterObject;
    int audioId;   
     /// <summary>
     /// Slot hit by the shell that just landed, or -1 for none. FixedUpdate resets it on every tick
     /// of the shooting states before it looks for the ship under placeX, placeZ.
     /// </summary>
     int injuredId = -1; 
    
    Event e;
    Ray ray;
    RaycastHit hit; 
    
    /// <summary>
    /// Scan directions, +1 or -1, for the easy computer's search outward from a cell it already
    /// knows. Each call may flip them, and they carry over from one call to the next.
    /// </summary>
    int smerX = 1;
    int smerZ = 1;
    /// <summary>
    /// Region labels written by NewSmartMove's flood fill; 0 means the cell has not been labelled
    /// yet.
    /// </summary>
    int[,] smartArray = new int[10,10];    
    /// <summary>
    /// Used by SmartOpponent to count the pending 8s and to choose one of them at random.
    /// </summary>
    int nrField;
    int randomId;
    bool isOkPos;
    /// <summary>
    /// Working values of NewSmartMove: newX and newZ are the scanned cell, nrOfFields is the size
    /// of the region being filled, maxNrOfFields and targetValue are the largest region and its
    /// label, smartValuesX/Z hold that region's cells, and finishedValue is the random index into
    /// them.
    /// </summary>
    int newX;
    int newZ;
    int id;
    int[] smartValuesX;
    int[] smartValuesZ;
    int nrOfFields;
    int maxNrOfFields;
    int targetValue;
    int finishedValue;
    
    /// <summary>
    /// Runs once before any game. It caches the StartScript, builds the label and shape tables,
    /// parks all 32 ship objects and maps the marker objects to their cells, and PrepareNewGame and
    /// the edit code read all of these.
    /// </summary>
    void Start () {
        mainMode = "Menu";
        
        mainStartScript = StartObject.GetComponent<StartScript>();

        placeNameX = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
        // Rows 0 to 3 use one cell in every rotation, rows 4 to 6 use two, rows 7 and 8 use three,
        // and row 9 uses four in a straight line; for row 9 at rotation 0 the z offsets are
        // 0,1,2,3. Rows 10 and 11 hold three cells and rows 12 to 15 hold four, not in a line, so
        // the replacement shapes keep the cell count of the slot they stand in for.
        rasporedBrodaX = new int[,] { { 0, -99, -99, -99, // 0
                0, -99, -99, -99,
                0, -99, -99, -99,
                0, -99, -99, -99 },
            { 0, -99, -99, -99, // 1
                0, -99, -99, -99,
                0, -99, -99, -99,
                0, -99, -99, -99 },
            { 0, -99, -99, -99, // 2
                0, -99, -99, -99,
                0, -99, -99, -99,
                0, -99, -99, -99 },
            { 0, -99, -99, -99, // 3
                0, -99, -99, -99,
                0, -99, -99, -99,
                0, -99, -99, -99 },
            { 0, 0, -99, -99, // 4
                0, 1, -99, -99,
                0, 0, -99, -99,
                0, -1, -99, -99 },
            { 0, 0, -99, -99, // 5
                0, 1, -99, -99,
                0, 0, -99, -99,
                0, -1, -99, -99 },
            { 0, 0, -99, -99, // 6
                0, 1, -99, -99,
                0, 0, -99, -99,
                0, -1, -99, -99 },
            { 0, 0, 0, -99, // 7
                0, 1, 2, -99,
                0, 0, 0, -99,
                0, -1, -2, -99 },
            { 0, 0, 0, -99, // 8
                0, 1, 2, -99,
                0, 0, 0, -99,
                0, -1, -2, -99 },
            { 0, 0, 0, 0, // 9
                0, 1, 2, 3,
                0, 0, 0, 0,
                0, -1, -2, -3 },
            { 0, 0, 1, -99, // 10
                0, 1, 1, -99,
                0, 0, -1, -99,
                0, -1, -1, -99 },
            { 0, 0, 1, -99, // 11
                0, 1, 1, -99,
                0, 0, -1, -99,
                0, -1, -1, -99 },
            { 0, 0, 0, 1, // 12
                0, 1, 2, 1,
                0, 0, 0, -1,
                0, -1, -2, -1 },
            { 0, 0, 0, 1, // 13
                0, 1, 2, 2,
                0, 0, 0, -1,
                0, -1, -2, -2 },
            { 0, 0, 1, 1, // 14
                0, 1, 0, 1,
                0, 0, -1, -1,
                0, -1, 0, -1 },
            { 0, 0, 1, 1, // 15
                0, 1, 1, 2,
                0, 0, -1, -1,
                0, -1, -1, -2 } };
        rasporedBrodaZ = new int[,] { { 0, -99, -99, -99,   // 0
                0, -99, -99, -99,
                0, -99, -99, -99,
                0, -99, -99, -99 },
            { 0, -99, -99, -99, // 1
                0, -99, -99, -99,
                0, -99, -99, -99,
                0, -99, -99, -99 },
            { 0, -99, -99, -99, // 2
                0, -99, -99, -99,
                0, -99, -99, -99,
                0, -99, -99, -99 },
            { 0, -99, -99, -99, // 3
                0, -99, -99, -99,
                0, -99, -99, -99,
                0, -99, -99, -99 },
            { 0, 1, -99, -99, // 4
                0, 0, -99, -99,
                0, -1, -99, -99,
                0, 0, -99, -99 },
            { 0, 1, -99, -99, // 5
                0, 0, -99, -99,
                0, -1, -99, -99,
                0, 0, -99, -99 },
            { 0, 1, -99, -99, // 6
                0, 0, -99, -99,
                0, -1, -99, -99,
                0, 0, -99, -99 },
            { 0, 1, 2, -99, // 7
                0, 0, 0, -99,
                0, -1, -2, -99,
                0, 0, 0, -99 },
            { 0, 1, 2, -99, // 8
                0, 0, 0, -99,
                0, -1, -2, -99,
                0, 0, 0, -99 },
            { 0, 1, 2, 3, // 9
                0, 0, 0, 0,
                0, -1, -2, -3,
                0, 0, 0, 0 },
            { 0, 1, 1, -99, // 10
                0, 0, -1, -99,
                0, -1, -1, -99,
                0, 0, 1, -99 },
            { 0, 1, 1, -99, // 11
                0, 0, -1, -99,
                0, -1, -1, -99,
                0, 0, 1, -99 },
            { 0, 1, 2, 1, // 12
                0, 0, 0, -1,
                0, -1, -2, -1,
                0, 0, 0, 1 },
            { 0, 1, 2, 2, // 13
                0, 0, 0, -1,
                0, -1, -2, -2,
                0, 0, 0, 1 },
            { 0, 1, 0, 1, // 14
                0, 0, -1, -1,
                0, -1, 0, -1,
                0, 0, 1, 1 },
            { 0, 1, 1, 2, // 15
                0, 0, -1, -1,
                0, -1, -1, -2,
                0, 0, 1, 1 } };

        // Every ship object starts parked at height 1000, off both boards, until a placement moves
        // it. The own ship names are stored so taps can be matched to slots.
        shipNames = new string[16];
        for (int i=0;i<16;i++){
            ownShips[i].transform.localPosition = new Vector3(0,1000,0);
            shipNames[i] = ownShips[i].name;
            opponentShips[i].transform.localPosition = new Vector3(0,1000,0);
        }
        
        currentArrea = new int[10,10];
        // Marker children are keyed by the digits at name positions 6 and 8, so a child with '3'
        // at index 6 and '7' at index 8 becomes the marker of cell [3,7]. A name without single
        // digits at those positions makes int.Parse throw.
        foreach(Transform child in ownAfterObject){
            int x = int.Parse(child.gameObject.name.Substring(6,1));
            int z = int.Parse(child.gameObject.name.Substring(8,1));
            ownAfterFields[x,z] = child.gameObject;
        }        
        foreach(Transform child in opponentAfterObject){
            int x = int.Parse(child.gameObject.name.Substring(6,1));
            int z = int.Parse(child.gameObject.name.Substring(8,1));
            opponentAfterFields[x,z] = child.gameObject;
        }
    }

    /// <summary>
    /// Resets everything a round uses and places both fleets at random. It ends in Camera the first
    /// time it ever runs, which is remembered through PlayerPrefs, and in Options every time after
    /// that.
    /// </summary>
    public void PrepareNewGame(){
        mainMode = "Prepare";
        isStarted = "No";
        fireAnimationId=0;
        // All markers are hidden and all spawned effects destroyed, so nothing from the previous
        // round stays visible.
        for (int i = 0; i <= 9; i++) {
            for (int j = 0; j <= 9; j++) {
                ownAfterFields[i,j].SetActive(false);
                opponentAfterFields [i, j].SetActive (false);
            }
        }
        // Destroy takes effect at the end of the frame, so removing children while iterating over
        // newInstantiate does not disturb the loop.
        foreach(Transform child in newInstantiate){
            Destroy(child.gameObject);
        }
        
        // New grids, so both boards start as water before the random placement marks the ships.
        ownArea = new int[10,10];
        opponentArea = new int[10,10];
        target = null;
        for(int i=0;i<8;i++){
            possibleMove[i]=false;
        }
        //display empty areas
        ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);
        mainStartScript.mainCamera.fieldOfView = mainStartScript.fieldOfView;
        // The method leaves it lowered at -0.51 until a camera slide ends or the Start button
        // raises it.
        ownPlaces.transform.localPosition = new Vector3(25,-0.51f,0);
        //set camera
        switch(mainStartScript.cameraPos){
            // cameraPos picks one of five views, each relative to ownAreaObject: 0 from the -x
            // side facing +x (yaw 90), 1 from +x (yaw 270), 2 from -z (yaw 0), 3 from +z (yaw
            // 180), all at height 6 with pitch 45; 4 looks straight down over offset (5,5). Any
            // other value falls back to view 2.
            case 0: mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(-3,6,5); mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,90,0);break;
            case 1: mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(13,6,5); mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,270,0);break;
            case 2: mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,-3); mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);break;
            case 3: mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,13); mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,180,0);break;
            case 4: mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,5); mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(90,0,0);break;
            default: mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,-3); mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0); break;            
        }            
        
        // Own fleet first, then the opponent's. Each clears its own grid, so the order between
        // them does not matter.
        RandomAllOwn();
        RandomAllOpponent();
        
        // Column 0 holds the number of cells of each slot: four ones, three twos, two threes and
        // one four, matching the shapes the slots receive. The other columns start at -9.
        ownShipsStatus = new int[,] {{1,-9,-9,-9,-9,-9,-9,-9,-9}, // 000
                                {1,-9,-9,-9,-9,-9,-9,-9,-9}, // 001
                                {1,-9,-9,-9,-9,-9,-9,-9,-9}, // 002
                                {1,-9,-9,-9,-9,-9,-9,-9,-9}, // 003
                                {2,-9,-9,-9,-9,-9,-9,-9,-9}, // 004
                                {2,-9,-9,-9,-9,-9,-9,-9,-9}, // 005
                                {2,-9,-9,-9,-9,-9,-9,-9,-9}, // 006
                                {3,-9,-9,-9,-9,-9,-9,-9,-9}, // 007
                                {3,-9,-9,-9,-9,-9,-9,-9,-9}, // 008
                                {4,-9,-9,-9,-9,-9,-9,-9,-9} }; // 009
        opponentShipsStatus = new int[,] {{1,-9,-9,-9,-9,-9,-9,-9,-9}, // 000
                                {1,-9,-9,-9,-9,-9,-9,-9,-9}, // 001
                                {1,-9,-9,-9,-9,-9,-9,-9,-9}, // 002
                                {1,-9,-9,-9,-9,-9,-9,-9,-9}, // 003
                                {2,-9,-9,-9,-9,-9,-9,-9,-9}, // 004
                                {2,-9,-9,-9,-9,-9,-9,-9,-9}, // 005
                                {2,-9,-9,-9,-9,-9,-9,-9,-9}, // 006
                                {3,-9,-9,-9,-9,-9,-9,-9,-9}, // 007
                                {3,-9,-9,-9,-9,-9,-9,-9,-9}, // 008
                                {4,-9,-9,-9,-9,-9,-9,-9,-9} }; // 009
         
        // currentArrea starts entirely unknown, so the computer's first shots come from
        // NewSmartMove.
        for (int i = 0; i <= 9; i++) {
            for (int j = 0; j <= 9; j++) {
                currentArrea [i,j] = 0;
            }
        }
        
        // Puts the flag texture selected by flagId on the player's material and the opponent
        // texture on the other, both taken from StartScript.
        mainStartScript.ownMaterial.SetTexture("_MainTex",mainStartScript.aFlagImages[mainStartScript.flagId]);
        mainStartScript.opponentMaterial.SetTexture("_MainTex",mainStartScript.opponentTexture);
        
        // cameraInitialization is a string. "0" marks that the camera screen has not been shown
        // yet; it is switched to "1" and saved before Camera opens with a hint.
        if(mainStartScript.cameraInitialization == "0"){
            mainStartScript.cameraInitialization = "1";
            PlayerPrefs.SetString("cameraInitialization","1");
            mainMessage = "Set camera! Zoom, View, 3D, Place...";
            mainMode = "Camera";            
        } else {
            mainMode = "Options";
        }
    }

    /// <summary>
    /// Re-places the whole own fleet at random, and the Random button in Options uses it too.
    /// Shapes are reset to 0 to 9 first, every object is parked and the grid is cleared, so the
    /// result does not depend on the previous layout.
    /// </summary>
    void RandomAllOwn(){
        //random find data for own ships
        ownShipsModel = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        for (int i = 0; i < 16; i++) {
            ownShips[i].transform.localPosition = new Vector3(0, 1000, 0);
        }
        for (int x = 0; x < 10; x++) {
            for (int y = 0; y < 10; y++) {
                ownArea[x, y] = 0;
            }
        }
        // Slots go from 9 down to 0, so the four-cell ship is placed on an empty board and the
        // one-cell ships go last into whatever room is left. Each ShowOwnShip marks ownArea before
        // the next slot is tried, and that marking is what keeps the ships apart.
        for (int i = 9; i >= 0; i--) {
            int randomX = UnityEngine.Random.Range(0, 10);
            int randomZ = UnityEngine.Random.Range(0, 10);
            int randomR = UnityEngine.Random.Range(0, 4);
            // rand is drawn for every slot but is used only for slots 7 and 8 when modeId is 1: 0
            // keeps shape 7 or 8, and 1 gives 10 or 11.
            int rand = UnityEngine.Random.Range(0, 2);
            if (i == 7 || i == 8) {                
                if (mainStartScript.modeId == 1) {
                    ownShipsModel [i] = i + rand * 3; // 7, 8 or 10, 11
                }
            }
            // For slot 9, rand from 0 to 4 gives 9 + rand, and any result of 10 or more gets 2
            // added, so the possible shapes are 9, 12, 13, 14 and 15. For example, rand 2 gives 11
            // and then 13.
            if (i == 9) {
                rand = UnityEngine.Random.Range(0, 5);
                if (mainStartScript.modeId == 1) {
                    ownShipsModel [9] = 9 + rand;
                    if (ownShipsModel [9] >= 10) {
                        ownShipsModel [9] =ownShipsModel [9] + 2;
                    }
                }
            }

            // The random anchor is used as it is when it fits; otherwise CorrectPosition scans
            // from it. The random rotation is kept either way.
            int[] newXZ = CorrectPosition (i, randomX, randomZ, randomR);
            ShowOwnShip (i, newXZ [0], newXZ [1], randomR);
        }
    }

    /// <summary>
    /// Keeps the proposed anchor when IsPosibblePlace accepts it. Otherwise it returns the first
    /// fitting anchor that FindNewPositions finds from that point, with the rotation unchanged.
    /// </summary>
    int[] CorrectPosition(int shipId, int posX, int posZ, int rot) {
        int[] newPos = new int[2];
        bool okPos = IsPosibblePlace(shipId, posX, posZ, rot);
        if (okPos == true) {
            newPos [0] = posX;
            newPos [1] = posZ;
            return newPos;
        } else {
            newPos = FindNewPositions (shipId, posX, posZ, rot);
            return newPos;
        }
    }

    /// <summary>
    /// Tries up to 100 anchors, starting at (posX,posZ) and wrapping past 9 back to 0, with the x
    /// offset in the outer loop and the z offset in the inner one, and stops at the first anchor
    /// that fits. Starting from posX 7, an x offset of 5 gives 12, which wraps to 2.
    /// </summary>
    int[] FindNewPositions(int shipId, int posX, int posZ, int rot) {
        int nX = 0;
        int nZ = 0;
        bool okPos = false;
        for (int i = 0; i < 10 && okPos==false; i++) {
            for (int j = 0; j < 10 && okPos==false; j++) {
                nX = i + posX;
                    if (nX > 9) {
                        nX = nX - 10;
                    }
                    nZ = j + posZ;
                    if (nZ > 9) {
                        nZ = nZ - 10;
                    }
                okPos = IsPosibblePlace (shipId, nX, nZ, rot);
            }
        }
        int[] newPos = new int[2];
        newPos [0] = nX;
        newPos [1] = nZ;
        return newPos;
    }

    /// <summary>
    /// Tests whether slot shipId, with its current shape from ownShipsModel, fits at anchor
    /// (posX,posZ) with rotation rot on ownArea. Because the shape is read from ownShipsModel, a
    /// caller can test a different shape by changing that entry first, as FindPossibleMove does.
    /// </summary>
    bool IsPosibblePlace(int shipId, int posX, int posZ, int rot) {
        bool isPosible = true;
        // check if isInArea
        for (int i = 0; i < 4; i++) {
            // First pass: each used cell (offset not -99) must lie inside 0 to 9 on both axes and
            // must be empty.
            if (rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] != -99 && rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] != -99) {
                if (posX + rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] < 0 || posX + rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] > 9 || posZ + rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] < 0 || posZ + rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] > 9) {
                    isPosible = false;
                } else if (ownArea [posX + rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i], posZ + rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i]] != 0) {
                    isPosible = false;
                }
            }
        }

        // Second pass, run only if every cell is on the board: the whole 3 by 3 block around each
        // ship cell must be empty, so ships touch neither at the sides nor at the corners. With a
        // ship cell at (4,4), a one-cell ship fails at (5,5) but fits at (6,6).
        if (isPosible == true) {
            for (int i = 0; i < 4; i++) {
                if (rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] != -99 && rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] != -99) {
                    for (int x = -1; x <= 1; x++) {
                        for (int z = -1; z <= 1; z++) {
                            if (posX + rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] + x >= 0 && posX + rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] + x <= 9 && posZ + rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] + z >= 0 && posZ + rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] + z <= 9 && ownArea [posX + rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] + x, posZ + rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] + z] != 0) {
                                isPosible = false;
                            }                            
                        } 
                    } 
                }
            }
        }
        return isPosible;
    }

    /// <summary>
    /// Moves the shape's object to the centre of the anchor cell (+0.5 on x and z), turned rot*90
    /// degrees, and marks its cells as 1 in ownArea. It does not clear any old cells, so moving a
    /// ship first needs EmptyPlace with the old values. The object is chosen by shape index, not by
    /// slot.
    /// </summary>
    void ShowOwnShip(int shipId, int posX, int posZ, int rot) {
        ownShips[ownShipsModel [shipId]].transform.localPosition = new Vector3(posX+0.5f, 0f,posZ+0.5f);
        // This yaw is the only place the rotation is stored; later code reads it back as yaw/90.
        ownShips[ownShipsModel [shipId]].transform.localEulerAngles = new Vector3(0, rot * 90, 0);
        for (int i = 0; i < 4; i++) {
            if (rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] != -99 && rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] != -99) {
                ownArea [posX + rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i], posZ + rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i]] = 1;
            }
        }
    }

    /// <summary>
    /// Rebuilds possibleMove for the ship in slot editId. Its anchor and rotation are read back
    /// from where ShowOwnShip put the transform, its cells are cleared so it does not block itself,
    /// each candidate move is tested, and the cells are marked again at the end.
    /// </summary>
    void FindPossibleMove() {
        for (int i = 0; i < 8; i++) {
            possibleMove [i] = false;
        }
        if (editId >= 0 && editId <= 9) {
            int shipId = editId;
            // get data from ship
            int newRot;
            int type = ownShipsModel[shipId];
            // A yaw of 270 gives 3; the wrap loops keep rot between 0 and 3.
            int rot = (int)(ownShips [type].transform.localEulerAngles.y / 90f);
            while(rot<0){rot+=4;}
            while(rot>=4){rot-=4;}
            // Subtracting the 0.5 that ShowOwnShip added recovers the anchor cell, so x 3.5 gives
            // 3.
            int shipX = (int)(ownShips[type].transform.localPosition.x-0.5f);
            int shipZ = (int)(ownShips[type].transform.localPosition.z-0.5f);
            EmptyPlace(shipId,shipX,shipZ,rot);
            // 1: rotLeft
            newRot = (int)(ownShips[ownShipsModel [shipId]].transform.localEulerAngles.y/90f) - 1;
            while(newRot<0){newRot+=4;}
            while(newRot>=4){newRot-=4;}
            possibleMove[0] = IsPosibblePlace(shipId,shipX,shipZ,newRot);
            // 2: rotRight
            newRot = (int)(ownShips[ownShipsModel [shipId]].transform.localEulerAngles.y/90f) + 1;
            while(newRot<0){newRot+=4;}
            while(newRot>=4){newRot-=4;}            
            possibleMove[1] = IsPosibblePlace(shipId,shipX,shipZ,newRot);
            // 3: shipLeft
            if(shipX>0){
                possibleMove[2] = IsPosibblePlace(shipId,shipX-1,shipZ,rot);
            }
            // 4: shipRight
            if(shipX<9){
                possibleMove[3] = IsPosibblePlace(shipId,shipX+1,shipZ,rot);
            }
            // 5: shipDown
            if(shipZ>0){
                possibleMove[4] = IsPosibblePlace(shipId,shipX,shipZ-1,rot);
            }
            // 6: shipUp
            if(shipZ<9){
                possibleMove[5] = IsPosibblePlace(shipId,shipX,shipZ+1,rot);
            }
            
            // The shape change is tried by swapping the slot's shape in place: 7 and 8 become 10
            // and 11 and the reverse, 9 becomes 12, and 12 to 15 step up by one with 16 wrapping
            // back to 9, so slot 9 cycles 9, 12, 13, 14, 15. Any other shape is left as it is, and
            // flag 6 then just repeats the current fit.
            if (type == 10 || type == 11) {
                ownShipsModel[shipId]=ownShipsModel[shipId]-3;
            } else if (type == 7 || type == 8) {
                ownShipsModel[shipId]=ownShipsModel[shipId]+3;
            } else if(type==9){
                ownShipsModel[shipId]=12;
            } else if(type>11){
                ownShipsModel[shipId]=ownShipsModel[shipId]+1;
                    if (ownShipsModel[shipId]==16){
                        ownShipsModel[shipId]=9; 
                    } 
            }            
            possibleMove[6] = IsPosibblePlace(shipId,shipX,shipZ,rot);
             // The shape is restored before the cells are marked again, because ShowOwnShip marks
             // the cells of whatever shape is current and would otherwise mark the trial shape.
             ownShipsModel[shipId]=type; // back to old one
            ShowOwnShip(shipId,shipX,shipZ,rot);  // back to old place
        }
    }

    /// <summary>
    /// Undoes ShowOwnShip's marking by writing 0 on the cells of slot shipId for the given anchor
    /// and rotation. These values must match the ones the ship was shown with; otherwise other
    /// cells are cleared while the ship's own cells stay marked.
    /// </summary>
    void EmptyPlace(int shipId, int posX, int posZ, int rot) {
        for (int i = 0; i < 4; i++) {
            if (rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i] != -99 && rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i] != -99) {
                ownArea [posX + rasporedBrodaX [ownShipsModel [shipId], rot * 4 + i], posZ + rasporedBrodaZ [ownShipsModel [shipId], rot * 4 + i]] = 0;
            }
        }
    }

    /// <summary>
    /// The same random placement as RandomAllOwn, done on opponentArea with opponentShipsModel. All
    /// 16 opponent objects are active while they are placed and hidden at the end; a ship shows
    /// again only when it is sunk or in the computer's winner setup.
    /// </summary>
    void RandomAllOpponent(){
        //random find data for opponent ships
        opponentShipsModel = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        for(int i=0;i<16;i++){
            opponentShips[i].transform.localPosition = new Vector3(0,1000,0);
            opponentShips[i].SetActive(true);
        }
        for(int x=0;x<10;x++){
            for(int y=0;y<10;y++){
                opponentArea[x,y]=0;
            }
        }
        // From slot 9 down, as for the own fleet; the same draws choose 10 or 11 and 12 to 15 when
        // modeId is 1.
        for(int i=9;i>=0;i--){
            int randomX = UnityEngine.Random.Range(0,10);
            int randomZ = UnityEngine.Random.Range(0,10);
            int randomR = UnityEngine.Random.Range(0,4);
            int rand = UnityEngine.Random.Range (0, 2);
            if (i == 7 || i == 8) {                
                if (mainStartScript.modeId == 1) {
                    opponentShipsModel [i] = i + rand * 3; // 7, 8 or 10, 11
                }
            }
            if (i == 9) {
                rand = UnityEngine.Random.Range (0, 5);
                if (mainStartScript.modeId == 1) {
                    opponentShipsModel [9] = 9 + rand;
                    if (opponentShipsModel [9] >= 10) {
                        opponentShipsModel [9] = opponentShipsModel [9] + 2;
                    }
                }
            }
            int[] newXZ = CorrectOpponentPosition (i, randomX, randomZ, randomR);
            ShowOpponentShip(i,newXZ[0],newXZ[1],randomR);
            // Writes each used cell's x and z into columns 1+2j and 2+2j of the slot's row in
            // opponentShipsStatus.
            for (int j = 0; j < 4; j++) {
                if (rasporedBrodaX [opponentShipsModel [i], randomR * 4 + j] != -99 && rasporedBrodaZ [opponentShipsModel [i], randomR * 4 + j] != -99) {
                    opponentShipsStatus [i, 1 + j * 2] = newXZ [0] + rasporedBrodaX [opponentShipsModel [i], randomR * 4 + j];
                    opponentShipsStatus [i, 1 + j * 2 + 1] = newXZ [1] + rasporedBrodaZ [opponentShipsModel [i], randomR * 4 + j];
                }
            }
        }
        for (int i = 0; i < 16; i++) {
            opponentShips[i].SetActive(false);
        }
    }

    /// <summary>
    /// Works like CorrectPosition, but on the opponent board.
    /// </summary>
    int[] CorrectOpponentPosition(int shipId, int posX, int posZ, int rot) {
        int[] newPos = new int[2];
        bool okPos = IsPosibbleOpponentPlace(shipId, posX, posZ, rot);
        if (okPos == true) {
            newPos [0] = posX;
            newPos [1] = posZ;
            return newPos;
        } else {
            newPos = FindNewOpponentPositions (shipId, posX, posZ, rot);
            return newPos;
        }
    }

    /// <summary>
    /// The same wrapping scan as FindNewPositions, tested against the opponent board.
    /// </summary>
    int[] FindNewOpponentPositions(int shipId, int posX, int posZ, int rot) {
        int nX = 0;
        int nZ = 0;
        bool okPos = false;
        for (int i = 0; i < 10 && okPos==false; i++) {
            for (int j = 0; j < 10 && okPos==false; j++) {
                nX = i + posX;
                if (nX > 9) {
                    nX = nX - 10;
                }
                nZ = j + posZ;
                if (nZ > 9) {
                    nZ = nZ - 10;
                }
                okPos = IsPosibbleOpponentPlace (shipId, nX, nZ, rot);
            }
        }
        int[] newPos = new int[2];
        newPos [0] = nX;
        newPos [1] = nZ;
        return newPos;
    }

    /// <summary>
    /// The same two-pass test as IsPosibblePlace, but against opponentArea and opponentShipsModel.
    /// </summary>
    bool IsPosibbleOpponentPlace(int shipId, int posX, int posZ, int rot) {
        bool isPosible = true;
        // check if isInArea
        for (int i = 0; i < 4; i++) {
            if (rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i] != -99 && rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i] != -99) {
                if (posX + rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i] < 0 || posX + rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i] > 9 || posZ + rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i] < 0 || posZ + rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i] > 9) {
                    isPosible = false;
                } else if (opponentArea [posX + rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i], posZ + rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i]] != 0) {
                    isPosible = false;
                }
            }
        }
        if (isPosible == true) {
            for (int i = 0; i < 4; i++) {
                if (rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i] != -99 && rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i] != -99) {
                    for (int x = -1; x <= 1; x++) {
                        for (int z = -1; z <= 1; z++) {
                            if (posX + rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i] + x >= 0 && posX + rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i] + x <= 9 && posZ + rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i] + z >= 0 && posZ + rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i] + z <= 9 && opponentArea [posX + rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i] + x, posZ + rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i] + z] != 0) {
                                isPosible = false;
                            }                            
                        } 

                    } 
                }
            }
        }
        return isPosible;
    }

    /// <summary>
    /// Places and marks an opponent ship the way ShowOwnShip does; the marking is skipped when the
    /// anchor has a negative coordinate.
    /// </summary>
    void ShowOpponentShip(int shipId, int posX, int posZ, int rot) {
        opponentShips[opponentShipsModel [shipId]].transform.localPosition = new Vector3(posX+0.5f, 0f,posZ+0.5f);
        opponentShips[opponentShipsModel [shipId]].transform.localEulerAngles = new Vector3(0, rot * 90, 0);
        if (posX >= 0 && posZ >= 0) {
            for (int i = 0; i < 4; i++) {
                if (rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i] != -99 && rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i] != -99) {
                    opponentArea [posX + rasporedBrodaX [opponentShipsModel [shipId], rot * 4 + i], posZ + rasporedBrodaZ [opponentShipsModel [shipId], rot * 4 + i]] = 1;
                }
            }
        }
    }

    void Update () {
        fire1Down = fire1Down || Input.GetButtonDown("Fire1");
        escapeDown = escapeDown || Input.GetKeyDown(KeyCode.Escape);
    }

    // FixedUpdate() is called 50 times per second
    void FixedUpdate () {
        // All of the game logic runs only outside Menu. The latches at the end are cleared in
        // every case, so a press made while in Menu is dropped.
        if(mainMode!="Menu"){
            // In-game camera slide over 90 ticks. x and z step linearly, while the height follows
            // 12.75 - (animId-45)^2/300, which is 6 at ticks 0 and 90 and peaks at 12.75 at tick
            // 45. Only the position changes; the yaw stays as it was.
            if(mainMode=="CameraInGameAnimation"){
                animId++;
                if(animId<90){
                    float newX = mainStartScript.mainCamera.gameObject.transform.position.x+stepX;
                    float newZ = mainStartScript.mainCamera.gameObject.transform.position.z+stepZ;
                    // On the first shot of a game (moveId 0) with the opponent about to fire, the
                    // camera is not moved, because PrepareNewGame already placed it by the
                    // player's board and adding the board offset would carry it away. The slide
                    // still counts its 90 ticks before handing over.
                    if(moveId!=0 || (moveId==0 && nextMode!="FireOpponent" )){
                        mainStartScript.mainCamera.gameObject.transform.position = new Vector3(newX,12.75f-(animId-45)*(animId-45)/300f,newZ);
                    }
                } else {
                    // Tick 90 snaps to the exact target, so rounding in the 89 steps does not add
                    // up, and then hands over to nextMode.
                    if(moveId!=0 || (moveId==0 && nextMode!="FireOpponent")){
                        mainStartScript.mainCamera.gameObject.transform.position = new Vector3(endX,6,endZ);
                    }
                    ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);
                    mainMode = nextMode;
                }

                
            } else if(mainMode=="CameraAnimation"){
                // Slide in the camera screens: it stays flat at height 6 and pitch 45 and turns by
                // stepRotY each tick. The end sets the exact target and returns to oldMode, which
                // is Camera or GameCamera.
                animId++;                
                if(animId<90){
                    float newX = mainStartScript.mainCamera.gameObject.transform.position.x+stepX;
                    float newZ = mainStartScript.mainCamera.gameObject.transform.position.z+stepZ;
                    mainStartScript.mainCamera.gameObject.transform.position = new Vector3(newX,6,newZ);               
                    float newRotY = mainStartScript.mainCamera.gameObject.transform.eulerAngles.y+stepRotY;
                    mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,newRotY,0);
                } else {
                    mainStartScript.mainCamera.gameObject.transform.position = new Vector3(endX,6,endZ);
                     mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,endRotY,0);
                    ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);
                    mainMode = oldMode;
                }
            }   else if(mainMode=="PreEdit" || mainMode=="EditOk"){
                // Ship picking in edit mode on the latched tap. The ray from the pointer must hit
                // a collider whose name starts with one of six prefixes, and the ship is the first
                // ancestor above it that is tagged Player.
                ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Application.platform == RuntimePlatform.Android) {
                        if (Input.touchCount == 1) {
                            touchDoubleMode = false;
                        } else {
                            touchDoubleMode = true;
                        }                        
                    }
                    if(fire1Down && touchDoubleMode==false){
                        if (Physics.Raycast(ray, out hit, 100)){
                            if (hit.collider != null) {
                                // The length check keeps Substring(0,3) from throwing on names
                                // shorter than three characters.
                                if(hit.collider.gameObject.name.Length >= 3) {                                
                                    string objectName = hit.collider.gameObject.name.Substring(0,3);
                                    if(objectName == "Mov" || objectName == "Shi" || objectName == "Hau" || objectName == "Top" || objectName == "Vrh" || objectName == "Kab"){
                                        target = hit.collider.gameObject.transform.parent.gameObject;
                                        while(target.tag!="Player"){
                                            target = target.transform.parent.gameObject;
                                        }
                                        // The slot is found by comparing names, so the own ship
                                        // objects in use need distinct names. If no slot matches,
                                        // editId keeps its previous value.
                                        for(int i=0;i<=9;i++){
                                            if(shipNames[ownShipsModel[i]]==target.name){
                                                editId = i;
                                            }
                                        }
                                        if(editId>=0 && editId<=9) {
                                            FindPossibleMove();
                                            mainMode = "EditOk";
                                        } else {
                                            mainMode = "PreEdit";
                                        }
                                    }
                                }
                            }
                        }
                    }
            } else if(mainMode=="FirePlayer") {
                // Aiming at the opponent board. A collider with an 8-character name starting with
                // "Place" carries the cell in characters 5 and 7, so '4' at index 5 and '6' at
                // index 7 targets (4,6); the conditions run in order, so the Substring calls only
                // run on such names.
                ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
                    if(fire1Down && Physics.Raycast(ray, out hit, 100) && hit.collider!=null && hit.collider.gameObject.name.Length==8 && hit.collider.gameObject.name.Substring(0,5)=="Place"){
                        placeX = int.Parse(hit.collider.gameObject.name.Substring(5,1));
                        placeZ = int.Parse(hit.collider.gameObject.name.Substring(7,1));
                        // A cell whose marker is already shown has been shot or ruled out and is
                        // ignored; only a new cell moves on to FireNow.
                        if (opponentAfterFields[placeX,placeZ].activeSelf==false) {
                            mainMode="FireNow";
                        }
                    }
            } else {
                // injuredId is cleared on every tick of these states, so each landing starts with
                // no hit recorded.
                injuredId = -1;
                if(mainMode=="Fire"){
                    fireAnimationId++;
                    // Shell flight over 100 ticks, relative to the opponent board. x runs from
                    // 30.5+placeX down to 0.5+placeX at 0.3 per tick, z stays at the cell centre,
                    // and the height 0.5*sqrt(50-|50-t|) rises to about 3.54 at tick 50 and comes
                    // back down.
                    if(fireAnimationId<100){                   
                        bomb.transform.position = opponentAreaObject.transform.position + new Vector3(-0.3f*fireAnimationId+30.5f+placeX,0.5f*Mathf.Sqrt(50-Mathf.Abs(50-fireAnimationId)),placeZ+0.5f);
                    }else{                        
                        // Landing: the shell is placed on the cell centre and the cell's marker is
                        // shown, so the cell cannot be chosen again.
                        bomb.transform.position = opponentAreaObject.transform.position + new Vector3(placeX+0.5f,0,placeZ+0.5f);
                        opponentAfterFields[placeX,placeZ].SetActive(true);
                        // Water gives a random splash effect from 0 to 5, and the turn passes to
                        // the opponent.
                        if(opponentArea[placeX,placeZ]==0){
                            effectId = UnityEngine.Random.Range(0,6);
                            nextMode = "Opponent";
                        }else {
                            // The ship that was hit is worked out again from each opponent ship's
                            // transform and shape rather than read from a stored list; the slot
                            // whose cell matches placeX, placeZ is the one hit.
                            for(int i=0;i<=9;i++){
                                int rot = (int)(opponentShips[opponentShipsModel [i]].transform.localEulerAngles.y/90f);
                                while (rot<0){ rot+=4;}
                                while (rot>=4){ rot-=4;}
                                int shipX = (int)(opponentShips[opponentShipsModel[i]].transform.localPosition.x-0.5f);
                                int shipZ = (int)(opponentShips[opponentShipsModel[i]].transform.localPosition.z-0.5f);
                                for(int j=0;j<4;j++){
                                    if(rasporedBrodaX [opponentShipsModel[i], rot * 4 + j]!=-99 && rasporedBrodaZ [opponentShipsModel[i], rot * 4 + j]!=-99){
                                        if(placeX== (shipX + rasporedBrodaX [opponentShipsModel[i], rot * 4 + j]) && placeZ== (shipZ+rasporedBrodaZ [opponentShipsModel[i], rot * 4 + j])){
                                          injuredId = i; 
                                       }
                                    }
                                }
                            }
                            if(injuredId!=-1){                                
                                
                                
                                // A hit lowers the ship's remaining count and the cell's grid
                                // value, so the cell reads as water afterwards; its marker already
                                // prevents a second shot there.
                                opponentShipsStatus[injuredId,0]--;
                                opponentArea[placeX,placeZ]--;                                
                                
                                // The explosion is named after the slot so that, when the ship
                                // sinks, every explosion on it can be found and turned into fire.
                                Transform inj = Instantiate(effectObj[21],bomb.transform.position,Quaternion.identity); // explosion
                                inj.parent = newInstantiate;
                                inj.name = "InjOpp"+injuredId;
                                // If the ship is still afloat, one of the damage effects 10 to 13
                                // is used, and explosions[2] plays when Range(0,5) gives 3 or 4,
                                // two times in five, with explosions[3] otherwise.
                                if(opponentShipsStatus[injuredId,0]>0){
                                    effectId = UnityEngine.Random.Range(10,14); // fire 10-13
                                    if(mainStartScript.soundFxOk==1){
                                       if( UnityEngine.Random.Range(0,5)>2){
                                           mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[2]);
                                       }else{
                                           mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[3]);
                                       }                                        
                                    }
                                }else{                  
                                    // Sunk: explosions[6] plays with a chance of 4/7 times 2/5,
                                    // explosions[4] with 4/7 times 3/5, and explosions[5] with
                                    // 3/7.
                                    if(mainStartScript.soundFxOk==1){
                                       if( UnityEngine.Random.Range(0,7)>2){
                                           if( UnityEngine.Random.Range(0,5)>2){
                                               mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[6]);
                                           }else{
                                               mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[4]);
                                           }
                                       }else{
                                           mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[5]);
                                       }                                        
                                    }

                                    // The sunk ship is revealed by activating it, and each
                                    // explosion named after its slot is replaced by fire effect 22
                                    // at the same spot.
                                    effectId = UnityEngine.Random.Range(15,20); // fire 15-19
                                    opponentShips[opponentShipsModel[injuredId]].SetActive(true);                                    
                                    foreach(Transform child in newInstantiate){
                                        if(child.gameObject.name=="InjOpp"+injuredId){
                                            Transform destroyed = Instantiate(effectObj[22],child.transform.position,Quaternion.identity); // fire
                                            destroyed.parent = newInstantiate;
                                            Destroy(child.gameObject);
                                        }
                                    }
                                    // Every water cell in the 3 by 3 block around each cell of the
                                    // sunk ship gets its marker, because placement never lets
                                    // another ship sit there; those cells can no longer be aimed
                                    // at.
                                    int rot = (int)(opponentShips[opponentShipsModel [injuredId]].transform.localEulerAngles.y/90f);for(;rot<0;rot+=4){}for(;rot>=4;rot-=4){}                                
                                    int shipX = (int)(opponentShips[opponentShipsModel [injuredId]].transform.localPosition.x-0.5f);
                                    int shipZ = (int)(opponentShips[opponentShipsModel [injuredId]].transform.localPosition.z-0.5f);
                                    for(int j=0;j<4;j++){
                                        if(rasporedBrodaX [opponentShipsModel[injuredId], rot * 4 + j]!=-99 && rasporedBrodaZ [opponentShipsModel[injuredId], rot * 4 + j]!=-99){
                                            for(int x=-1;x<=1;x++){
                                                for(int z=-1;z<=1;z++){
                                                    if(shipX + rasporedBrodaX [opponentShipsModel[injuredId], rot * 4 + j] +x >=0 && shipX + rasporedBrodaX [opponentShipsModel[injuredId], rot * 4 + j] +x <=9 && shipZ + rasporedBrodaZ [opponentShipsModel[injuredId], rot * 4 + j] +z >=0 && shipZ + rasporedBrodaZ [opponentShipsModel[injuredId], rot * 4 + j] +z <=9   && opponentArea[shipX + rasporedBrodaX [opponentShipsModel[injuredId], rot * 4 + j] +x, shipZ + rasporedBrodaZ [opponentShipsModel[injuredId], rot * 4 + j] +z]==0){
                                                        opponentAfterFields[shipX + rasporedBrodaX [opponentShipsModel[injuredId], rot * 4 + j] +x, shipZ + rasporedBrodaZ [opponentShipsModel[injuredId], rot * 4 + j] +z].SetActive(true);
                                                    }
                                                }
                                            }                                                
                                        }
                                    }
                                }
                                
                                // A hit lets the player shoot again.
                                nextMode = "FirePlayer";                                
                            }else{
                                // A ship cell that matches no ship is handled as a miss.
                                nextMode = "Opponent";
                                effectId = UnityEngine.Random.Range(0,6);
                            }
                        }
                        // The landing effect stays until the Explosion state ends, and
                        // fireAnimationId restarts from 0 for that state.
                        nowEffectObj = Instantiate(effectObj[effectId],bomb.transform.position,Quaternion.identity);
                        nowEffectObj.parent = newInstantiate;
                        fireAnimationId=0;
                        mainMode = "Explosion";
                        }
                } else if(mainMode=="Explosion") {                
                    // For 50 ticks the shell sinks by 0.1 per tick, 4.9 units in all. Then the
                    // effect is removed and the remaining counts of all ten slots are added up: 0
                    // means every opponent ship is sunk and the player wins; otherwise moveId
                    // counts the shot and play moves on to nextMode.
                    fireAnimationId++;
                    if(fireAnimationId<50){                        
                        bomb.transform.position = bomb.transform.position + new Vector3(0,-0.1f,0);
                    }else{
                        Destroy(nowEffectObj.gameObject);
                        int totalShip = 0;
                        for(int i=0;i<=9;i++){
                            totalShip+=opponentShipsStatus[i,0];
                        }
                        if(totalShip==0){                                                            
                            PrepareOwnWinners();
                            fireAnimationId=0;
                            mainMode = "WinnerPlayer";
                            if(mainStartScript.soundFxOk==1){
                                mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[7]);
                            }
                        }else{                        
                            moveId++;
                            mainMode=nextMode;
                        }
                    }
                }else if(mainMode=="FireOpponent"){
                    // The computer's shell crosses the player's board the other way: x goes from
                    // placeX-29.5 up to placeX+0.5, with the same arc as the player's shot.
                    fireAnimationId++;
                    if(fireAnimationId<100){                   
                        bomb.transform.position = ownAreaObject.transform.position + new Vector3(0.3f*fireAnimationId-29.5f+placeX,0.5f*Mathf.Sqrt(50-Mathf.Abs(50-fireAnimationId)),placeZ+0.5f);
                    }else{                        
                        bomb.transform.position = ownAreaObject.transform.position + new Vector3(placeX+0.5f,0,placeZ+0.5f);
                        // A miss is recorded as 7 in currentArrea, so it is never chosen again,
                        // and the turn passes to the player.
                        if(ownArea[placeX,placeZ]==0){
                            effectId = UnityEngine.Random.Range(0,6);
                            currentArrea[placeX,placeZ] = 7;
                            ownAfterFields[placeX,placeZ].SetActive(true);
                            nextMode = "Player";
                        }else {
                            // The ship that was hit is found from the own ship transforms, the
                            // same way as for the opponent.
                            for(int i=0;i<=9;i++){
                                int rot = (int)(ownShips[ownShipsModel [i]].transform.localEulerAngles.y/90f);
                                while (rot<0){ rot+=4;}
                                while (rot>=4){ rot-=4;}
                                int shipX = (int)(ownShips[ownShipsModel[i]].transform.localPosition.x-0.5f);
                                int shipZ = (int)(ownShips[ownShipsModel[i]].transform.localPosition.z-0.5f);
                                for(int j=0;j<4;j++){
                                    if(rasporedBrodaX [ownShipsModel[i], rot * 4 + j]!=-99 && rasporedBrodaZ [ownShipsModel[i], rot * 4 + j]!=-99){
                                        if(placeX== (shipX + rasporedBrodaX [ownShipsModel[i], rot * 4 + j]) && placeZ== (shipZ+rasporedBrodaZ [ownShipsModel[i], rot * 4 + j])){
                                            injuredId = i; 
                                        }
                                    }
                                }
                            }
                            // The hit cell becomes 9, and each side neighbour that is still
                            // unknown becomes 8, so SmartOpponent's next shots go around the hit.
                            // At (0,5), only (1,5), (0,6) and (0,4) can be marked, since x-1 is
                            // off the board.
                            if(injuredId!=-1){
                                ownShipsStatus[injuredId,0]--;
                                ownArea[placeX,placeZ]--;                                
                                currentArrea[placeX,placeZ] = 9;
                                
                                Transform inj = Instantiate(effectObj[21],bomb.transform.position,Quaternion.identity); // explosion
                                inj.parent = newInstantiate;
                                inj.name = "InjOwn"+injuredId;
                                if(placeX<9 && currentArrea[placeX+1,placeZ]==0){
                                    currentArrea[placeX+1,placeZ]=8;
                                }
                                if(placeZ<9 && currentArrea[placeX,placeZ+1]==0){
                                    currentArrea[placeX,placeZ+1]=8;
                                }
                                if(placeX>0 && currentArrea[placeX-1,placeZ]==0){
                                    currentArrea[placeX-1,placeZ]=8;
                                }
                                if(placeZ>0 && currentArrea[placeX,placeZ-1]==0){
                                    currentArrea[placeX,placeZ-1]=8;
                                }
                                // The sound choices follow the player's side, except that the sunk
                                // case plays explosions[3] where the player's side plays
                                // explosions[6].
                                if(ownShipsStatus[injuredId,0]>0){
                                    effectId = UnityEngine.Random.Range(10,14); // fire 10-13
                                    if(mainStartScript.soundFxOk==1){
                                       if( UnityEngine.Random.Range(0,5)>2){
                                           mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[2]);
                                       }else{
                                           mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[3]);
                                       }                                        
                                    }
                                }else{
                                    
                                    if(mainStartScript.soundFxOk==1){
                                       if( UnityEngine.Random.Range(0,7)>2){
                                           if( UnityEngine.Random.Range(0,5)>2){
                                               mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[3]);
                                           }else{
                                               mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[4]);
                                           }
                                       }else{
                                           mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[5]);
                                       }                                        
                                    }
                                    
                                    effectId = UnityEngine.Random.Range(15,20); // fire 15-19
                                    ownShips[ownShipsModel[injuredId]].SetActive(true);
                                    foreach(Transform child in newInstantiate){
                                        if(child.gameObject.name=="InjOwn"+injuredId){
                                            Transform destroyed = Instantiate(effectObj[22],child.transform.position,Quaternion.identity); // fire
                                            destroyed.parent = newInstantiate;
                                            Destroy(child.gameObject);
                                        }
                                    }
                                    // After a sinking, the computer's record is tidied in three
                                    // passes. Pending 8s drop to 0 with their markers shown, then
                                    // every 0 that touches a 9 on any of its eight sides becomes 7
                                    // with its marker shown, and finally the 9s themselves become
                                    // 7. Each 8 was set beside a 9, so those 8s also end as 7 and
                                    // the whole ring around the sunk ship is ruled out.
                                    for(int x1=0;x1<=9;x1++){
                                        for(int y1=0;y1<=9;y1++){
                                            if(currentArrea[x1,y1]==8){
                                                currentArrea[x1,y1]=0;
                                                ownAfterFields[x1,y1].SetActive(true);
                                            }
                                        }
                                    }
                                    for(int x1=0;x1<=9;x1++){
                                        for(int y1=0;y1<=9;y1++){
                                            if(currentArrea[x1,y1]==0){
                                                if(x1<9){ // areaData[x1+1,y1]
                                                    if(currentArrea[x1+1,y1]==9){
                                                        currentArrea[x1,y1]=7;
                                                        ownAfterFields[x1,y1].SetActive(true);
                                                    }
                                                    if(y1<9 && currentArrea[x1+1,y1+1]==9){ // areaData[x1+1,y1+1]
                                                        currentArrea[x1,y1]=7;
                                                        ownAfterFields[x1,y1].SetActive(true);
                                                    }
                                                }
                                                if(y1<9){ // areaData[x1,y1+1]
                                                    if(currentArrea[x1,y1+1]==9){
                                                        currentArrea[x1,y1]=7;
                                                        ownAfterFields[x1,y1].SetActive(true);
                                                    }
                                                    if(x1>0 && currentArrea[x1-1,y1+1]==9){ // areaData[x1-1,y1+1]
                                                        currentArrea[x1,y1]=7;
                                                        ownAfterFields[x1,y1].SetActive(true);
                                                    }
                                                }
                                                if(x1>0){ // areaData[x1-1,y1]
                                                    if(currentArrea[x1-1,y1]==9){
                                                        currentArrea[x1,y1]=7;
                                                        ownAfterFields[x1,y1].SetActive(true);
                                                    }
                                                    if(y1>0 && currentArrea[x1-1,y1-1]==9){ // areaData[x1-1,y1-1]
                                                        currentArrea[x1,y1]=7;
                                                        ownAfterFields[x1,y1].SetActive(true);
                                                    }
                                                }
                                                if(y1>0){ // areaData[x1,y1-1]
                                                    if(currentArrea[x1,y1-1]==9){
                                                        currentArrea[x1,y1]=7;
                                                        ownAfterFields[x1,y1].SetActive(true);
                                                    }
                                                    if(x1<9 && currentArrea[x1+1,y1-1]==9){ // areaData[x1+1,y1-1]
                                                        currentArrea[x1,y1]=7;
                                                        ownAfterFields[x1,y1].SetActive(true);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    for(int x1=0;x1<=9;x1++){
                                        for(int y1=0;y1<=9;y1++){
                                            if(currentArrea[x1,y1]==9){
                                                currentArrea[x1,y1]=7;
                                            }
                                        }
                                    }                                    
                                }
                                
                                // A hit gives the computer another shot.
                                nextMode = "FireOpponent";                               
                            }else{
                                 
                                 // A miss, or a cell that matches no ship, gives the turn to the
                                 // player.
                                 nextMode = "Player";
                                effectId = UnityEngine.Random.Range(0,6);
                            }
                        }
                        nowEffectObj = Instantiate(effectObj[effectId],bomb.transform.position,Quaternion.identity);
                        nowEffectObj.parent = newInstantiate;
                        fireAnimationId=0;
                        mainMode = "OpponentExplosion";
                        }
                } else if(mainMode=="OpponentExplosion") {
                    // The same 50-tick sinking as in Explosion, followed by the loss check on the
                    // own fleet. When the computer shoots again, SmartOpponent is called at once,
                    // so the camera stays on the player's board; otherwise the mode becomes
                    // Player.
                    fireAnimationId++;
                    if(fireAnimationId<50){                        
                        bomb.transform.position = bomb.transform.position + new Vector3(0,-0.1f,0);
                    }else{
                        Destroy(nowEffectObj.gameObject);
                        int totalShip = 0;
                        for(int i=0;i<=9;i++){
                            totalShip+=ownShipsStatus[i,0];
                        }
                        if(totalShip==0){                                                            
                            
                            PrepareOpponentWinners();
                            fireAnimationId=0;
                            mainMode = "WinnerOpponent";
                            if(mainStartScript.soundFxOk==1){
                                mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[7]);
                            }                            
                        }else{                        
                            moveId++;
                           if(nextMode=="FireOpponent"){
                                SmartOpponent();
                            } else {
                                mainMode=nextMode;
                            }                            
                        }
                    }
                } else if(mainMode=="WinnerPlayer"){
                    // Winner animation over 200 ticks. For the first 150 ticks the other fleet
                    // sinks by 0.01 per tick, 1.49 units in all, and each surviving own ship moves
                    // along -z by 0.1 per tick, 19.9 units by tick 199; tick 200 opens PlayAgain.
                    fireAnimationId++; 
                    if(fireAnimationId<200){
                        for(int i=0;i<=9;i++){
                            if(fireAnimationId<150){
                                opponentShips[opponentShipsModel[i]].transform.position = new Vector3(opponentShips[opponentShipsModel[i]].transform.position.x,opponentShips[opponentShipsModel[i]].transform.position.y-0.01f,opponentShips[opponentShipsModel[i]].transform.position.z);
                            }
                            if(ownShipsStatus[i,0]>0){
                                ownShips[ownShipsModel[i]].transform.position = ownShips[ownShipsModel[i]].transform.position - new Vector3(0,0,0.1f);
                            }
                        }
                    }else{
                        mainMode = "PlayAgain";
                    }
                }else if(mainMode=="WinnerOpponent"){
                    // The same animation for the computer's win: the own ships sink and the
                    // surviving opponent ships move along -z.
                    fireAnimationId++;
                    if(fireAnimationId<200){  
                        for(int i=0;i<=9;i++){
                            if(fireAnimationId<150){
                                ownShips[ownShipsModel[i]].transform.position = new Vector3(ownShips[ownShipsModel[i]].transform.position.x,ownShips[ownShipsModel[i]].transform.position.y-0.01f,ownShips[ownShipsModel[i]].transform.position.z);
                            }
                            if(opponentShipsStatus[i,0]>0){
                                opponentShips[opponentShipsModel[i]].transform.position = opponentShips[opponentShipsModel[i]].transform.position - new Vector3(0,0,0.1f);
                            }
                        }						
                    }else{
                        mainMode = "PlayAgain";
                    }
                }
                
                
                
            }
            
            // On Android, the back key interrupts any mode, even in the middle of an animation.
            // The mode is kept in backMode, and nothing in FixedUpdate moves forward while
            // BackToOptions is showing.
            if(Application.platform == RuntimePlatform.Android && escapeDown) {
                backMode = mainMode;
                mainMode = "BackToOptions";
            }
        }
        fire1Down = false;
        escapeDown = false;
    }

    /// <summary>
    /// Sets up the player's win. It raises the saved levelFinished to singleOpponent when that is
    /// higher, clears all effects, and lines up each own ship still afloat at yaw 0, at fixed
    /// offsets from the opponent board with z from 21.5 to 28.5. Sunk ships are left where they
    /// are.
    /// </summary>
    void PrepareOwnWinners() {
        if(mainStartScript.singleOpponent>mainStartScript.levelFinished){
            mainStartScript.levelFinished = mainStartScript.singleOpponent;
            PlayerPrefs.SetInt("levelFinished",mainStartScript.levelFinished);
        }
        foreach(Transform child in newInstantiate){
            Destroy(child.gameObject);
        }
        if(ownShipsStatus[9,0]>0){
            ownShips[ownShipsModel[9]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[9]].transform.position = opponentAreaObject.transform.position + new Vector3(1.5f,0,23.5f);
        }        
        if(ownShipsStatus[8,0]>0){
            ownShips[ownShipsModel[8]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[8]].transform.position = opponentAreaObject.transform.position + new Vector3(4.5f,0,21.5f);
        }
        if(ownShipsStatus[7,0]>0){
            ownShips[ownShipsModel[7]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[7]].transform.position = opponentAreaObject.transform.position + new Vector3(4.5f,0,26.5f);
        }
        if(ownShipsStatus[6,0]>0){
            ownShips[ownShipsModel[6]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[6]].transform.position = opponentAreaObject.transform.position + new Vector3(6.5f,0,21.5f);
        }
        if(ownShipsStatus[5,0]>0){
            ownShips[ownShipsModel[5]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[5]].transform.position = opponentAreaObject.transform.position + new Vector3(6.5f,0,24.5f);
        }
        if(ownShipsStatus[4,0]>0){
            ownShips[ownShipsModel[4]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[4]].transform.position = opponentAreaObject.transform.position + new Vector3(6.5f,0,27.5f);
        }
        if(ownShipsStatus[3,0]>0){
            ownShips[ownShipsModel[3]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[3]].transform.position = opponentAreaObject.transform.position + new Vector3(8.5f,0,21.5f);
        }
        if(ownShipsStatus[2,0]>0){
            ownShips[ownShipsModel[2]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[2]].transform.position = opponentAreaObject.transform.position + new Vector3(8.5f,0,23.5f);
        }
        if(ownShipsStatus[1,0]>0){
            ownShips[ownShipsModel[1]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[1]].transform.position = opponentAreaObject.transform.position + new Vector3(8.5f,0,26.5f);
        }
        if(ownShipsStatus[0,0]>0){
            ownShips[ownShipsModel[0]].transform.localEulerAngles = new Vector3(0,0,0);
            ownShips[ownShipsModel[0]].transform.position = opponentAreaObject.transform.position + new Vector3(8.5f,0,28.5f);
        }
    }

    /// <summary>
    /// The same setup for the computer's win, which resigning also uses. Subtracting (-1.5,0,-23.5)
    /// from the own board position is the same as adding (1.5,0,23.5), so the formation matches the
    /// player's; ships are activated first because unsunk opponent ships are hidden.
    /// </summary>
    void PrepareOpponentWinners() {
        foreach(Transform child in newInstantiate){
            Destroy(child.gameObject);
        }
        if(opponentShipsStatus[9,0]>0){
            opponentShips[opponentShipsModel[9]].SetActive(true);
            opponentShips[opponentShipsModel[9]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[9]].transform.position = ownAreaObject.transform.position - new Vector3(-1.5f,0,-23.5f);
        }        
        if(opponentShipsStatus[8,0]>0){
            opponentShips[opponentShipsModel[8]].SetActive(true);
            opponentShips[opponentShipsModel[8]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[8]].transform.position = ownAreaObject.transform.position - new Vector3(-4.5f,0,-21.5f);
        }
        if(opponentShipsStatus[7,0]>0){
            opponentShips[opponentShipsModel[7]].SetActive(true);
            opponentShips[opponentShipsModel[7]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[7]].transform.position = ownAreaObject.transform.position - new Vector3(-4.5f,0,-26.5f);
        }
        if(opponentShipsStatus[6,0]>0){
            opponentShips[opponentShipsModel[6]].SetActive(true);
            opponentShips[opponentShipsModel[6]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[6]].transform.position = ownAreaObject.transform.position - new Vector3(-6.5f,0,-21.5f);
        }
        if(opponentShipsStatus[5,0]>0){
            opponentShips[opponentShipsModel[5]].SetActive(true);
            opponentShips[opponentShipsModel[5]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[5]].transform.position = ownAreaObject.transform.position - new Vector3(-6.5f,0,-24.5f);
        }
        if(opponentShipsStatus[4,0]>0){
            opponentShips[opponentShipsModel[4]].SetActive(true);
            opponentShips[opponentShipsModel[4]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[4]].transform.position = ownAreaObject.transform.position - new Vector3(-6.5f,0,-27.5f);
        }
        if(opponentShipsStatus[3,0]>0){
            opponentShips[opponentShipsModel[3]].SetActive(true);
            opponentShips[opponentShipsModel[3]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[3]].transform.position = ownAreaObject.transform.position - new Vector3(-8.5f,0,-21.5f);
        }
        if(opponentShipsStatus[2,0]>0){
            opponentShips[opponentShipsModel[2]].SetActive(true);
            opponentShips[opponentShipsModel[2]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[2]].transform.position = ownAreaObject.transform.position - new Vector3(-8.5f,0,-23.5f);
        }
        if(opponentShipsStatus[1,0]>0){
            opponentShips[opponentShipsModel[1]].SetActive(true);
            opponentShips[opponentShipsModel[1]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[1]].transform.position = ownAreaObject.transform.position - new Vector3(-8.5f,0,-26.5f);
        }
        if(opponentShipsStatus[0,0]>0){
            opponentShips[opponentShipsModel[0]].SetActive(true);
            opponentShips[opponentShipsModel[0]].transform.localEulerAngles = new Vector3(0,0,0);
            opponentShips[opponentShipsModel[0]].transform.position = ownAreaObject.transform.position - new Vector3(-8.5f,0,-28.5f);
        }
    }

    /// <summary>
    /// Draws the controls for the current mode and handles their clicks. Unity calls OnGUI once per
    /// GUI event, several times a frame, and GUI.Button returns true only during the event of the
    /// click. All rectangles are laid out in fieldWidth/fieldHeight units from StartScript's
    /// margins.
    /// </summary>
    void OnGUI() {        
        if(mainMode!="Menu"){
            GUI.color = Color.white;
            bool okPos=false;
            
            // Music toggle, shown in every mode outside Menu. It stops or plays StartObject's
            // AudioSource and saves soundOk; its icon is aButtonSound[soundOk+2], while the
            // effects toggles use aButtonSound[soundFxOk].
            if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*16, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundOk+2],mainStartScript.mainStyle)) { // sound
                if(mainStartScript.soundOk==1){
                    StartObject.GetComponent<AudioSource>().Stop();                
                    mainStartScript.soundOk = 0;
                }else{
                    StartObject.GetComponent<AudioSource>().Play();
                    mainStartScript.soundOk = 1;
                }
                PlayerPrefs.SetInt("soundOk",mainStartScript.soundOk);
            }
            
            if (mainMode == "Prepare") {
                    // Leaving for the main menu hands control back by setting StartScript's
                    // mainMode to "MainMenu", with the camera returned to a fixed spot and a
                    // 60-degree view; setting "Menu" here makes this script idle.
                    if (GUI.Button (new Rect (mainStartScript.margineX, mainStartScript.margineY, mainStartScript.fieldWidth * 2, mainStartScript.fieldHeight * 2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {
                        mainMode = "Menu";
                        mainStartScript.mainCamera.gameObject.transform.position = new Vector3(-3.5f, 2.8f, -13f);
                        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3 (45, 0, 0);
                        mainStartScript.mainCamera.fieldOfView = 60;
                        mainStartScript.mainMode = "MainMenu";
                    }          
            } else if (mainMode == "Options") {                
                // Random re-rolls only the player's own fleet.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY + mainStartScript.fieldHeight*0, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aButtonRandom,mainStartScript.mainStyle)) {
                    mainMode = "Moment";
                    RandomAllOwn(); // RANDOM SEEK
                    mainMode = "Options";
                }             
                
                // Edit starts with slot 1 selected; tapping a ship in PreEdit replaces that
                // selection.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aEdit,mainStartScript.mainStyle)) {
                    editId = 1;
                    mainMode = "PreEdit";
                }             
                
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aCamera,mainStartScript.mainStyle)) {
                    mainMessage = "";
                    mainMode = "Camera";
                }                
                // Start fixes the layout. For each slot, the anchor and rotation are read back
                // from the transform and the x,z of each used cell are written in pairs to
                // ownShipsStatus columns 1 to 8; slot 9 with shape 9 at rotation 0 anchored at
                // (2,3) gives 2,3,2,4,2,5,2,6. Then the countdown begins.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonStart, mainStartScript.mainStyle)) {
                    ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);
                    mainMode = "Start";
                    startId = 3;
                    int index;
                    int shipX;
                    int shipZ;
                    int rot;
                    for (int i = 0; i <= 9; i++) {
                        index = ownShipsModel[i];
                        shipX = (int)(ownShips[index].transform.localPosition.x-0.5f);
                        shipZ = (int)(ownShips[index].transform.localPosition.z-0.5f);
                        rot = (int)(ownShips[index].transform.localEulerAngles.y/90f);
                        for(;rot<0;rot+=4){}
                        for(;rot>=4;rot-=4){}
                        for(int j=0;j<4;j++){
                            if(rasporedBrodaX [index, rot * 4 + j]!=-99 && rasporedBrodaZ [index, rot * 4 + j]!=-99){ // just exist
                                ownShipsStatus[i,1+j*2] = shipX + rasporedBrodaX [index, rot * 4 + j];
                                ownShipsStatus[i,1+j*2+1] = shipZ + rasporedBrodaZ [index, rot * 4 + j];
                            }
                        }
                    }
                    Odbrojavanje();
                }   
                    if (GUI.Button (new Rect (Screen.width - mainStartScript.margineX - mainStartScript.fieldWidth * 2, mainStartScript.margineY, mainStartScript.fieldWidth * 2, mainStartScript.fieldHeight * 2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {
                        mainMode = "Menu";
                        mainStartScript.mainCamera.gameObject.transform.position = new Vector3(-3.5f, 2.8f, -13f);
                        mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3 (45, 0, 0);
                        mainStartScript.mainCamera.fieldOfView = 60f;
                        mainStartScript.mainMode = "MainMenu";
                    }
            } else if(mainMode=="Camera"){
                // Top view: straight down over the middle of the player's board. cameraPos 4 is
                // saved so that PrepareNewGame uses it again.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),aPhoto,mainStartScript.mainStyle)) {
                    mainStartScript.mainCamera.gameObject.transform.position = new Vector3(ownAreaObject.transform.position.x+5,6,ownAreaObject.transform.position.z+5);                                         
                    mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3 (90,0,0);
                    mainStartScript.cameraPos = 4;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                // Zoom out widens the view by 5 degrees while the result stays below 120, and zoom
                // in narrows it while the result stays above 10. The value is kept in StartScript
                // and saved as FieldOfView, which PrepareNewGame applies.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aZoomMinus,mainStartScript.mainStyle)) {
                    float newView = mainStartScript.mainCamera.fieldOfView+5;
                    if(newView<120){
                        mainStartScript.mainCamera.fieldOfView = newView;
                    }       
                    mainStartScript.fieldOfView = (int)newView;
                    PlayerPrefs.SetInt("FieldOfView",mainStartScript.fieldOfView);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aZoomPlus,mainStartScript.mainStyle)) {
                    float newView = mainStartScript.mainCamera.fieldOfView-5;
                    if(newView>10){
                        mainStartScript.mainCamera.fieldOfView = newView;
                    }   
                    mainStartScript.fieldOfView = (int)newView;
                    PlayerPrefs.SetInt("FieldOfView",mainStartScript.fieldOfView);
                }                       
                // Reset returns to view 2 with a 60-degree view, and the saved values match, so
                // the next game starts the same way.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aCameraReset,mainStartScript.mainStyle)) {
                    ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);
                    mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,-3);
                    mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);
                    mainStartScript.mainCamera.fieldOfView = 60;
                    mainStartScript.fieldOfView = 60;
                    PlayerPrefs.SetInt("FieldOfView",mainStartScript.fieldOfView);
                    mainStartScript.cameraPos = 2;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                // The four arrows slide the camera to the sides that cameraPos 0 to 3 use in
                // PrepareNewGame, with the matching yaw, and save the choice.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*8, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowLeft,mainStartScript.mainStyle)) {
                    CameraAnimation(ownAreaObject.transform.position.x-3,ownAreaObject.transform.position.z+5,90);      
                    mainStartScript.cameraPos = 0;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*10, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowRight,mainStartScript.mainStyle)) {
                    CameraAnimation(ownAreaObject.transform.position.x+13,ownAreaObject.transform.position.z+5,270);      
                    mainStartScript.cameraPos = 1;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*12, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowDown,mainStartScript.mainStyle)) {
                    CameraAnimation(ownAreaObject.transform.position.x+5,ownAreaObject.transform.position.z-3,0);      
                    mainStartScript.cameraPos = 2;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*14, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowUp,mainStartScript.mainStyle)) {
                    CameraAnimation(ownAreaObject.transform.position.x+5,ownAreaObject.transform.position.z+13,180);      
                    mainStartScript.cameraPos = 3;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                  // The hint is drawn twice, once at each bottom corner.
                  GUI.Box (new Rect (mainStartScript.margineX + mainStartScript.fieldWidth * 0, mainStartScript.margineY + mainStartScript.fieldHeight * 14, mainStartScript.fieldWidth * 4, mainStartScript.fieldHeight * 2), mainMessage, mainStartScript.mainStyle);
                GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*16, mainStartScript.margineY + mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*4, mainStartScript.fieldHeight*2), mainMessage,mainStartScript.mainStyle);
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonBack,mainStartScript.mainStyle)) {
                    mainMode = "Options";
                }
                    if (GUI.Button (new Rect (Screen.width - mainStartScript.margineX - mainStartScript.fieldWidth * 2, mainStartScript.margineY, mainStartScript.fieldWidth * 2, mainStartScript.fieldHeight * 2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {
                        mainMode = "Options";
                    }
            } else if(mainMode=="EditOk"){
                // Edit toolbar for the selected slot. Each icon is drawn only when its
                // possibleMove flag is set and is hit-tested by hand against the MouseDown event
                // inside its 2 by 2 unit square. A move clears the ship, tests the new place,
                // shows the ship (moved or not) and rebuilds the flags.
                if(editId>=0 && editId<=9){
                    e = Event.current;   
                    
                    // The anchor and rotation are read back from the transform, as in
                    // FindPossibleMove.
                    int ship = ownShipsModel[editId];
                    int shipX = (int)(ownShips[ship].transform.localPosition.x-0.5f);
                    int shipZ = (int)(ownShips[ship].transform.localPosition.z-0.5f);
                    int rot = (int)(ownShips[ship].transform.localEulerAngles.y/90f);
                    while(rot<0){rot+=4;}
                    while(rot>=4){rot-=4;}
                    
                    GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0,mainStartScript.margineY,mainStartScript.fieldWidth*14,mainStartScript.fieldHeight*2), aButtonEmpty);             
                    // 1 left
                    if(possibleMove[0]){
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRorateLeft);
                        if(e.isMouse && e.type == EventType.MouseDown){
                            if (e.mousePosition.x > mainStartScript.margineX + mainStartScript.fieldWidth*0 && e.mousePosition.x < mainStartScript.margineX + mainStartScript.fieldWidth*2 && e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2) {
                                mainMode = "Moment";
                                // Rotation starts from target's yaw; target is this slot's object,
                                // set when the ship was tapped or when its shape changed.
                                int newRot = (int)(target.transform.localEulerAngles.y/90f)-1;
                                while(newRot<0){newRot+=4;}
                                while (newRot >=4){newRot-=4;}
                                EmptyPlace(editId,shipX,shipZ,rot);
                                okPos = IsPosibblePlace(editId,shipX,shipZ,newRot);                        
                                if(okPos){rot=newRot;}
                                ShowOwnShip(editId,shipX,shipZ,rot);
                                FindPossibleMove();
                                mainMode = "EditOk";
                            }
                        }
                    }
                    // 2 right
                    if(possibleMove[1]){
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRorateRight);
                        if(e.isMouse && e.type == EventType.MouseDown){
                            if (e.mousePosition.x > mainStartScript.margineX + mainStartScript.fieldWidth*2 && e.mousePosition.x < mainStartScript.margineX + mainStartScript.fieldWidth*4 && e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2) {
                                mainMode = "Moment";
                                int newRot = (int)(target.transform.localEulerAngles.y/90f)+1;
                                while(newRot<0){newRot+=4;}
                                while (newRot >=4){newRot-=4;}
                                EmptyPlace(editId,shipX,shipZ,rot);
                                okPos = IsPosibblePlace(editId,shipX,shipZ,newRot);                        
                                if(okPos){rot=newRot;}
                                ShowOwnShip(editId,shipX,shipZ,rot);
                                FindPossibleMove();
                                mainMode = "EditOk";
                            }
                        }
                    }
                    // 3 left
                    if(possibleMove[2]){
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowLeft);
                        if(e.isMouse && e.type == EventType.MouseDown){
                            if (e.mousePosition.x > mainStartScript.margineX + mainStartScript.fieldWidth*4 && e.mousePosition.x < mainStartScript.margineX + mainStartScript.fieldWidth*6 && e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2) {
                                mainMode = "Moment";
                                EmptyPlace(editId,shipX,shipZ,rot);
                                // At the board edge okPos stays false, so the ship is shown again
                                // where it was.
                                if(shipX>0){
                                    okPos = IsPosibblePlace(editId,shipX-1,shipZ,rot);
                                }
                                if(okPos){shipX--;}
                                ShowOwnShip(editId,shipX,shipZ,rot);
                                FindPossibleMove();
                                mainMode = "EditOk";
                            }
                        }
                    }
                    // 4 right
                    if(possibleMove[3]){
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowRight);
                        if(e.isMouse && e.type == EventType.MouseDown){
                            if (e.mousePosition.x > mainStartScript.margineX + mainStartScript.fieldWidth*6 && e.mousePosition.x < mainStartScript.margineX + mainStartScript.fieldWidth*8 && e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2) {
                                mainMode = "Moment";
                                EmptyPlace(editId,shipX,shipZ,rot);
                                if(shipX<9){
                                    okPos = IsPosibblePlace(editId,shipX+1,shipZ,rot);
                                }
                                if(okPos){shipX++;}
                                ShowOwnShip(editId,shipX,shipZ,rot);
                                FindPossibleMove();
                                mainMode = "EditOk";
                            }
                        }
                    }
                    // 5 down
                    if(possibleMove[4]){
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*8, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowDown);
                        if(e.isMouse && e.type == EventType.MouseDown){
                            if (e.mousePosition.x > mainStartScript.margineX + mainStartScript.fieldWidth*8 && e.mousePosition.x < mainStartScript.margineX + mainStartScript.fieldWidth*10 && e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2) {
                                mainMode = "Moment";
                                EmptyPlace(editId,shipX,shipZ,rot);
                                if(shipZ>0){
                                    okPos = IsPosibblePlace(editId,shipX,shipZ-1,rot);
                                }
                                if(okPos){shipZ--;}
                                ShowOwnShip(editId,shipX,shipZ,rot);
                                FindPossibleMove();
                                mainMode = "EditOk";
                            }
                        }
                    }
                    // 6 up
                    if(possibleMove[5]){
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*10, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowUp);
                        if(e.isMouse && e.type == EventType.MouseDown){
                            if (e.mousePosition.x > mainStartScript.margineX + mainStartScript.fieldWidth*10 && e.mousePosition.x < mainStartScript.margineX + mainStartScript.fieldWidth*12 && e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2) {
                                mainMode = "Moment";
                                EmptyPlace(editId,shipX,shipZ,rot);
                                if(shipZ<9){
                                    okPos = IsPosibblePlace(editId,shipX,shipZ+1,rot);
                                }
                                if(okPos){shipZ++;}
                                ShowOwnShip(editId,shipX,shipZ,rot);
                                FindPossibleMove();
                                mainMode = "EditOk";
                            }
                        }
                    }
                    // Shape change is offered only for slots 7 to 9 and only when modeId is 1. The
                    // old object is parked before the shape index changes, because ShowOwnShip
                    // moves only the new one; if the new shape does not fit, the old index is
                    // restored and the same object is shown again.
                    if(possibleMove[6] && editId>6 && mainStartScript.modeId==1){
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*12, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aTransformShip);
                        if(e.isMouse && e.type == EventType.MouseDown){
                            if (e.mousePosition.x > mainStartScript.margineX + mainStartScript.fieldWidth*12 && e.mousePosition.x < mainStartScript.margineX + mainStartScript.fieldWidth*14 && e.mousePosition.y > mainStartScript.margineY && e.mousePosition.y < mainStartScript.margineY + mainStartScript.fieldHeight*2) {
                                mainMode = "Moment";
                                EmptyPlace(editId,shipX,shipZ,rot);
                                ownShips[ship].transform.localPosition = new Vector3(0,1000,0);
                                                                
                                if (ship == 10 || ship == 11) {
                                    ownShipsModel[editId]=ownShipsModel[editId]-3;
                                } else if (ship == 7 || ship == 8) {
                                    ownShipsModel[editId]=ownShipsModel[editId]+3;
                                } else if(ship==9){
                                    ownShipsModel[editId]=12;
                                } else if(ship>11){
                                    ownShipsModel[editId]=ownShipsModel[editId]+1;
                                     if (ownShipsModel[editId]==16){
                                         ownShipsModel[editId]=9; 
                                     } 
                                } 
                                okPos = IsPosibblePlace(editId,shipX,shipZ,rot);
                                if(okPos==false){
                                    ownShipsModel[editId]=ship;
                                }
                                ShowOwnShip(editId,shipX,shipZ,rot);
                                // target follows the new object so that the rotate buttons read
                                // the correct yaw.
                                target = ownShips[ownShipsModel[editId]];
                                FindPossibleMove();
                                mainMode = "EditOk";
                            }
                        }
                    }
                    if(GUI.Button(new Rect(Screen.width-mainStartScript.margineX - mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {
                        mainMode = "Options";
                    }
                }
            }else if(mainMode=="PreEdit") {
                // Prompt while waiting for a tap; the picking itself happens in FixedUpdate.
                GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*14, mainStartScript.fieldHeight*2), aButtonEmpty); 
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
                        GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "Select a SHIP...",mainStartScript.mainStyle);
                // Back changes editId before leaving: values below 9 go up by 2, 9 becomes 10, 10
                // and 11 go down by 2, and any other value goes up by 1 with 16 becoming 0. For
                // example, 1 becomes 3.
                if(GUI.Button(new Rect(Screen.width-mainStartScript.margineX - mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {
                    if (editId < 9) {
                        editId = editId + 2;
                    } else if (editId == 9) {
                        editId = 10;
                    } else if (editId < 12) {
                        editId = editId - 2;
                    } else {                        
                        editId = editId + 1;
                        if (editId == 16) {
                            editId = 0;
                        }
                    }
                    mainMode = "Options";
                }
            } else if(mainMode=="Start"){
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*16, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundOk+2],mainStartScript.mainStyle)) { // sound
                    if(mainStartScript.soundOk==1){
                        StartObject.GetComponent<AudioSource>().Stop();                
                        mainStartScript.soundOk = 0;
                    }else{
                        StartObject.GetComponent<AudioSource>().Play();
                        mainStartScript.soundOk = 1;
                    }
                    PlayerPrefs.SetInt("soundOk",mainStartScript.soundOk);
                }
                // Countdown screen: now321[startId] shows 3, then 2, then 1 as Wait1 lowers
                // startId.
                GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
                GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "PREPARE!",mainStartScript.mainStyle);
                        
                GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY + mainStartScript.fieldHeight*4, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*8 ),mainStartScript.now321[startId]);
            } else if(mainMode=="Opponent"){
                // Effects toggle: flips soundFxOk between 0 and 1 and saves it. Each explosion
                // sound checks it before playing.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk],mainStartScript.mainStyle)) {
                    if(mainStartScript.soundFxOk==1){
                        mainStartScript.soundFxOk=0;
                    } else {
                        mainStartScript.soundFxOk=1;
                    }
                    PlayerPrefs.SetInt("soundFxOk",mainStartScript.soundFxOk);
                } 
                GUI.DrawTexture(new Rect(mainStartScript.margineX , mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.levelAvatars[mainStartScript.singleOpponent]);
                // With speedId 1, the opponent's turn waits for Next; otherwise the first OnGUI
                // call in this mode starts it at once. Either way the mode is CameraToPlayer just
                // long enough for MoveCamera to choose its branch, then CameraAnimation replaces
                // it with CameraInGameAnimation, which ends in FireOpponent.
                if(mainStartScript.speedId==1){
                    // Camera stores the current mode in nextMode, and GameCamera's back buttons
                    // restore it.
                    if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),aCamera,mainStartScript.mainStyle)) {
                        nextMode = mainMode;
                        mainMode = "GameCamera";
                    }             
                    if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), aButtonNext,mainStartScript.mainStyle)) {
                        nextMode = "FireOpponent";
                        mainMode = "CameraToPlayer";
                        MoveCamera();
                    }             
                    // Resign remembers this mode in oldMode for the No answer.
                    if(GUI.Button(new Rect(Screen.width-mainStartScript.margineX - mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack,mainStartScript.mainStyle)) {
                        oldMode = mainMode;
                        mainMode = "Resign";
                    }
                } else {
                    nextMode = "FireOpponent";
                        mainMode = "CameraToPlayer";
                        MoveCamera();
                }                
            }else if(mainMode=="FireOpponent"){
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk],mainStartScript.mainStyle)) {
                    if(mainStartScript.soundFxOk==1){
                        mainStartScript.soundFxOk=0;
                    } else {
                        mainStartScript.soundFxOk=1;
                    }
                    PlayerPrefs.SetInt("soundFxOk",mainStartScript.soundFxOk);
                } 
                GUI.DrawTexture(new Rect(mainStartScript.margineX , mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.levelAvatars[mainStartScript.singleOpponent]);
                GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);                                   
                             // Shows the cell the computer is aiming at.
                             GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "ALERT! "+placeNameX[placeX]+" - "+placeZ,mainStartScript.mainStyle);
            }else if(mainMode=="Player"){
                // In Player mode the effects toggle sits one row lower than in the other modes.
                if(GUI.Button(new Rect(mainStartScript.margineX , mainStartScript.margineY+mainStartScript.fieldHeight*2, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk],mainStartScript.mainStyle)) {
                    if(mainStartScript.soundFxOk==1){
                        mainStartScript.soundFxOk=0;
                    } else {
                        mainStartScript.soundFxOk=1;
                    }
                    PlayerPrefs.SetInt("soundFxOk",mainStartScript.soundFxOk);
                }                         
                if(mainStartScript.speedId==1){
                    if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),aCamera,mainStartScript.mainStyle)) {
                        nextMode = mainMode;
                        mainMode = "GameCamera";
                    }             
                    // Fire slides the camera to the opponent board; CameraInGameAnimation ends in
                    // FirePlayer, where taps choose a cell.
                    if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonFire,mainStartScript.mainStyle)) {
                        nextMode = "FirePlayer";
                        mainMode = "CameraToOpponent";
                        MoveCamera();
                    }             
                    if(GUI.Button(new Rect(Screen.width-mainStartScript.margineX - mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack,mainStartScript.mainStyle)) {
                        oldMode = mainMode;
                        mainMode = "Resign";
                    }
                } else {                    
                    nextMode = "FirePlayer";
                        mainMode = "CameraToOpponent";
                    MoveCamera();                        
                }
            }else if(mainMode=="FirePlayer"){
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk],mainStartScript.mainStyle)) {
                    if(mainStartScript.soundFxOk==1){
                        mainStartScript.soundFxOk=0;
                    } else {
                        mainStartScript.soundFxOk=1;
                    }
                    PlayerPrefs.SetInt("soundFxOk",mainStartScript.soundFxOk);
                } 
                if(mainStartScript.userId=="0"){
                    GUI.DrawTexture(new Rect(mainStartScript.margineX , mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.profileAvatars[0]);
                }
                GUI.DrawTexture(new Rect(mainStartScript.margineX , mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.profileAvatars[mainStartScript.okAvatarId]);
                GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);                                   
                             GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "Select a PLACE...",mainStartScript.mainStyle);
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),aCamera,mainStartScript.mainStyle)) {
                    nextMode = mainMode;
                    mainMode = "GameCamera";
                }             
                if(GUI.Button(new Rect(Screen.width-mainStartScript.margineX - mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack,mainStartScript.mainStyle)) {
                    oldMode = mainMode;
                    mainMode = "Resign";
                }                
            }else if(mainMode=="FireNow"){
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk],mainStartScript.mainStyle)) {
                    if(mainStartScript.soundFxOk==1){
                        mainStartScript.soundFxOk=0;
                    } else {
                        mainStartScript.soundFxOk=1;
                    }
                    PlayerPrefs.SetInt("soundFxOk",mainStartScript.soundFxOk);
                }      
                if(mainStartScript.userId=="0"){
                    GUI.DrawTexture(new Rect(mainStartScript.margineX , mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.profileAvatars[0]);
                }
                GUI.DrawTexture(new Rect(mainStartScript.margineX , mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.profileAvatars[mainStartScript.okAvatarId]);                
                // When confirmationId is 1, a confirmation step is shown, with Cancel returning to
                // aiming and a label of the chosen cell; any other value fires at once. The sound
                // is chosen from opponentArea, ship or water, before the shell has flown.
                if(mainStartScript.confirmationId==1){
                    GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);                                   
                             GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "FIRE...",mainStartScript.mainStyle);
                    if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*6, mainStartScript.fieldHeight*2), aButtonCancel,mainStartScript.mainStyle)) {
                        mainMode = "FirePlayer";
                    }
                    GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*7.5f, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*5, mainStartScript.fieldHeight*2), aButtonEmpty);
                             GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*8, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*4, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);                                   
                             // This button only shows the cell; its result is not used.
                             GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*8, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*4, mainStartScript.fieldHeight*2), placeNameX[placeX]+" - "+placeZ,mainStartScript.mainStyle);
                    if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*13, mainStartScript.margineY+mainStartScript.fieldWidth*10, mainStartScript.fieldWidth*6, mainStartScript.fieldHeight*2), aButtonFire,mainStartScript.mainStyle)) {
                        fireAnimationId=0;
                        mainMode = "Fire";                        
                            if(mainStartScript.soundFxOk==1){
                                if(opponentArea[placeX,placeZ]==0){
                                    mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[0]);
                                }else{
                                    mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[1]);
                                }
                            }
                    }
                } else {
                    fireAnimationId=0;
                    mainMode = "Fire";
                        if(mainStartScript.soundFxOk==1){
                            if(opponentArea[placeX,placeZ]==0){
                                mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[0]);
                            }else{
                                mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[1]);
                            }
                        }
                }
            }else if(mainMode=="GameCamera"){
                // GameCamera works like the Camera screen, but each view is built on the board the
                // camera is over: a positive camera x uses ownAreaObject, and anything else uses
                // opponentAreaObject.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),aPhoto,mainStartScript.mainStyle)) {
                    if(mainStartScript.mainCamera.gameObject.transform.position.x>0){
                        mainStartScript.mainCamera.gameObject.transform.position = new Vector3(ownAreaObject.transform.position.x+5,6,ownAreaObject.transform.position.z+5);
                    }else{
                        mainStartScript.mainCamera.gameObject.transform.position = new Vector3(opponentAreaObject.transform.position.x+5,6,opponentAreaObject.transform.position.z+5);
                    }
                    mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3 (90,0,0);
                    mainStartScript.cameraPos = 4;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }                                             
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aZoomMinus,mainStartScript.mainStyle)) {
                    float newView = mainStartScript.mainCamera.fieldOfView+5;
                    if(newView<120){
                        mainStartScript.mainCamera.fieldOfView = newView;
                    }       
                    mainStartScript.fieldOfView = (int)newView;
                    PlayerPrefs.SetInt("FieldOfView",mainStartScript.fieldOfView);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aZoomPlus,mainStartScript.mainStyle)) {
                    float newView = mainStartScript.mainCamera.fieldOfView-5;
                    if(newView>10){
                        mainStartScript.mainCamera.fieldOfView = newView;
                    }   
                    mainStartScript.fieldOfView = (int)newView;
                    PlayerPrefs.SetInt("FieldOfView",mainStartScript.fieldOfView);
                }                
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aCameraReset,mainStartScript.mainStyle)) {
                    if(mainStartScript.mainCamera.gameObject.transform.position.x>0){
                        mainStartScript.mainCamera.gameObject.transform.position = ownAreaObject.transform.position + new Vector3(5,6,-3);
                    }else{
                        mainStartScript.mainCamera.gameObject.transform.position = opponentAreaObject.transform.position + new Vector3(5,6,-3);
                    }
                    mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);
                    mainStartScript.mainCamera.fieldOfView = 60;
                    mainStartScript.fieldOfView = 60;
                    PlayerPrefs.SetInt("FieldOfView",mainStartScript.fieldOfView);
                    mainStartScript.cameraPos = 2;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*8, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowLeft,mainStartScript.mainStyle)) {
                    if(mainStartScript.mainCamera.gameObject.transform.position.x>0){
                        CameraAnimation(ownAreaObject.transform.position.x-3,ownAreaObject.transform.position.z+5,90);
                    }else{
                        CameraAnimation(opponentAreaObject.transform.position.x-3,opponentAreaObject.transform.position.z+5,90);
                    }
                    mainStartScript.cameraPos = 0;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*10, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowRight,mainStartScript.mainStyle)) {
                    if(mainStartScript.mainCamera.gameObject.transform.position.x>0){
                        CameraAnimation(ownAreaObject.transform.position.x+13,ownAreaObject.transform.position.z+5,270);
                    }else{
                        CameraAnimation(opponentAreaObject.transform.position.x+13,opponentAreaObject.transform.position.z+5,270);
                    }
                    mainStartScript.cameraPos = 1;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*12, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowDown,mainStartScript.mainStyle)) {
                    if(mainStartScript.mainCamera.gameObject.transform.position.x>0){
                        CameraAnimation(ownAreaObject.transform.position.x+5,ownAreaObject.transform.position.z-3,0);
                    }else{
                        CameraAnimation(opponentAreaObject.transform.position.x+5,opponentAreaObject.transform.position.z-3,0);
                    }
                    mainStartScript.cameraPos = 2;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*14, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aArrowUp,mainStartScript.mainStyle)) {
                    if(mainStartScript.mainCamera.gameObject.transform.position.x>0){
                        CameraAnimation(ownAreaObject.transform.position.x+5,ownAreaObject.transform.position.z+13,180);
                    }else{
                        CameraAnimation(opponentAreaObject.transform.position.x+5,opponentAreaObject.transform.position.z+13,180);
                    }
                    mainStartScript.cameraPos = 3;
                    PlayerPrefs.SetInt("CameraPos",mainStartScript.cameraPos);
                }                
                // Both back buttons return to the mode that opened the camera screen.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY+mainStartScript.fieldHeight*14, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonBack,mainStartScript.mainStyle)) {
                    mainMode = nextMode;
                }
                    if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX - mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aTextureBack, mainStartScript.mainStyle)) {
                        mainMode = nextMode;
                    }
            }else if(mainMode=="PlayAgain"){
                // New game hands control to StartScript's "ChooseOpponent" screen, while the red
                // button goes to the main menu instead.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), aButtonNewGame,mainStartScript.mainStyle)) {
                    mainMode = "Menu";
                    mainStartScript.mainCamera.gameObject.transform.position = new Vector3(-3.5f,2.8f,-13f);
                    mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);
                    mainStartScript.mainCamera.fieldOfView = 60;
                    mainStartScript.mainMode = "ChooseOpponent";
                }
                // The camera screen is still available after the game and returns here.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*0, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2),aCamera,mainStartScript.mainStyle)) {
                    nextMode = mainMode;
                    mainMode = "GameCamera";
                }                  
                    if (GUI.Button(new Rect(Screen.width-mainStartScript.margineX - mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), aRedBack, mainStartScript.mainStyle)) {
                        mainMode = "Menu";
                        mainStartScript.mainCamera.gameObject.transform.position = new Vector3(-3.5f,2.8f,-13f);
                          mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);
                        mainStartScript.mainCamera.fieldOfView = 60;
                        mainStartScript.mainMode = "MainMenu";
                    }              
            }else if(mainMode=="WinnerPlayer"){
                GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
                        GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "You are the WINNER!",mainStartScript.mainStyle);
            }else if(mainMode=="WinnerOpponent"){
                GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);
                        GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "You lost!",mainStartScript.mainStyle);
            }else if(mainMode=="Resign"){
                GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*4, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);                                   
                             GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*4, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), "You will lose this game!",mainStartScript.mainStyle);
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*7, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);                                   
                             GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*7, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), "Are you sure?",mainStartScript.mainStyle);
                // No resumes the interrupted turn.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1, mainStartScript.margineY+mainStartScript.fieldHeight*10, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonNo,mainStartScript.mainStyle)) {
                    mainMode = oldMode;
                }
                // Yes ends the game as a computer win. nextMode is set as well because, when the
                // camera is over the opponent board (negative x), CameraAnimation switches to
                // CameraInGameAnimation, whose end goes to nextMode, so the winner animation
                // starts after the slide.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*11, mainStartScript.margineY+mainStartScript.fieldHeight*10, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonYes,mainStartScript.mainStyle)) {
                    PrepareOpponentWinners();
                            fireAnimationId=0;
                            mainMode = "WinnerOpponent";
                            nextMode = "WinnerOpponent";                            
                            
                            if(mainStartScript.soundFxOk==1){
                                mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[7]);
                            }                                 
                             
                            if(mainStartScript.mainCamera.gameObject.transform.position.x<0){
                            
                                // Shifting by own minus opponent moves the camera from its spot
                                // over the opponent board to the matching spot over the player's
                                // board.
                                CameraAnimation(mainStartScript.mainCamera.gameObject.transform.position.x+(ownAreaObject.transform.position.x-opponentAreaObject.transform.position.x),mainStartScript.mainCamera.gameObject.transform.position.z+(ownAreaObject.transform.position.z-opponentAreaObject.transform.position.z),mainStartScript.mainCamera.gameObject.transform.eulerAngles.y);
                            }
                     
                }
            } else if(mainMode=="Fire" || mainMode=="Explosion" || mainMode == "OpponentExplosion" ||  mainMode == "CameraInGameAnimation"){
                // The animation states offer only the effects toggle; Fire and Explosion also show
                // the target cell.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*2, mainStartScript.margineY, mainStartScript.fieldWidth*2, mainStartScript.fieldHeight*2), mainStartScript.aButtonSound[mainStartScript.soundFxOk],mainStartScript.mainStyle)) {
                    if(mainStartScript.soundFxOk==1){
                        mainStartScript.soundFxOk=0;
                    } else {
                        mainStartScript.soundFxOk=1;
                    }
                    PlayerPrefs.SetInt("soundFxOk",mainStartScript.soundFxOk);
                }    
                if(mainMode=="Fire" || mainMode=="Explosion"){
                    GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);                                   
                             GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*6, mainStartScript.margineY, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), "TARGET: "+placeNameX[placeX]+" - "+placeZ,mainStartScript.mainStyle);
                }
            } else if(mainMode=="BackToOptions"){
                        GUI.DrawTexture(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*7, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), mainStartScript.aTextureTextBack);                                   
                             GUI.Box(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*4, mainStartScript.margineY+mainStartScript.fieldHeight*7, mainStartScript.fieldWidth*12, mainStartScript.fieldHeight*2), "Are you sure?",mainStartScript.mainStyle);
                // Before the countdown ends, No returns to the saved mode; after it, No ends the
                // game as a loss, the same way resigning does.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*1, mainStartScript.margineY+mainStartScript.fieldHeight*10, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonNo,mainStartScript.mainStyle)) {
                    if(isStarted=="Yes"){
                            PrepareOpponentWinners();
                            fireAnimationId=0;
                            mainMode = "WinnerOpponent";
                            nextMode = "WinnerOpponent";                            
                            
                            if(mainStartScript.soundFxOk==1){
                                mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[7]);
                            }                                 
                             
                            if(mainStartScript.mainCamera.gameObject.transform.position.x<0){
                            
                                CameraAnimation(mainStartScript.mainCamera.gameObject.transform.position.x+(ownAreaObject.transform.position.x-opponentAreaObject.transform.position.x),mainStartScript.mainCamera.gameObject.transform.position.z+(ownAreaObject.transform.position.z-opponentAreaObject.transform.position.z),mainStartScript.mainCamera.gameObject.transform.eulerAngles.y);
                            }
                    }else {
                        mainMode = backMode;
                    }
                }
                // Yes leaves for the main menu without recording a result.
                if(GUI.Button(new Rect(mainStartScript.margineX + mainStartScript.fieldWidth*11, mainStartScript.margineY+mainStartScript.fieldHeight*10, mainStartScript.fieldWidth*8, mainStartScript.fieldHeight*2), mainStartScript.aButtonYes,mainStartScript.mainStyle)) {
                    mainMode = "Menu";
                    mainStartScript.mainCamera.gameObject.transform.position = new Vector3(-3.5f,2.8f,-13f);
                    mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3(45,0,0);
                    mainStartScript.mainCamera.fieldOfView = 60;
                    mainStartScript.mainMode = "MainMenu";
                }
            }
        }
    }

    /// <summary>
    /// Starts one countdown step; each Wait1 schedules the next step itself.
    /// </summary>
    void Odbrojavanje(){
        StartCoroutine(Wait1());
    }    

    /// <summary>
    /// One second per step: startId goes from 3 to 2, then to 1, then to 0, when the first shooter
    /// is drawn.
    /// </summary>
    IEnumerator Wait1() {
        yield return new WaitForSeconds(1);
        // The countdown holds while the back key's question shows, and ends once the game is left.
        if(mainMode=="BackToOptions"){
            Odbrojavanje();
        }
        if(mainMode!="Start"){
            yield break;
        }
        startId--;
        if(startId>0){
            Odbrojavanje();
        } else {
            //decide who is first
            firstId = UnityEngine.Random.Range(0,2);
            moveId = 0;
            isStarted = "Yes";
            if(firstId==0){
                mainMode = "Player";
            } else {
                mainMode = "Opponent";
            }
        }
    }

    /// <summary>
    /// Slides the camera by the offset between the two boards, keeping its angle. For the
    /// opponent's turn, its shot starts two seconds later if the game is still at that turn.
    /// </summary>
    void MoveCamera() {
        if(mainMode=="CameraToPlayer"){
            // CameraToPlayer adds the offset from the opponent board to the own board, and the
            // other branch subtracts it. The yaw passed in is the current one, and
            // CameraInGameAnimation changes only the position.
            CameraAnimation(mainStartScript.mainCamera.gameObject.transform.position.x+(ownAreaObject.transform.position.x-opponentAreaObject.transform.position.x),mainStartScript.mainCamera.gameObject.transform.position.z+(ownAreaObject.transform.position.z-opponentAreaObject.transform.position.z),mainStartScript.mainCamera.gameObject.transform.eulerAngles.y);
            StartCoroutine(OpponentFire());
        }else {
            CameraAnimation(mainStartScript.mainCamera.gameObject.transform.position.x-(ownAreaObject.transform.position.x-opponentAreaObject.transform.position.x),mainStartScript.mainCamera.gameObject.transform.position.z-(ownAreaObject.transform.position.z-opponentAreaObject.transform.position.z),mainStartScript.mainCamera.gameObject.transform.eulerAngles.y);
        }
    }
    
    /// <summary>
    /// Chooses the computer's next cell and launches its shell. A pending 8 next to a hit is taken
    /// first, chosen at random among all of them; only when none is left does NewSmartMove search
    /// the unknown cells.
    /// </summary>
    void SmartOpponent() {
            nrField =0;
            for(int i=0; i<=9; i++) {
                for (int j = 0; j <= 9; j++) {                 
                    if (currentArrea [i, j] == 8) {
                        nrField++;
                    }
                }
            }
            if (nrField > 0) {
                // randomId chooses among the 8s in scan order, x outer and z inner. With three of
                // them and randomId 1, the second one found is taken and set to 7 so it cannot be
                // chosen twice.
                randomId = UnityEngine.Random.Range (0, nrField);
                nrField = 0;
                for(int i=0; i<=9; i++) {
                    for (int j = 0; j <= 9; j++) {
                        if (currentArrea [i, j] == 8) {
                            if (randomId == nrField) {
                                placeX = i;
                                placeZ = j;
                                currentArrea [i, j] = 7;
                            }
                            nrField++;
                        }
                    }
                }
            } else {
                NewSmartMove ();
            }
            
        // Resetting the counter restarts the flight from its first tick.
        fireAnimationId=0;
        mainMode="FireOpponent";
            
        // As with the player's shots, the sound is chosen from the real board before the shell
        // lands.
        if(mainStartScript.soundFxOk==1){
            if(ownArea[placeX,placeZ]==0){
                 mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[0]);
            }else{
                 mainStartScript.GetComponent<AudioSource>().PlayOneShot(mainStartScript.explosions[1]);
            }
        }
    }

    /// <summary>
    /// Chooses a cell when no 8 is pending. Opponent 0 at level 0, and opponents 1 to 5, shoot at a
    /// random unknown cell; any other opponent aims inside the largest connected patch of unknown
    /// cells.
    /// </summary>
    void NewSmartMove() {
        if ((mainStartScript.levelId == 0 && mainStartScript.singleOpponent == 0) || (mainStartScript.singleOpponent > 0 && mainStartScript.singleOpponent < 6)) {
            placeX = UnityEngine.Random.Range (0, 10);
            placeZ = UnityEngine.Random.Range (0, 10);
            // A random cell that is already known starts a scan over all 100 cells from it,
            // stepping x and z by smerX and smerZ with wrap-around. From placeX 8 with smerX 1, an
            // offset of 3 gives 11, which wraps to 1; with smerX -1 from 2, an offset of 5 gives
            // -3, which wraps to 7.
            if (currentArrea [placeX, placeZ] != 0) {
                // find new place
                isOkPos = false;
                    //set directions
                    if(UnityEngine.Random.Range(0,3)>1){
                        // Each direction flips only when Range(0,3) gives 2, one time in three, so
                        // the scan does not run the same way every time.
                        smerX*=-1;
                    }
                    if(UnityEngine.Random.Range(0,3)>1){
                        smerZ*=-1;
                    }
                for(int i=0; i<=9 && isOkPos==false; i++) {
                    for (int j = 0; j <= 9 && isOkPos==false; j++) {
                        newX = placeX+i*smerX;
                        newZ = placeZ+j*smerZ;
                        if(newX<0){newX+=10;}
                        if(newX>9){newX-=10;}
                        if(newZ<0){newZ+=10;}
                        if(newZ>9){newZ-=10;}
                        if(currentArrea[newX,newZ]==0){
                            placeX = newX;
                            placeZ = newZ;
                            isOkPos = true;
                        }
                    }
                }
            }
        } else { // smart
            // ubaci sve neiskoristene varijante
            for(int i=0; i<=9; i++) {
                    for (int j = 0; j <= 9; j++) {
                        smartArray[i,j] = 0;
                    }
            }
                
            // After the clear, each unknown cell that has no label yet starts a new region. The
            // while loop sweeps the whole grid, adding unknown cells that touch the region on one
            // side, until a sweep adds none; nrOfFields counts the region's size.
            maxNrOfFields = 0;
            id = 0;
            for(int i=0; i<=9; i++) {
                    for (int j = 0; j <= 9; j++) {
                        if(smartArray[i,j]==0 && currentArrea[i,j]==0){
                            id++;
                            nrOfFields = 1;
                            smartArray[i,j] = id;
                            isOkPos = false;
                            while(isOkPos==false){
                                isOkPos = true;
                                for(int x=0; x<=9; x++) {
                                    for(int z=0; z<=9; z++) {
                                        if(smartArray[x,z]==0 && currentArrea[x,z]==0){
                                            // The first test needs no label check, because the
                                            // enclosing test already found the cell unlabelled.
                                            // The other three tests check again, so a cell
                                            // labelled by an earlier test in the same visit is not
                                            // counted twice.
                                            if(x>0 && smartArray[x-1,z]==id){
                                                isOkPos = false;
                                                smartArray[x,z] = id;
                                                nrOfFields++;
                                            }
                                            if(x<9 && smartArray[x+1,z]==id && smartArray[x,z]==0){
                                                isOkPos = false;
                                                smartArray[x,z] = id;
                                                nrOfFields++;
                                            }
                                            if(z>0 && smartArray[x,z-1]==id && smartArray[x,z]==0){
                                                isOkPos = false;
                                                smartArray[x,z] = id;
                                                nrOfFields++;
                                            }
                                            if(z<9 && smartArray[x,z+1]==id && smartArray[x,z]==0){
                                                isOkPos = false;
                                                smartArray[x,z] = id;
                                                nrOfFields++;
                                            }
                                        }
                                    }
                                }
                            } // end while
                            // Only a strictly larger region replaces the best one, so on a tie the
                            // first region found in scan order is kept. With regions of 5 and 12
                            // unknown cells, targetValue becomes the label of the 12-cell region.
                            if(nrOfFields>maxNrOfFields){ // save max nr of fields
                                maxNrOfFields = nrOfFields;
                                targetValue = id;
                            }
                        }
                    }
            }
            // if max nr of fields == 1
            if(maxNrOfFields==1){
                for(int i=0; i<=9; i++) {
                    for (int j = 0; j <= 9; j++) {
                        smartArray[i,j] = 0;
                    }
                }
                maxNrOfFields=0;
                targetValue = 1;
                for(int i=0; i<=9; i++) {
                    for (int j = 0; j <= 9; j++) {
                        if(currentArrea[i,j]==0){
                            smartArray[i,j] = targetValue;
                            maxNrOfFields++;
                        }
                    }
                }                
            }

            // Collects the cells of the chosen region into two arrays of exactly maxNrOfFields
            // entries, then takes one at random.
            smartValuesX = new int[maxNrOfFields];
            smartValuesZ = new int[maxNrOfFields];
            nrOfFields=0;
            for(int i=0; i<=9; i++) {
                    for (int j = 0; j <= 9; j++) {
                        if(smartArray[i,j]==targetValue && currentArrea[i,j]==0){
                            smartValuesX[nrOfFields] = i;
                            smartValuesZ[nrOfFields] = j;
                            nrOfFields++;
                        }
                    }
            }
            // select random place
            finishedValue = UnityEngine.Random.Range(0,maxNrOfFields);
            placeX = smartValuesX[finishedValue];
            placeZ = smartValuesZ[finishedValue];
        }
        fireAnimationId=0;
        mainMode="FireOpponent";
    }
    
    IEnumerator OpponentFire() {
        yield return new WaitForSeconds(2);
        if(mainMode=="FireOpponent"){
            SmartOpponent();
        }
    }

    /// <summary>
    /// Sets up a 90-tick slide to (cameraNewEndX, 6, cameraNewEndZ) with yaw cameraNewEndRotY. Each
    /// per-tick step is one ninetieth of the distance from the current camera, and the yaw
    /// difference is wrapped into -180 to 180 so the turn takes the short way: going from yaw 350
    /// to 0, -350 becomes +10.
    /// </summary>
    void CameraAnimation(float cameraNewEndX, float cameraNewEndZ,float cameraNewEndRotY){
        endX = cameraNewEndX;
        stepX = (endX - mainStartScript.mainCamera.gameObject.transform.position.x) / 90f;
        endZ = cameraNewEndZ;
        stepZ = (endZ - mainStartScript.mainCamera.gameObject.transform.position.z) / 90f;
        endRotY = cameraNewEndRotY;
        float difY = endRotY - mainStartScript.mainCamera.gameObject.transform.eulerAngles.y;
        while (difY < -180){difY+=360;}
        while (difY > 180){difY-=360;}
        stepRotY = difY/90f;
        animId = 0;

        // The current mode is stored for the camera-screen slide to return to; the in-game slide
        // goes to nextMode instead.
        oldMode = mainMode;
        // In the camera screens, a tilted camera slides, while a top-down camera (pitch exactly
        // 90) jumps straight to the target at pitch 45 with no animation, and ownPlaces ends
        // raised in that case.
        if(mainMode=="Camera"){
            if(mainStartScript.mainCamera.gameObject.transform.eulerAngles.x!=90f){
                ownPlaces.transform.localPosition = new Vector3(25,-0.51f,0);
                mainMode="CameraAnimation";
            }else {
                ownPlaces.transform.localPosition = new Vector3(25,-0.51f,0);
                mainStartScript.mainCamera.gameObject.transform.position = new Vector3(cameraNewEndX,6,cameraNewEndZ);
                mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3 (45,cameraNewEndRotY,0);
                ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);
            }
        }else if(mainMode=="GameCamera"){
            if(mainStartScript.mainCamera.gameObject.transform.eulerAngles.x!=90f){
                ownPlaces.transform.localPosition = new Vector3(25,-0.51f,0);
                mainMode="CameraAnimation";
            }else {
                ownPlaces.transform.localPosition = new Vector3(25,-0.51f,0);
                mainStartScript.mainCamera.gameObject.transform.position = new Vector3(cameraNewEndX,6,cameraNewEndZ);
                mainStartScript.mainCamera.gameObject.transform.eulerAngles = new Vector3 (45,cameraNewEndRotY,0);
                ownPlaces.transform.localPosition = new Vector3(25,0.01f,0);
            }
        } else {
            // Any other caller gets the arced in-game slide, which ends in nextMode.
            mainMode = "CameraInGameAnimation";        
        }        
    }
}
