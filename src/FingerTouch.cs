using UnityEngine;

/// <summary>
/// What FingerManager sends with each Finger* message: the finger, its screen position and the
/// world point where its ray meets the object that took the finger.
/// </summary>
public class FingerTouch {
	public int fingerId;
	public Vector2 position;
	public Vector3 hitPt;
}
