/*
 * Each cube keeps a color index from 0 to 4 and a phase: 0 idle, 1 pressed, 2 being deleted, 3
 * parked off the board. Mouse events come in from a child collider. Each one first checks, by
 * raycasting one unit up, right, down and left, that a neighbor shares the cube's color. It then
 * spreads the new phase through the connected group of that color. Phase 2 spawns a spectrum
 * object, parks the cube and reports the deletion to the controller. SetupAction must run before
 * PlaceCube or ColorTest, because it allocates the shared static tables.
 */
using UnityEngine;

public class CubeAction : MonoBehaviour{
	public GameObject[] itsCubeSpectrum = new GameObject[5];
	private static GameController itsGameController = null;
	private static float[] itsColorBorder = null;
	/// <summary>
	/// Permutation of the five color slots; PlaceCube maps its drawn slot through this table.
	/// </summary>
	private static int[] itsColorAlter = null;
	private static Vector3[] itsUpVector = null;
	private static int itsType = 0;

	private Transform itsTransform = null;
	private UnitPlaneUtil itsColorPlane = null;
	private Vector3 itsStandbyPosition = Vector3.zero;
	private int itsColor = 0;
	private int itsPhase = 0;
	private bool isFaceChanged = false;

	public void Awake(){
		itsTransform = transform;
		itsStandbyPosition = itsTransform.position;
		// Phase 3 marks the cube as parked and inactive until PlaceCube sets phase 0.
		itsPhase = 3;
		isFaceChanged = false;
	}

	public void Start(){
		itsColorPlane = itsTransform.Find("CubeColorPlane").GetComponent<UnitPlaneUtil>();
	}

	public void Update(){
		if(isFaceChanged){
			isFaceChanged = false;
			if(itsPhase < 2){
				// The texture is an 8x8 grid; for example color 2, type 1, phase 1 selects x 0.25
				// and y 0.125*(2+1) = 0.375.
				itsColorPlane.SetUV(new Rect(0.125f*itsColor, 0.125f*(itsType*2+itsPhase), 0.125f, 0.125f), 0);
			}
		}
	}

	public void CubeMouseDown(){
		if(ColorTest()){
			ColorDelete(itsColor, 1);
		}
	}

	public void CubeMouseUp(){
		if(ColorTest()){
			ColorDelete(itsColor, 0);
		}
	}

	public void CubeMouseUpAsButton(){
		if(ColorTest()){
			// DeleteStart and DeleteEnd enclose the whole phase-2 spread, so every DeleteCount
			// call falls between them.
			itsGameController.DeleteStart();
			ColorDelete(itsColor, 2);
			itsGameController.DeleteEnd();
		}
	}

	public static void SetOwner(GameController theGameController){
		itsGameController = theGameController;
	}

	public static void SetCubeType(int theType){
		itsType = theType;
	}

	public static void SetupAction(float theDeviation){
		float w0;
		int w1;
		int w2;

		if(itsUpVector == null){
			itsColorBorder = new float[4];
			itsColorAlter = new int[5];
			itsColorAlter[0] = 0;
			itsColorAlter[1] = 1;
			itsColorAlter[2] = 2;
			itsColorAlter[3] = 3;
			itsColorAlter[4] = 4;
			itsUpVector = new Vector3[4];
			itsUpVector[0] = Vector3.up;
			itsUpVector[1] = Vector3.right;
			itsUpVector[2] = Vector3.up * -1;
			itsUpVector[3] = Vector3.right * -1;
		}
		// With deviation 0 the borders are 0.2, 0.4, 0.6 and 0.8, giving each color 20%; with w0 =
		// 1 they become 0.5, 0.75, 0.875 and 0.9375, favoring the first slots.
		w0 = Mathf.Clamp01(theDeviation)*Random.value;
		itsColorBorder[0] = 0.2f + w0*0.3f;
		itsColorBorder[1] = 0.4f + w0*0.35f;
		itsColorBorder[2] = 0.6f + w0*0.275f;
		itsColorBorder[3] = 0.8f + w0*0.1375f;
		// Slot 0 is swapped with each of slots 1 to 3 at 50% odds; slot 4 is never touched and
		// keeps color 4.
		for(w1 = 1; 4 > w1; w1++){
			if(Random.value < 0.5f){
				w2 = itsColorAlter[0];
				itsColorAlter[0] = itsColorAlter[w1];
				itsColorAlter[w1] = w2;
			}
		}
	}

	public bool ColorTest(){
		int w0;
		RaycastHit w1;
		bool w2 = false;
		
		for(w0 = 0; 4 > w0; w0++){
			if(Physics.Raycast(itsTransform.position, itsUpVector[w0], out w1, 1)){
				if(w1.transform.tag == "GameCube"){
					// The GameCube-tagged collider sits on a child, so the CubeAction is read from
					// its parent; parked cubes report -1 and never match a color.
					if(w1.transform.parent.GetComponent<CubeAction>().RefColor() == itsColor){
						w2 = true;
					}
				}
			}
		}
		return w2;
	}
	
	public void ColorDelete(int theColor, int thePhase){
		int w0;
		RaycastHit w1;

		if(itsPhase < 2){
			if(theColor == itsColor){
				// The phase is set before recursing, so a cube that is reached again is skipped
				// and mutual neighbors can't recurse forever.
				if(thePhase != itsPhase){
					itsPhase = thePhase;
					for(w0 = 0; 4 > w0; w0++){
						if(Physics.Raycast(itsTransform.position, itsUpVector[w0], out w1, 1)){
							if(w1.transform.tag == "GameCube"){
								w1.transform.parent.GetComponent<CubeAction>().ColorDelete(itsColor, thePhase);
							}
						}
					}
					if(itsPhase < 2){
						isFaceChanged = true;
					}else{
						Instantiate(itsCubeSpectrum[itsColor], itsTransform.position, Quaternion.identity);

						RemoveCube();
						itsGameController.DeleteCount();
					}
				}
			}
		}
	}

	public void PlaceCube(Vector3 thePosition){
		float w0;
		int w1;

		w0 = Random.value;
		itsColor = 4;
		for(w1 = 0; 4 > w1; w1++){
			// For example, a draw of 0.45 with borders 0.2, 0.4, 0.6 and 0.8 gives slot 2; draws
			// at or above the last border keep slot 4.
			if(w0 < itsColorBorder[w1]){
				itsColor = w1;
				break;
			}
		}
		itsColor = itsColorAlter[itsColor];
		itsPhase = 0;
		itsColorPlane.SetUV(new Rect(0.125f*itsColor, 0.125f*(itsType*2+itsPhase), 0.125f, 0.125f), 0);
		itsTransform.position = thePosition;
	}

	public void RemoveCube(){
		itsTransform.parent = null;
		itsTransform.position = itsStandbyPosition;
		itsTransform.rotation = Quaternion.identity;
		itsPhase = 3;
	}

	public bool GetCubeActive(){
		return(itsPhase < 2);
	}
	
	public int RefColor(){
		if(itsPhase < 2){
			return itsColor;
		}else{
			return -1;
		}
	}

	public void FaceChanged(){
		isFaceChanged = true;
	}
}
