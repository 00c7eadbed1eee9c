/*
 * Relays a GUI matrix as a ChangeGuiMatrix message to this GameObject's components, and no
 * receiver is required.
 */
using UnityEngine;

[System.Serializable]

public class ScreenManagerGui : MonoBehaviour {
	
/*--------------------------------------------------*/
	
	public virtual void ChangeMatrix (Matrix4x4 theGuiMatrix) {
		SendMessage("ChangeGuiMatrix", theGuiMatrix, SendMessageOptions.DontRequireReceiver);
	}

/*--------------------------------------------------*/
}
