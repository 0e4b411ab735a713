/*
 * Copies the main camera's rotation onto this object each frame, after other updates.
 */
using UnityEngine;

public class AlignWithMainCam : MonoBehaviour {

	void LateUpdate () {
		if (Camera.main)
			transform.eulerAngles = Camera.main.transform.eulerAngles;
	}
}
