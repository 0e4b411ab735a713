/*
 * Spins the object by adding rotateVelocity to its local Euler angles every frame once
 * enable(true) has run.
 */
using UnityEngine;
using System.Collections;

public class RotateAuto : MonoBehaviour {

	public Vector3 rotateVelocity;

	public void enable(bool b){
		this.gameObject.SetActive(b);
		// Stopping first keeps repeated enable(true) calls from running two loops.
		StopCoroutine("rotate");
		if(b){
			StartCoroutine("rotate");		
		}
	}

	IEnumerator rotate(){
		while(true){
			this.transform.localEulerAngles = this.transform.localEulerAngles + rotateVelocity;
			yield return null;
		}
	}

}
