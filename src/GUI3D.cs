using UnityEngine;

/// <summary>
/// Base of the 3D interface's touchable objects: a collider that a FingerManager's camera sees and
/// handlers for the Finger* messages it sends.
/// </summary>
public class GUI3D : MonoBehaviour {
}
