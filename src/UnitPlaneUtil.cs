/*
 * Points the four UVs of this object's mesh at a sub-rectangle of the texture, turned by one of
 * four orientations. Awake applies the inspector values, and SetUV reapplies with new ones.
 */
using UnityEngine;

[System.Serializable]

public class UnitPlaneUtil : MonoBehaviour {
	
/*--------------------------------------------------*/

	public Rect	itsUvRect;
	public int	itsUvDirection;
	
/*--------------------------------------------------*/

	private Mesh	itsMesh;

/*--------------------------------------------------*/
	
	public UnitPlaneUtil () {
		itsUvRect = new Rect(0, 0, 1, 1);
	}
	

	public virtual void Awake () {
		// MeshFilter.mesh gives this object its own mesh instance, so changing the UVs leaves
		// other objects unchanged.
		itsMesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		
		SetupUV();		
	}
	
	
	public virtual void SetUV (Rect theRect, int theDirection) {
		itsUvRect = theRect;
		itsUvDirection = theDirection;
	
		SetupUV();
	}

/*--------------------------------------------------*/
	
	private void SetupUV () {
		float xMin = 0;
		float xMax = 0;
		float yMin = 0;
		float yMax = 0;
	
		Vector2[] uvMap = null;
	
		xMin = Mathf.Clamp(itsUvRect.xMin, 0, 1);
		xMax = Mathf.Clamp(itsUvRect.xMax, 0, 1);
		// V is flipped so the rect is measured from the top of the texture. For example, a rect of
		// (0, 0, 0.5, 0.5) gives V from 1 down to 0.5.
		yMin = 1 - Mathf.Clamp(itsUvRect.yMin, 0, 1);
		yMax = 1 - Mathf.Clamp(itsUvRect.yMax, 0, 1);

		uvMap = new Vector2[4];
		
		// Each case gives the same four corners a different vertex order. If vertices 0 and 1 form
		// one row and 2 and 3 the next, case 2 is a half turn. Case 1 and any other value are
		// quarter turns in opposite directions.
		switch (itsUvDirection) {
		
		case 0:
			uvMap[0] = new Vector2(xMin, yMax);
			uvMap[1] = new Vector2(xMax, yMax);
			uvMap[2] = new Vector2(xMin, yMin);
			uvMap[3] = new Vector2(xMax, yMin);
			break;
		
		case 1:
			uvMap[2] = new Vector2(xMin, yMax);
			uvMap[0] = new Vector2(xMax, yMax);
			uvMap[3] = new Vector2(xMin, yMin);
			uvMap[1] = new Vector2(xMax, yMin);
			break;

		case 2:
			uvMap[3] = new Vector2(xMin, yMax);
			uvMap[2] = new Vector2(xMax, yMax);
			uvMap[1] = new Vector2(xMin, yMin);
			uvMap[0] = new Vector2(xMax, yMin);
			break;
		
		default:
			uvMap[1] = new Vector2(xMin, yMax);
			uvMap[3] = new Vector2(xMax, yMax);
			uvMap[0] = new Vector2(xMin, yMin);
			uvMap[2] = new Vector2(xMax, yMin);
			break;
		}

		itsMesh.uv = uvMap;
	}

/*--------------------------------------------------*/
}
