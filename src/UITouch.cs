using UnityEngine;

/// <summary>
/// One screen touch as UIViewController hands it on.
/// </summary>
public class UITouch {
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
}
