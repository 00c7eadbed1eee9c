using UnityEngine;

/// <summary>
/// 墏悼冧泬件葉郼塀圯肵﹙
/// </summary>
public class BaseHandle : MonoBehaviour {

	#region Private Members

	private GameController	itsGameController;		/// 胜髇塔宧頭﹙
	private Vector2			itsCenterPoint;			/// 劀塔宧頭﹙
	private Vector2			itsDragPoint;			/// 轉摯瞳弄﹙
	private bool			isDraging;				/// 轉摯摯恅﹙

	#endregion

	#region MonoBehaviour Functions

	public virtual void Awake () {

		itsDragPoint = Vector2.zero;
		isDraging = false;

	}

	// Use this for initialization
	public virtual void Start () {

		// 佪璃 胜髇塔暻鑰蛔 偶 悛齏 阃餌
		itsGameController = (GameController)transform.parent.GetComponent ( typeof ( GameController ) );
		itsCenterPoint = new Vector2 ( Screen.width / 2, Screen.height / 2 );

	}

	/// 轉摯衾 凳維葠 覈圻誇 宧滗 瞳弄 瞳襝
	public virtual void OnMouseDown () {

		// Stored relative to the screen centre, so the later angle and cross product measure
		// rotation around that centre.
		itsDragPoint	= Input.mousePosition - ( Vector3 )itsCenterPoint;
		isDraging		= true;

	}
	
	/// 轉摯 部輳 瞳襝
	public virtual void OnMouseUp () {

		isDraging = false;

	}
	
	public virtual void OnMouseDrag () {

		Vector2	aMousePoint	= Vector2.zero;
		float	aDragAngle	= 0f;

		// 轉摯衾 凳維葠 唳張陛 營偃戌歷顯 綠摯 皿爾 寧鑰堡陛 胳楚 瑞
		if ( isDraging )
		{

			aMousePoint	= Input.mousePosition - ( Vector3 )itsCenterPoint;
			aDragAngle	= Vector2.Angle ( itsDragPoint, aMousePoint );

			// Only a turn past 3 degrees counts; clearing the flag first means one drag fires at
			// most one command until the next mouse down.
			if ( 3f < aDragAngle )
			{

				isDraging	= false;

				// Sign of the 2D cross product: positive means the mouse moved counter-clockwise,
				// e.g. (1,0) to (0,1) gives 1, which calls CommandLeft; a clockwise drag turns right.
				if ( 0f < ( ( itsDragPoint.x * aMousePoint.y ) - ( aMousePoint.x * itsDragPoint.y ) ) )
					itsGameController.CommandLeft ();
				else
					itsGameController.CommandRight ();

			}

		}

	}

	#endregion

}
