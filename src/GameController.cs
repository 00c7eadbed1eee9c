/*
 * Runs a 10×10 cube puzzle board. Awake creates 100 cubes, and the GameStart coroutine places them
 * on the grid. Each Command method first calls OperationLock (guard plane on, busy set, input off)
 * and then starts a coroutine that clears isGameBusy when done. The next Update sees the board
 * idle, checks for an end of game after a deletion, refreshes the dead-end data and re-enables
 * input. While isCubeFalling is set, Update drives cube falling and GameFallCube polls until it
 * stops. External callers report deletions through DeleteStart, DeleteCount and DeleteEnd.
 */
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour
{
   public GameObject itsGameCube;
   /// <summary>
   /// Indexed by the final status from StatusTest, which ranges 0 to 5.
   /// </summary>
   public GameObject[] itsResultPlane=new GameObject[7];
   public GameObject itsSettingPlane;
   public GameObject itsHelpPlane;
   public GameObject itsNoticePlane;
   public AudioClip itsStartSoundClip;
   public float itsStartSoundVolume;
   public Texture2D[] itsColorGuidePicture=new Texture2D[4];
   public GUIStyle[] itsColorStyle=new GUIStyle[7];
   public GUIStyle itsButtonStyle;
   public GUIStyle itsButtonRtStyle;
   public GUIStyle itsButtonLtStyle;
   private Transform itsTransform;
   private AudioSource itsAudio;
   private BaseMotor itsMotor;
   private GameScoreManager itsScoreManager;
   private DeadendTester itsDeadendTester;
   private GameObject itsGuardPlane;
   /// <summary>
   /// Grid origin: cell (x,y) sits at itsBasePoint+(x,y,0), so cell indexes are positions relative
   /// to this point.
   /// </summary>
   private Vector3 itsBasePoint;
   private Vector3 itsScanVector;
   /// <summary>
   /// 0 before any game, -1 during play, -2 after a deletion awaiting StatusTest, and 0 to 5 once a
   /// game has ended with that many colors left.
   /// </summary>
   private int itsGameStatus;
   private int itsDeleteCount;
   private bool isGameOpen;
   private bool isOperationAvail;
   /// <summary>
   /// Stays true from Awake until a coroutine finishes; while true, Update never re-enables input.
   /// </summary>
   private bool isGameBusy;
   private bool isCubeFalling;
   /// <summary>
   /// These parallel arrays use the slot index y*10+x from creation, not the cube's current cell,
   /// which changes as the board turns.
   /// </summary>
   private GameObject[] itsGameCubes=new GameObject[100];
   private CubeMotor[] itsCubeMotors=new CubeMotor[100];
   private CubeAction[] itsCubeActions=new CubeAction[100];
   /// <summary>
   /// Slots 0 to 4 count active cubes per color; slot 5 is their total.
   /// </summary>
   private int[] itsCubeCount=new int[6];
   private int itsCubeType;
   private Matrix4x4 itsGuiMatrix;

   public void Awake()
   {
   itsTransform=transform;
   itsAudio=audio;
   itsMotor=GetComponent<BaseMotor>();
   itsScoreManager=GetComponent<GameScoreManager>();
   itsDeadendTester=GetComponent<DeadendTester>();
   // The -4.5 offsets center the ten cells (0 to 9) on the board: cell 0 lands at -4.5 and cell 9
   // at +4.5.
   itsBasePoint=itsTransform.position+new Vector3(-4.5f,-4.5f,-1);
   itsScanVector=Vector3.right;
   itsGameStatus=0;
   isGameOpen=false;
   isOperationAvail=false;
   isGameBusy=true;
   isCubeFalling=false;
   itsCubeCount[0]=0;
   itsCubeCount[1]=0;
   itsCubeCount[2]=0;
   itsCubeCount[3]=0;
   itsCubeCount[4]=0;
   itsCubeCount[5]=0;
   // PlayerPrefs.GetInt returns 0 when the key is unset, so the first run uses type 0.
   itsCubeType=PlayerPrefs.GetInt("CubeType");
   CubeAction.SetOwner(this);
   CubeAction.SetCubeType(itsCubeType);
   for(int indexY=0;indexY<10;indexY++){
   for(int indexX=0;indexX<10;indexX++){
   int indexT=indexY*10+indexX;
   // Cubes are parked 101 units back in z; PlaceCube in GameStart moves them onto the z=0 plane.
   itsGameCubes[indexT]=(GameObject)Instantiate(itsGameCube,itsBasePoint+new Vector3(indexX,indexY,101),Quaternion.identity);
   itsCubeMotors[indexT]=itsGameCubes[indexT].GetComponent<CubeMotor>();
   itsCubeActions[indexT]=itsGameCubes[indexT].GetComponent<CubeAction>();}}
   }

   public IEnumerator Start()
   {
   itsGuardPlane=GameObject.Find("GuardPlane");
   itsGuiMatrix=ScreenManager.GetGuiMatrix(Vector2.zero,1,0);
   yield return new WaitForSeconds(2);
   isGameOpen=true;
   StartCoroutine(GameStart());
   }

   public void Update()
   {
   if(isOperationAvail){
   float moveValue;
   // Holding Void suppresses both turning and type switching.
   if(Input.GetButton("Void")){
   moveValue=0;}else{
   moveValue=Input.GetAxis("TurnRight");}
   if(0.1f<Mathf.Abs(moveValue)){
   if(0<moveValue){
   CommandRight();}else{
   CommandLeft();}}
   if(Input.GetButtonDown("SwitchCubeType")&&!Input.GetButton("Void")){
   // Cycles the cube type 0→1→2→3→0.
   if(itsCubeType<3){
   itsCubeType++;}else{
   itsCubeType=0;}
   ChangeCubeType();}}else{
   if(!isGameBusy){
   // Only a deletion sets status -2, so the end-of-game check runs only after cubes were removed.
   if(itsGameStatus<-1)StatusTest();
   DeadendTest();
   isOperationAvail=true;
   // Input.ResetInputAxes prevents the input that triggered the last command from firing again
   // immediately.
   itsGuardPlane.active=false;
   Input.ResetInputAxes();}}
   if(isCubeFalling){
   for (int indexY=0;indexY<10;indexY++){
   RaycastHit[] hitArray
    =Physics.RaycastAll(itsBasePoint+new Vector3(-1,indexY,0),itsScanVector,11);
   foreach (RaycastHit rayHit in hitArray){
   if(rayHit.transform.tag=="GameCube"){
   rayHit.transform.parent.GetComponent<CubeMotor>().TestFalling();}}}
   // Every active cube advances its fall each frame until GameFallCube clears isCubeFalling.
   for(int indexT=0;indexT<100;indexT++){
   if(itsCubeActions[indexT].GetCubeActive()){
   itsCubeMotors[indexT].MoveFalling();}}}
   }

   private void ChangeCubeType()
   {
   CubeAction.SetCubeType(itsCubeType);
   foreach(CubeAction theAction in itsCubeActions){
   theAction.FaceChanged();}
   PlayerPrefs.SetInt("CubeType",itsCubeType);
   }

   private void CountCubes()
   {
   itsCubeCount[0]=0;
   itsCubeCount[1]=0;
   itsCubeCount[2]=0;
   itsCubeCount[3]=0;
   itsCubeCount[4]=0;
   for(int indexT=0;indexT<100;indexT++){
   if(itsCubeActions[indexT].GetCubeActive()){
   int theColor=itsCubeActions[indexT].RefColor();
   // Negative colors are skipped, and slot 5 is rebuilt as the sum rather than counted.
   if(0<=theColor)itsCubeCount[theColor]++;}}
   itsCubeCount[5]
    =itsCubeCount[0]+itsCubeCount[1]+itsCubeCount[2]+itsCubeCount[3]+itsCubeCount[4];
   }

   private void StatusTest()
   {
   int indexStatus=0;
   bool isMatched=true;
   // Matched means every color still present has exactly one cube. For example, counts {1,0,1,0,0}
   // give status 2; {2,0,1,0,0} gives -1 and play continues.
   for (int indexC=0;indexC<5;indexC++){
   if(0<itsCubeCount[indexC]){
   indexStatus++;
   if(1<itsCubeCount[indexC])isMatched=false;}}
   if(isMatched){
   itsGameStatus=indexStatus;
   ((GameObject)Instantiate(itsResultPlane[itsGameStatus])).transform.parent=itsTransform;
   itsScoreManager.GameEnd(itsGameStatus);}else
   itsGameStatus=-1;
   }

   private void DeadendTest()
   {
   int[] theColorMap;
   // The map is built only during play; otherwise null is passed, as GameStart also does.
   if(itsGameStatus<0){
   theColorMap=new int[100];
   int indexC;
   for(indexC=0;indexC<100;indexC++)
   theColorMap[indexC]=-1;
   for(int indexT=0;indexT<100;indexT++){
   if(itsCubeActions[indexT].GetCubeActive()){
   Vector3 thePosition=itsGameCubes[indexT].transform.position-itsBasePoint;
   int indexX=Mathf.RoundToInt(thePosition.x);
   int indexY=Mathf.RoundToInt(thePosition.y);
   // A cube at itsBasePoint+(3,2,0) fills index 23; empty cells keep -1.
   indexC=indexY*10+indexX;
   theColorMap[indexC]=itsCubeActions[indexT].RefColor();}}}else{
   theColorMap=null;}
   itsDeadendTester.SetData(theColorMap);
   }

   public void OnGUI()
   {
   GUI.matrix=itsGuiMatrix;
   if(isGameOpen){
   GUI.BeginGroup(new Rect(5,152,85,185));
   // The angle is taken modulo 90°, doubled and passed through sin. At 45° mid-turn the offset is
   // sin(90°)*30=30; at 0° or 90° it is 0, so the panel slides left during a turn.
   float xOffset
    =Mathf.Sin(Mathf.Repeat(Vector3.Angle(itsTransform.right,itsScanVector),90)*2*Mathf.Deg2Rad)*30;
   GUI.Label(new Rect(40-xOffset,0,45,25),"個数",itsColorStyle[6]);
   // Types 0 to 2 color each count with its own style; type 3 uses the neutral style 5 for all.
   for (int indexC=0;indexC<5;indexC++)GUI.Label(new Rect(40-xOffset,30+indexC*25,40,25),itsCubeCount[indexC].ToString(),itsColorStyle[(2>=itsCubeType?indexC:5)]);
   GUI.Label(new Rect(40-xOffset,160,40,25),itsCubeCount[5].ToString(),itsColorStyle[5]);
   // A color guide strip is drawn only for cube types 2 and 3.
   if(1<itsCubeType)
   GUI.DrawTexture(new Rect(30-xOffset,34,15,115)
    ,itsColorGuidePicture[itsCubeType]);
   GUI.EndGroup();}
   if(isOperationAvail){
   if(GUI.Button(new Rect(325,10,120,30),"右回転",itsButtonRtStyle))CommandRight();
   if(GUI.Button(new Rect(195,10,120,30),"左回転",itsButtonLtStyle))CommandLeft();
   if(GUI.Button(new Rect(185,440,60,30),"終了",itsButtonStyle))CommandQuit();
   if(GUI.Button(new Rect(255,440,60,30),"開始",itsButtonStyle))CommandStart();
   if(GUI.Button(new Rect(325,440,60,30),"設定",itsButtonStyle))CommandSetting();
   if(GUI.Button(new Rect(395,440,60,30),"説明",itsButtonStyle))CommandHelp();}
   }

   public void DeleteStart()
   {
   itsDeleteCount=0;
   }

   public void DeleteCount()
   {
   itsDeleteCount++;
   }

   public void DeleteEnd()
   {
   // Setting -2 makes the next idle Update run StatusTest on the counts refreshed here.
   itsGameStatus=-2;
   itsScoreManager.GameDelete(itsDeleteCount);
   CountCubes();
   // After the deletion is scored and cubes are recounted, remaining cubes fall into the gaps.
   CommandFall();
   }

   public void CommandQuit()
   {
   OperationLock();
   QuitSequence();
   }

   public void CommandHelp()
   {
   OperationLock();
   StartCoroutine(GameHelp());
   }

   public void CommandSetting()
   {
   OperationLock();
   StartCoroutine(GameSetting());
   }

   public void CommandStart()
   {
   OperationLock();
   StartCoroutine(GameStart());
   }

   public void CommandRight()
   {
   OperationLock();
   StartCoroutine(GameTurnRight());
   }

   public void CommandLeft()
   {
   OperationLock();
   StartCoroutine(GameTurnLeft());
   }

   public void CommandFall()
   {
   OperationLock();
   StartCoroutine(GameFallCube());
   }

   private void OperationLock()
   {
   // Every Command method calls this first, so only one operation runs at a time.
   itsGuardPlane.active=true;
   isGameBusy=true;
   isOperationAvail=false;
   }

   private IEnumerator GameHelp()
   {
   GameObject theHelpInstance=(GameObject)Instantiate(itsHelpPlane);
   yield return new WaitForSeconds(1);
   while(theHelpInstance)yield return new WaitForSeconds(0.1f);
   yield return new WaitForSeconds(0.1f);
   isGameBusy=false;
   }

   private IEnumerator GameSetting()
   {
   GameObject theSettingInstance=(GameObject)Instantiate(itsSettingPlane);
   theSettingInstance.GetComponent<SettingPlaneAction>().SetHost(this);
   yield return new WaitForSeconds(1);
   while(theSettingInstance)yield return new WaitForSeconds(0.1f);
   yield return new WaitForSeconds(0.1f);
   isGameBusy=false;
   }

   public void SetCubeType(int theCubeType)
   {
   if(theCubeType!=itsCubeType){
   itsCubeType=theCubeType;
   ChangeCubeType();}
   }

   public int RefCubeType()
   {
   return itsCubeType;
   }

   private void QuitSequence()
   {
   isGameOpen=false;
   itsScoreManager.GameReset();
   // Application.Quit has no effect in the editor or web player, so a notice is shown there.
   // isGameBusy is left true, so input stays locked.
   if(Application.isWebPlayer||Application.isEditor)
   Instantiate(itsNoticePlane);else
   Application.Quit();
   }

   private IEnumerator GameStart()
   {
   int indexT;
   itsScoreManager.GameReset();
   itsDeadendTester.SetData(null);
   // Status 0 means no game has run yet, so there are no cubes to remove.
   if(itsGameStatus!=0){
   for(indexT=0;indexT<100;indexT++){
   if(itsCubeActions[indexT].GetCubeActive()){
   itsCubeActions[indexT].RemoveCube();}}
   yield return new WaitForSeconds(0.05f);}
   itsCubeCount[0]=0;
   itsCubeCount[1]=0;
   itsCubeCount[2]=0;
   itsCubeCount[3]=0;
   itsCubeCount[4]=0;
   itsCubeCount[5]=0;
   yield return new WaitForSeconds(0.05f);
   // The motor's coroutine runs on the motor itself; this waits until it reports idle.
   itsMotor.StartCoroutine(itsMotor.ResetBase());
   while(itsMotor.RefBusy())yield return null;
   itsGameStatus=-1;
   yield return new WaitForSeconds(0.1f);
   // The setup value depends on the score manager's certification flag.
   CubeAction.SetupAction(itsScoreManager.RefCertification1()?0.67f:0);
   for(int indexY=0;indexY<10;indexY++){
   for(int indexX=0;indexX<10;indexX++){
   // One cube is placed per frame, so filling the board takes 100 frames.
   yield return null;
   indexT=indexY*10+indexX;
   itsCubeActions[indexT].PlaceCube(itsBasePoint
    +new Vector3(indexX,indexY,0));
   // Parenting makes cubes rotate with the board during turns.
   itsGameCubes[indexT].transform.parent=itsTransform;
   int indexC=itsCubeActions[indexT].RefColor();
   // Unlike CountCubes, there is no negative check, so each placed cube's color indexes the counts
   // directly.
   itsCubeCount[indexC]++;
   itsCubeCount[5]++;}}
   itsAudio.PlayOneShot(itsStartSoundClip,itsStartSoundVolume);
   yield return new WaitForSeconds(0.1f);
   isGameBusy=false;
   }

   private IEnumerator GameTurnRight()
   {
   itsMotor.StartCoroutine(itsMotor.TurnRight());
   // A fixed wait comes before polling RefBusy, then falling follows while input is still locked.
   yield return new WaitForSeconds(0.9f);
   while(itsMotor.RefBusy())yield return null;
   itsScoreManager.GameTurn();
   StartCoroutine(GameFallCube());
   }

   private IEnumerator GameTurnLeft()
   {
   itsMotor.StartCoroutine(itsMotor.TurnLeft());
   yield return new WaitForSeconds(0.9f);
   while(itsMotor.RefBusy())yield return null;
   itsScoreManager.GameTurn();
   StartCoroutine(GameFallCube());
   }

   private IEnumerator GameFallCube()
   {
   int indexT;
   yield return null;
   for(indexT=0;indexT<100;indexT++){
   if(itsCubeActions[indexT].GetCubeActive()){
   itsCubeMotors[indexT].StartFalling();}}
   isCubeFalling=true;
   yield return new WaitForSeconds(0.1f);
   bool testFlag=true;
   // Polls once per frame until no active cube reports falling.
   while(testFlag){
   yield return null;
   testFlag=false;
   for(indexT=0;indexT<100;indexT++){
   if(itsCubeActions[indexT].GetCubeActive()
    &&itsCubeMotors[indexT].RefFalling()){
   testFlag=true;}}}
   isCubeFalling=false;
   yield return new WaitForSeconds(0.1f);
   isGameBusy=false;
   }

   public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
   {
   // OnGUI applies this matrix from the next frame on.
   itsGuiMatrix=theGuiMatrix;
   }
}
