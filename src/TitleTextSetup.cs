/*
 * Sets this object's TextMesh to a TextAsset's text and tints its material dark blue.
 */
using UnityEngine;

[System.Serializable]

public class TitleTextSetup : MonoBehaviour {
	
/*--------------------------------------------------*/
	
	public TextAsset itsTextAsset;
	
	public virtual void Awake () {
		((TextMesh)GetComponent(typeof(TextMesh))).text = itsTextAsset.text;
		renderer.material.color = new Color(0, 0, 0.2f);
	}
	
/*--------------------------------------------------*/
}
