/*
 * Estimates whether a 10 by 10 board, indexed row*10+col with negative values as empty, has no
 * move left. If no adjacent pair matches, the board is turned a quarter turn in each direction and
 * every column settles. This repeats, counting turns, until a matching pair appears. SetData keeps
 * the smaller of the two counts, and OnGUI shows its message when that count exceeds 100.
 */
using UnityEngine;

public class DeadendTester : MonoBehaviour{
	public GUIStyle itsMessageStyle;

	private int[] itsBaseData = null;
	private int itsDeadendLevel = 0;
	private Matrix4x4 itsGuiMatrix;
	private static int[] itsCompTableL = null;
	private static int[] itsCompTableR = null;
	private static int[] itsRotateTable = null;

	public void Awake(){
		int w0;
		int w1;
		int w3;
		
		if(itsCompTableL == null){
			// The tables hold 180 pairs: 90 horizontal neighbors at offset 1 and 90 vertical
			// neighbors at offset 10.
			itsCompTableL = new int[180];
			itsCompTableR = new int[180];
			w0 = 0;
			for(w3 = 0; 10 > w3; w3++){
				for(w1 = 0; 10 > w1; w1++){
					if(w1 < 9){
						itsCompTableL[w0] = w3*10 + w1;
						itsCompTableR[w0] = itsCompTableL[w0] + 1;
						w0++;
					}
					if(w3 < 9){
						itsCompTableL[w0] = w3*10 + w1;
						itsCompTableR[w0] = itsCompTableL[w0] + 10;
						w0++;
					}
				}
			}
			itsRotateTable = new int[100];
			for(w3 = 0; 10 > w3; w3++){
				for(w1 = 0; 10 > w1; w1++){
					// Maps row r, column c to row 9-c, column r; for example index 0 goes to 90.
					itsRotateTable[w3*10+w1] = (9-w1)*10+w3;
				}
			}
		}
		itsDeadendLevel = 0;
	}

	public void Start(){
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}

	public void OnGUI(){
		GUI.matrix = itsGuiMatrix;
		if(100 < itsDeadendLevel){
			GUI.Label(new Rect(20f, 350f, 90f, 20f), "多分手詰まり", itsMessageStyle);
		}
	}

	public void SetData(int[] theData){
		if(theData != null){
			if(ClearTest(theData)){
				itsDeadendLevel = 0;
			}else{
				itsDeadendLevel = Mathf.Min(RotateTest(theData, 0, true), RotateTest(theData, 0, false));
			}
		}else{
			itsDeadendLevel = 0;
		}
	}
	
	private bool ClearTest(int[] theData){
		bool w0;
		int w1;
		
		w0 = false;
		for(w1 = 0; 180 > w1; w1++){
			if((0 <= theData[itsCompTableL[w1]])
		    && (0 <= theData[itsCompTableR[w1]])
		    && (theData[itsCompTableL[w1]] == theData[itsCompTableR[w1]])){
				w0 = true;
				break;
			}
		}
		return w0;
	}
	
	private int RotateTest(int[] theData, int theLevel, bool theRightTurn){
		int w0;
		int[] w1 = null;
		int w2;
		bool w3;
		int w4;
		int w5, w6;
		
		w2 = theLevel + 1;
		w0 = 999;
		w1 = new int[100];
		if(theRightTurn){
			for(w4 = 0; 100 > w4; w4++){
				w1[itsRotateTable[w4]] = theData[w4];
			}
		}else{
			for(w4 = 0; 100 > w4; w4++){
				w1[w4] = theData[itsRotateTable[w4]];
			}
		}
		for(w4 = 0; 10 > w4; w4++){
			w6 = 0;
			for(w5 = 0; 10 > w5; w5++){
				// Each column is compacted toward row 0; for example rows holding -1, 3, -1, 2
				// become 3, 2, followed by -1 below.
				if(9 < w6){
					w1[w5*10+w4] = -1;
					continue;
				}
				while(w1[w6*10+w4] < 0){
					w6++;
					if(9 < w6){
						break;
					}
				}
				if(9 < w6){
					w1[w5*10+w4] = -1;
					continue;
				}
				w1[w5*10+w4] = w1[w6*10+w4];
				w6 = w6 + 1;
			}
		}
		if(ClearTest(w1)){
			w0 = w2;
		}else{
			if(w2 < 100){
				if(w2 < 2){
					// The first rotated board is kept so that a later repeat shows the rotations
					// have cycled without a match.
					itsBaseData = w1;
					w0 = RotateTest(w1, w2, theRightTurn);
				}else{
					w3 = true;
					for(w4 = 0; 100 > w4; w4++){
						if(w1[w4] != itsBaseData[w4]){
							w3 = false;
							break;
						}
					}
					if(w3){
						// A cycle scores 900 plus depth and reaching depth 100 scores 800, so any
						// success, which is at most 99, stays below the 100 threshold in OnGUI.
						w0 = 900 + w2;
					}else{
						w0 = RotateTest(w1, w2, theRightTurn);
					}
				}
			}else{
				w0 = 800;
			}
		}
		return w0;
	}

	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix){
		itsGuiMatrix = theGuiMatrix;
	}
}
