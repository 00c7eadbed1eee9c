using UnityEngine;

[System.Serializable]

public class ScreenManager : MonoBehaviour {
	
/*--------------------------------------------------*/

	private int			itsScreenWidth;
	private int			itsScreenHeight;

/*--------------------------------------------------*/
	
	public virtual void Awake () {
		itsScreenWidth = Screen.width;
		itsScreenHeight = Screen.height;
	}
	
	public virtual void Update () {
		// A new screen size is handed to every camera and every GUI in the scene.
		if ((itsScreenWidth != Screen.width) || (itsScreenHeight != Screen.height)) {
			itsScreenWidth = Screen.width;
			itsScreenHeight = Screen.height;
			
			float theAspectScale = GetAspectScale();
			Matrix4x4 theGuiMatrix = GetGuiMatrix(Vector2.zero, 1, 0);
			
			foreach (ScreenManagerCamera theCamera in FindObjectsOfType(typeof(ScreenManagerCamera))) {
				theCamera.ChangeAspect(theAspectScale);
			}
			foreach (ScreenManagerGui theGui in FindObjectsOfType(typeof(ScreenManagerGui))) {
				theGui.ChangeMatrix(theGuiMatrix);
			}
		}
	}

/*--------------------------------------------------*/
	
	public static float GetAspectScale () {
		// The screen's aspect over 4:3, so 800x480 gives 1.25 and 640x600 gives 0.8.
		return (Screen.width * 3f) / (Screen.height * 4f);
	}
	
	public static Matrix4x4 GetGuiMatrix (Vector2 theOffset, float theScale, float theAngle) {
		// The 640x480 layout is scaled to fit the screen and centred in it.
		float theFit = Mathf.Min(Screen.width / 640f, Screen.height / 480f) * theScale;
		Vector3 thePosition = new Vector3((Screen.width - 640 * theFit) / 2 + theOffset.x * theFit, (Screen.height - 480 * theFit) / 2 + theOffset.y * theFit, 0);
		
		return Matrix4x4.TRS(thePosition, Quaternion.Euler(0, 0, theAngle), new Vector3(theFit, theFit, 1));
	}

/*--------------------------------------------------*/
}
