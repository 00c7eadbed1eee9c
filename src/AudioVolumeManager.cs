/*
 * Keeps a volume position from 0 to 1000 and applies it to the global AudioListener volume on a
 * logarithmic curve. Awake loads the position from PlayerPrefs when a key is set,
 * SetVolumePosition changes it at once, and only SavePrefs stores it.
 */
using UnityEngine;

[System.Serializable]

public class AudioVolumeManager : MonoBehaviour {
	
/*--------------------------------------------------*/

	public string			itsPrefsKey;
	public int			itsDefaultPosition;

/*--------------------------------------------------*/

	private int			itsCurrentPosition;

/*--------------------------------------------------*/

	public virtual void Awake () {
		if (0 < itsPrefsKey.Length) {
			itsCurrentPosition = Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey, itsDefaultPosition), 0, 1000);
		} else {
			itsCurrentPosition = Mathf.Clamp(itsDefaultPosition, 0, 1000);
		}
		SetAudioVolume(itsCurrentPosition);
	}
	
	public virtual void SetVolumePosition (int thePosition) {
		itsCurrentPosition = Mathf.Clamp(thePosition, 0, 1000);
		SetAudioVolume(itsCurrentPosition);
	}
	
	public virtual int LinearToPosition (float theLinearPosition) {
		// Inverse of the curve in SetAudioVolume: a linear 1 gives 1000 and a linear 0 gives 0.
		return Mathf.RoundToInt(Mathf.Log(theLinearPosition * 100 + 1, 101) * 1000);
	}
	
	public virtual int RefVolumePosition () {
		return itsCurrentPosition;
	}
	
	public virtual void SavePrefs () {
		if (0 < itsPrefsKey.Length) {
			PlayerPrefs.SetInt(itsPrefsKey, itsCurrentPosition);
		}
	}

/*--------------------------------------------------*/

	private void SetAudioVolume (int thePosition) {
		// Position p gives (101^(p/1000) - 1) / 100. For example, 0 gives 0, 500 gives about 0.09
		// and 1000 gives 1.
		AudioListener.volume = Mathf.Clamp01((Mathf.Pow(101, thePosition * 0.001f) - 1) / 100);
	}

/*--------------------------------------------------*/
}
