/*
 * Draws a 640x480 settings window with four block-design buttons, a volume slider and an exit
 * button. The window is scaled by a GUI matrix, and ChangeGuiMatrix can replace that matrix.
 * SetHost must run before input opens, because it supplies the host and the AudioVolumeManager
 * that the window calls. isOperationAvail gates all input. It stays false for 0.3 s after Start,
 * while the selector slides to a newly chosen design, and after exit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class SettingPlaneAction : MonoBehaviour {
	
/*--------------------------------------------------*/

	public GUIStyle			itsSettingStyle;
	
	public GUIStyle			itsSettingLabelStyle;
	public GUIStyle[]		itsCubeTypeBtnStyle;
	public GUIStyle			itsExitBtnStyle;
	
	public Texture2D		itsExitBtnTexture;
	
	public Texture2D[]		itsCubeTypeTexture;
	public Texture2D		itsCubeSelectorTexture;

/*--------------------------------------------------*/

	private GameController		itsHost;
	private AudioVolumeManager	itsAudioVolumeManager;
	
	private int				itsCubeType;
	private float				itsCubeSelectorPos;
	private float				itsCubeSelectorDest;
	private int				itsCubeSelectorMov;
	/// <summary>
	/// Holds one pressed flag per design button, so a held RepeatButton counts only once.
	/// </summary>
	private bool[]				itsCubeSelectorFlag;
	
	private int				itsAudioLevel;
	
	private bool				isOperationAvail;

	private Matrix4x4			itsGuiMatrix;

/*--------------------------------------------------*/

	public virtual void Awake () {
		itsCubeType = 0;
		
		itsCubeSelectorPos = 0;
		itsCubeSelectorDest = 0;
		itsCubeSelectorMov = 0;
		itsCubeSelectorFlag = new bool[4];
		itsCubeSelectorFlag[0] = false;
		itsCubeSelectorFlag[1] = false;
		itsCubeSelectorFlag[2] = false;
		itsCubeSelectorFlag[3] = false;
		
		// Full volume is only a placeholder; SetHost overwrites it with the manager's current
		// position.
		itsAudioLevel = 1000;

		isOperationAvail = false;
	}
	
	public virtual IEnumerator Start () {
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	
		yield return new WaitForSeconds(0.3f);
		
		isOperationAvail = true;
	}
	
	
	public virtual void OnGUI () {
		GUI.matrix = itsGuiMatrix;

		GUI.Window(0, new Rect(0, 0, 640, 480), SettingWindowContents, "設定", itsSettingStyle);
	}
	
	
	private void SettingWindowContents (int theID) {
		int newCubeType = 0;
		int newAudioLevel = 0;
	
		GUI.Label(new Rect(240, 65, 160, 25), "ブロックのデザイン", itsSettingLabelStyle);

		GUI.BeginGroup(new Rect(235, 100, 170, 162));

		// A value of -1 means no design button was newly pressed during this GUI pass.
		newCubeType = -1;

		if (GUI.RepeatButton(new Rect(4, 4, 162, 34), string.Empty, itsCubeTypeBtnStyle[0])) {
			// RepeatButton stays true while the button is held. The flag picks the type only on
			// the first true after a release.
			if (!itsCubeSelectorFlag[0]) {
				itsCubeSelectorFlag[0] = true;
				newCubeType = 0;
			}
		} else {
			itsCubeSelectorFlag[0] = false;
		}
		if (GUI.RepeatButton(new Rect(4, 44, 162, 34), string.Empty, itsCubeTypeBtnStyle[1])) {
			if (!itsCubeSelectorFlag[1]) {
				itsCubeSelectorFlag[1] = true;
				newCubeType = 1;
			}
		} else {
			itsCubeSelectorFlag[1] = false;
		}
		if (GUI.RepeatButton(new Rect(4, 84, 162, 34), string.Empty, itsCubeTypeBtnStyle[2])) {
			if (!itsCubeSelectorFlag[2]) {
				itsCubeSelectorFlag[2] = true;
				newCubeType = 2;
			}
		} else {
			itsCubeSelectorFlag[2] = false;
		}
		if (GUI.RepeatButton(new Rect(4, 124, 162, 34), string.Empty, itsCubeTypeBtnStyle[3])) {
			if (!itsCubeSelectorFlag[3]) {
				itsCubeSelectorFlag[3] = true;
				newCubeType = 3;
			}
		} else {
			itsCubeSelectorFlag[3] = false;
		}

		GUI.DrawTexture(new Rect(0, Mathf.RoundToInt(itsCubeSelectorPos), 170, 42), itsCubeSelectorTexture);

		GUI.EndGroup();


		GUI.Label(new Rect(240, 315, 160, 25), "音量", itsSettingLabelStyle);
		
		// Maps the slider's 0 to 1 range onto the manager's 0 to 1000 positions.
		newAudioLevel = Mathf.RoundToInt(GUI.HorizontalSlider(new Rect(240, 350, 160, 20), itsAudioLevel * 0.001f, 0, 1) * 1000);
	
		if (isOperationAvail) {
			// Picking a different design starts the selector toward slot × 40 px, with direction
			// +1 or -1, and locks input until the selector arrives.
			if ((0 <= newCubeType) && (newCubeType != itsCubeType)) {
				print(itsCubeType + " > " + newCubeType);
	
				itsCubeType = newCubeType;
			
				itsCubeSelectorDest = itsCubeType * 40;
				itsCubeSelectorMov = (int)Mathf.Sign(itsCubeSelectorDest - itsCubeSelectorPos);
				isOperationAvail = false;
			}
			
			if (newAudioLevel != itsAudioLevel) {
				itsAudioLevel = newAudioLevel;
				itsAudioVolumeManager.SetVolumePosition(itsAudioLevel);
			}
			
			if (GUI.Button(new Rect(295, 440, 50, 30), string.Empty, itsExitBtnStyle)) {
				isOperationAvail = false;
				
				itsAudioVolumeManager.SavePrefs();
				
				// Input is already locked at this point, so the exit button cannot fire again
				// during the 0.3 s before removal.
				Destroy(gameObject, 0.3f);
			}
		} else {
			// While input is locked, the exit button is drawn as a plain texture so it cannot be
			// clicked.
			GUI.DrawTexture(new Rect(295, 440, 50, 30), itsExitBtnTexture);

			if ((itsCubeSelectorMov != 0) && (Event.current.type == EventType.Repaint)) {
				// Moves at 120 pixels per second, once a frame on its repaint, so going from slot 0 to
				// slot 3 takes one second.
				itsCubeSelectorPos += itsCubeSelectorMov * 120 * Time.deltaTime;
				
				// The product turns negative once the selector passes its destination. The
				// selector then snaps to the destination, the host receives the new type and input
				// reopens.
				if ((itsCubeSelectorDest - itsCubeSelectorPos) * itsCubeSelectorMov < 0) {
					itsCubeSelectorPos = itsCubeSelectorDest;
					itsCubeSelectorMov = 0;
					
					itsHost.SetCubeType(itsCubeType);
					
					isOperationAvail = true;
				}
			}
		}
	}

/*--------------------------------------------------*/

	public virtual void SetHost (GameController theHost) {
		itsHost = theHost;
		
		itsAudioVolumeManager = itsHost.GetComponent<AudioVolumeManager>();
		
		// Places the selector straight on the host's current design, with no slide.
		itsCubeType = itsHost.RefCubeType();
		
		itsCubeSelectorDest = itsCubeType * 40;
		itsCubeSelectorPos = itsCubeSelectorDest;
		
		itsAudioLevel = itsAudioVolumeManager.RefVolumePosition();
	}
	
	
	public virtual void ChangeGuiMatrix (Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}

/*--------------------------------------------------*/
}
