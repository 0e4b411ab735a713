/*
 * Copies another camera's orthographic size onto this object's camera each LateUpdate.
 */
using UnityEngine;

public class Cam_FollowSize : MonoBehaviour {

	public Camera camToMatchWith;

	void LateUpdate () {

		GetComponent<Camera>().orthographicSize = camToMatchWith.orthographicSize;
	
	}
	
}
