using UnityEngine;
using System.Collections;

/// <summary>
/// 諍饜 蠱濂﹙
/// </summary>
public class CameraStartup : MonoBehaviour {

	#region Private Members

	private Transform	itsTransform;					/// Transform Component
	private Vector3		itsSpeed;						/// Translate Speed
	private bool		isMoving;						/// MoveFlag

	#endregion

	#region MonoBehaviour Functions

	/// Awake is called before start.
	public void Awake () {

		itsTransform	= transform;
		itsSpeed		= ( -7f ) * Vector3.forward;
		isMoving		= false;

	}

	/// FixedUpdate is called every fixed framerate frame
	public void FixedUpdate () {

		if ( isMoving )
		{

			// Moves at 7 units per second along -z until z reaches -15, then clamps to exactly -15
			// so overshoot from the last step is removed.
			if ( -15f < itsTransform.position.z )
				itsTransform.Translate ( ( itsSpeed * Time.deltaTime ) );
			else
			{

				// 憚公
				Vector3 aTemp	= itsTransform.position;
				aTemp.z			= -15;

				itsTransform.position = aTemp;

				isMoving		= false;

			}

		}

	}

	/// Start is called just before any of the
	/// Update methods is called the first time.
	public IEnumerator Start () {

		// The slide starts half a second after the scene begins.
		yield return new WaitForSeconds ( 0.5f );

		// 療橾脯 蹺溯
		isMoving		= true;

	}

	#endregion

}
