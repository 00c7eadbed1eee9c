/*
 * Letterboxes or pillarboxes this camera's viewport for an aspect scale obtained from
 * ScreenManager. Awake stores the inspector rect as the base. Start applies the scale, and
 * ChangeRect and ChangeAspect recompute the viewport from the stored base and scale.
 */
using UnityEngine;

[System.Serializable]

public class ScreenManagerCamera : MonoBehaviour {
	
/*--------------------------------------------------*/

	private Camera		itsCamera;

	private Rect		itsCameraRect;
	private Rect		itsBaseRect;
	private float		itsAspectScale;
	
/*--------------------------------------------------*/
	
	public virtual void Awake () {
		itsCamera = camera;

		itsCameraRect = itsCamera.rect;
		itsBaseRect = itsCameraRect;
	}
	
	public virtual void Start () {
		itsAspectScale = ScreenManager.GetAspectScale();
		
		ChangeAspect(itsAspectScale);
	}
	
	
	public virtual void ChangeRect (Rect theValue) {
		itsBaseRect = theValue;
		
		ChangeAspect(itsAspectScale);
	}
	
	public virtual void ChangeAspect (float theScale) {
		itsAspectScale = theScale;
		
		if (itsAspectScale == 1) {
			itsCameraRect = itsBaseRect;
		} else {
			// A scale above 1 narrows the width to 1/scale and centres it. For example, 1.25 gives
			// a width of 0.8 at x 0.1.
			if (1 < itsAspectScale) {
				itsCameraRect.y = 0;
				itsCameraRect.height = 1;
				
				itsCameraRect.width = 1 / itsAspectScale;
				itsCameraRect.x = (1 - itsCameraRect.width) / 2;
			} else {
				itsCameraRect.x = 0;
				itsCameraRect.width = 1;
				
				itsCameraRect.height = itsAspectScale;
				itsCameraRect.y = (1 - itsCameraRect.height) / 2;
			}
			
			// A base rect that does not fill the screen is nested inside the boxed area. For
			// example, a base of (0.5, 0, 0.5, 1) inside x 0.1 and width 0.8 becomes x 0.5 and
			// width 0.4.
			if (itsBaseRect != new Rect(0, 0, 1, 1)) {
				itsCameraRect.x += (itsBaseRect.x * itsCameraRect.width);
				itsCameraRect.y += (itsBaseRect.y * itsCameraRect.height);
				
				itsCameraRect.width *= itsBaseRect.width;
				itsCameraRect.height *= itsBaseRect.height;
			}
		}
		
		itsCamera.rect = itsCameraRect;
	}

/*--------------------------------------------------*/
}
