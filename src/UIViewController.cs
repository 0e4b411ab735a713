using UnityEngine;

/// <summary>
/// Reads the screen touches every frame and hands each one to OnTouchBegan, OnTouchMoved or
/// OnTouchEnded (a cancelled touch ends too).
/// </summary>
public class UIViewController : MonoBehaviour {

	public static int GetNumTouches() {
		return Input.touchCount;
	}

	public virtual void OnTouchBegan(UITouch touch) {}

	public virtual void OnTouchMoved(UITouch touch) {}

	public virtual void OnTouchEnded(UITouch touch) {}

	void Update() {
		foreach (Touch t in Input.touches) {
			UITouch touch = new UITouch();
			touch.fingerId = t.fingerId;
			touch.position = t.position;
			touch.deltaPosition = t.deltaPosition;

			switch (t.phase) {
			case TouchPhase.Began:
				OnTouchBegan(touch);
				break;
			case TouchPhase.Moved:
				OnTouchMoved(touch);
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				OnTouchEnded(touch);
				break;
			}
		}
	}
}
