using UnityEngine;
using System.Collections;

/// <summary>
/// 穨湮剿劂凳愧﹙
/// </summary>
public class BaseMotor : MonoBehaviour {

	#region Private Members

	private Transform		itsTransform;			/// 穨湮塔宧頭﹙
	private AudioSource		itsAudio;				/// 谷衾塔宧頭﹙

	private bool			isMotorBusy;			/// 聞章拸猁戇﹙

	private int				itsCurrentDirection;	/// 舒營賸濬悼塊貓事湛﹙
	private int				itsTargetDirection;		/// 跡瑰橁働賸濬悼塊貓事湛﹙
	private Vector3			itsRotation;			/// 肮攬橁働棡 疏漁 綠舔腎賹 偰廐覔綠睦脯遽﹙

	private Vector3[]		itsUpVector;			/// 馱菴部橸働賸濬悼塊貓事湛﹙

	#endregion

	#region MonoBehaviour Functions

	// Use this for initialization
	public virtual void Awake () {

		itsTransform		= transform;
		itsAudio			= audio;
		isMotorBusy			= false;

		// 蕾飛 藝緙棡啖 蟲奧梢
		itsCurrentDirection	= 0;
		itsTargetDirection	= 0;

		// 淵塔聶 偰廇妺 薜
		itsUpVector			= new Vector3[4];
		// Index order matches the direction counter: each step right turns the up vector 90
		// degrees clockwise.
		itsUpVector[0]		= Vector3.up;
		itsUpVector[1]		= Vector3.right;
		itsUpVector[2]		= Vector3.up * -1f;
		itsUpVector[3]		= Vector3.right * -1f;

	}

	/// 螺萇菴諦 營 湮剿蝽 飛
	public virtual void FixedUpdate () {

		// Rotates at itsRotation degrees per second, so 90 over 0.98 s is slightly short of a
		// quarter turn until the LookAt snap.
		if ( isMotorBusy )
			itsTransform.Rotate ( ( itsRotation * Time.deltaTime ) );

	}

	#endregion

	#region Public Functions

	/// 戇記 輿咨斗稙 欎蛔
	public virtual IEnumerator ResetBase () {

		if ( 0 < itsCurrentDirection )
		{
			// [蝸塭 盒葛 衭祜禓
			itsAudio.PlayOneShot ( itsRotationSoundClip, itsRotationSoundVolume );

			isMotorBusy	= true;
			itsTargetDirection = 0;

			// Each case picks the shorter way back to 0: from 1 it turns +90 for about a second,
			// from 3 it turns -90, and from 2 it turns -90 for about two seconds.
			switch ( itsCurrentDirection ) {
			case 1 :
				itsRotation = Vector3.forward * 90f;
				yield return new WaitForSeconds ( 0.98f );
				break;
			case 2 :
				itsRotation = Vector3.forward * -90f;
				yield return new WaitForSeconds ( 1.98f );
				break;
			case 3 :
				itsRotation = Vector3.forward * -90f;
				yield return new WaitForSeconds ( 0.98f );
				break;
			}

			// Snapping to the stored up vector removes the drift that deltaTime-based rotation
			// leaves after the wait.
			itsTransform.LookAt ( Vector3.forward, itsUpVector[itsTargetDirection] );

			itsCurrentDirection = itsTargetDirection;

			itsRotation = Vector3.zero;

			isMotorBusy	= false;

			// [蝸塭 盒葛 艃陬
			itsAudio.PlayOneShot ( itsStopSoundClip, itsStopSoundVolume );

		}

	}

	/// 神俊 輿咨斗 橁働
	public virtual IEnumerator TurnRight () {

		// [蝸塭 盒葛 衭祜禓
		itsAudio.PlayOneShot ( itsRotationSoundClip, itsRotationSoundVolume );

		isMotorBusy	= true;
		itsRotation	= Vector3.forward * -90f;

		// Direction wraps through 0..3; it must stay in range because it indexes itsUpVector.
		if ( itsCurrentDirection < 3 )
			itsTargetDirection = itsCurrentDirection + 1;
		else
			itsTargetDirection = 0;

		yield return new WaitForSeconds ( 0.98f );

		itsTransform.LookAt ( Vector3.forward, itsUpVector[itsTargetDirection] );

		itsCurrentDirection = itsTargetDirection;

		itsRotation = Vector3.zero;

		isMotorBusy	= false;

		// [蝸塭 盒葛 艃陬
		itsAudio.PlayOneShot ( itsStopSoundClip, itsStopSoundVolume );

	}

	/// 恫 輿咨斗 橁働
	public virtual IEnumerator TurnLeft () {

		// [蝸塭 盒葛 衭祜禓
		itsAudio.PlayOneShot ( itsRotationSoundClip, itsRotationSoundVolume );

		isMotorBusy		= true;
		itsRotation		= Vector3.forward * 90f;

		// Wraps 0 to 3 so the index stays inside itsUpVector.
		if ( 0 < itsCurrentDirection )
			itsTargetDirection = itsCurrentDirection - 1;
		else
			itsTargetDirection = 3;

		yield return new WaitForSeconds ( 0.98f );

		itsTransform.LookAt ( Vector3.forward, itsUpVector[itsTargetDirection] );

		itsCurrentDirection = itsTargetDirection;

		itsRotation = Vector3.zero;

		isMotorBusy	= false;

		// [蝸塭 盒葛 艃陬
		itsAudio.PlayOneShot ( itsStopSoundClip, itsStopSoundVolume );

	}

	/// 穨湮 紫攬
	public virtual bool RefBusy () { return ( isMotorBusy ); }

	#endregion

	#region Public Variables

	/// 唳掘 [蝸
	public AudioClip	itsRotationSoundClip;		/// 唳掘 [蝸 賅萄萄陬
	public float		itsRotationSoundVolume;		/// 唳掘 [蝸 夔葛

	/// 螢蹵 [蝸
	public AudioClip	itsStopSoundClip;			/// 螢蹵 [蝸 賅萄萄陬
	public float		itsStopSoundVolume;			/// 螢蹵 [蝸 夔葛

	#endregion

}
