/*
 * Drops a cube straight down. StartFalling arms it, and MoveFalling moves it on each call.
 * TestFalling stops it when a 0.6 probe below hits anything but a cube that is still falling, then
 * snaps it to the grid. The sound plays only if the cube moved since it started falling.
 */
using UnityEngine;

public class CubeMotor : MonoBehaviour{
	public float itsFallSpeed;
	private static Vector3 itsTestVector = Vector3.zero;

	private Transform itsTransform = null;
	private bool isFalling = false;
	private bool isMoved = false;

	public void Awake(){
		if(itsTestVector == Vector3.zero){
			itsTestVector = -Vector3.up;
		}
		itsTransform = transform;
		isFalling = false;
		isMoved = false;
	}

	public void TestFalling(){
		RaycastHit w0;
		bool w1;
		float w2, w3;
		Vector3 w4;

		if(isFalling){
			if(Physics.Raycast(itsTransform.position, itsTestVector, out w0, 0.6f)){
				w1 = false;
				if(w0.transform.tag == "GameCube"){
					if(!w0.transform.parent.GetComponent<CubeMotor>().RefFalling()){
						w1 = true;
					}
				}else{
					w1 = true;
				}
				if(w1){
					if(isMoved){
						audio.Play();
					}
					// Positions snap to half-unit centers; for example y 3.73 becomes floor 3 plus
					// 0.5 = 3.5.
					w2 = Mathf.Floor(itsTransform.position.x) + 0.5f;
					w4 = itsTransform.position;
					 w4.x = w2;
					 itsTransform.position = w4;
				 	w3 = Mathf.Floor(itsTransform.position.y) + 0.5f;
					w4 = itsTransform.position;
					 w4.y = w3;
					 itsTransform.position = w4;
					isFalling = false;
					isMoved = false;
				}
			}
		}
	}

	public void MoveFalling(){
		float w0;

		if(isFalling){
			// The step is capped at 0.5, shorter than the 0.6 probe, even on slow frames.
			w0 = Mathf.Min(itsFallSpeed * Time.deltaTime, 0.5f);
			itsTransform.Translate(itsTestVector * w0, Space.World);
			isMoved = true;
		}
	}

	public void StartFalling(){
		isFalling = true;
		isMoved = false;
	}

	public bool RefFalling(){
		return isFalling;
	}
}
