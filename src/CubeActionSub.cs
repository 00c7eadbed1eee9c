/*
 * Forwards the mouse events of the collider it sits on to the CubeAction on its parent.
 */
using UnityEngine;

public class CubeActionSub : MonoBehaviour{
	private CubeAction itsHost = null;

	public void Start(){
		itsHost = transform.parent.GetComponent<CubeAction>();
	}

	public void OnMouseDown(){
		itsHost.CubeMouseDown();
	}

	public void OnMouseUp(){
		itsHost.CubeMouseUp();
	}

	public void OnMouseUpAsButton(){
		itsHost.CubeMouseUpAsButton();
	}
}
