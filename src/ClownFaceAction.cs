using UnityEngine;
using System.Collections;

/// <summary>
/// 耄葷 橾掘賹 婦葬 億渦超﹙
/// </summary>
public class ClownFaceAction : MonoBehaviour {

	#region Private Members

	private Renderer	itsRenderer;						/// Renderer Component
	private AudioSource	itsAudio;							/// AudioSource Component
	private UnitPlaneUtil	itsPlane;						/// UnitPlaneUtil Component
	private Rect		itsBaseUvRect;						/// UV 謖韑

	private float		itsStepInterval;						/// 釬 薯茵
	private int			itsDirection;						/// 桭殮 雿矜

	private int			itsPhase;							/// 檾綠 旮縿

	private bool		isSoundOn;							/// 話 等鼾ぎ
	private bool		isAnimate;							/// 億渦 屬陛ぎ

	#endregion

	#region MonoBehaviour Functions

	/// Awake is called before start.
	public void Awake () {

		itsRenderer		= (Renderer)GetComponent ( typeof ( Renderer ) );
		itsAudio		= (AudioSource)GetComponent ( typeof ( AudioSource ) );

		// Negative means no direction, which keeps the face hidden and the loop waiting.
		itsDirection	= -1;

	}

	/// Start is called just before any of the
	/// Update methods is called the first time.
	public IEnumerator Start () {

		itsPlane = (UnitPlaneUtil)GetComponent ( typeof ( UnitPlaneUtil ) );
		itsBaseUvRect = itsPlane.itsUvRect;

		while ( true ){

			// Polls every 0.1 s until SetDirection gives a value of 0 or more.
			while( itsDirection < 0 ){

				yield return new WaitForSeconds ( 0.1f );

			}

			// 蛔霞滌 儅,
			itsPhase = 0;
			isSoundOn = false;
			isAnimate = true;

			// 蛔霞 薯茵 撲薑,
			itsStepInterval = itsStepIntervals[0];

			// 蛔霞 襯蟲葬—縿 撲薑,
			itsRenderer.material = itsFaceMaterials[0];
			itsRenderer.enabled = true;

			yield return new WaitForSeconds ( 0.4f );

			// 桭殮 雿矜 檾綠,
			while ( 0 <= itsDirection ) {

				// 湛 紫模,,
				if ( 0 < itsPhase ) {

					// The sound plays only on the step back to phase 0, so once per blink after
					// ChangeFace.
					itsPhase = 0;

					// Sound陬,,
					if ( isSoundOn ) {

						itsAudio.Play (); 

					}

				}else{

					// Phase goes 0,1,0,1 while animating; with isAnimate false it stays 0 and the
					// face stops blinking.
					itsPhase = isAnimate ? 1 : 0;

				}

				SetUvRect ();

				yield return new WaitForSeconds ( itsStepInterval );

			}

			// 蛔霞滌 だ鎚檜陬,
			itsRenderer.enabled = false;

		}

	}

	#endregion

	#region Public Functions

	/// 耄葷 桭殮,,
	/// @param theDirection 桭殮 雿矜
	public void SetDirection ( int theDirection ) {

		itsDirection = theDirection;

		// Updates the UV at once instead of waiting for the next step; this does nothing for a
		// negative direction.
		SetUvRect ();

	}

	/// 擓,薯,轎 檾綠,,
	public void ChangeFace () {

		// 青 薯茵 滲唳	,
		itsStepInterval = itsStepIntervals[1];

		// 擓,薯,轎 襯葬—縿	,
		itsRenderer.material = itsFaceMaterials[1];

		// 話 蝗餵,,
		isSoundOn =  true;

	}

	/// SetUVRect,,
	private void SetUvRect () {

		if ( 0 <= itsDirection ) {

			// The atlas holds four directions across (0.25 each) and two phases up (0.5 each);
			// direction 2, phase 1 offsets the base by (0.5, 0.5).
			itsPlane.SetUV ( new Rect ( ( itsBaseUvRect.x + ( itsDirection * 0.25f ) ), ( itsBaseUvRect.y + ( itsPhase * 0.5f ) ), itsBaseUvRect.width, itsBaseUvRect.height ), 0 );

		}

	}

	/// 億渦 惆,,,
	public void SetAnimate ( bool theValue ) {

		isAnimate = theValue;

	}

	#endregion

	#region Public Variables

	public Material[] itsFaceMaterials = new Material[2];

	public float[] itsStepIntervals = new float[2];

	#endregion

}
