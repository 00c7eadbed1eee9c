using UnityEngine;
using System.Collections;

public class CubeSpectrumAction : MonoBehaviour{

	/// <summary>
	/// Checks every half second and destroys its object once no children remain.
	/// </summary>
	public IEnumerator Start(){
		while(0 < transform.childCount){
			yield return new WaitForSeconds(0.5f);
		}
		Destroy(gameObject);
	}
}
