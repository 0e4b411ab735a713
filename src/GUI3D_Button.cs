using UnityEngine;

/// <summary>
/// A pressable button: scaled by scaleOffsetMultifier while a finger is on it, TouchBeginAction
/// when the finger goes down and TouchEndAction when it is lifted over the button, where buttons
/// act. A finger that slides off only releases the press.
/// </summary>
public class GUI3D_Button : GUI3D {

	public Vector3 scaleOffsetMultifier = new Vector3(0.9f, 0.9f, 1f);

	Vector3 _originalScale;
	bool _isPressed;
	int _lastTouchedFrame;

	public virtual void TouchBeginAction() {}

	public virtual void TouchEndAction() {}

	void FingerBegin() {
		press(true);
		TouchBeginAction();
	}

	void FingerMove() {
		_lastTouchedFrame = Time.frameCount;
	}

	void FingerStay() {
		_lastTouchedFrame = Time.frameCount;
	}

	void FingerEnd() {
		press(false);
		TouchEndAction();
	}

	void FingerCancel() {
		press(false);
	}

	/// <summary>
	/// A frame without a touch message releases the press, also for buttons whose own handlers
	/// take the place of these.
	/// </summary>
	void LateUpdate() {
		if (_isPressed && _lastTouchedFrame < Time.frameCount) {
			press(false);
		}
	}

	void OnDisable() {
		press(false);
	}

	void press(bool pressed) {
		if (pressed == _isPressed) {
			return;
		}
		_isPressed = pressed;
		if (pressed) {
			_lastTouchedFrame = Time.frameCount;
			_originalScale = transform.localScale;
			transform.localScale = Vector3.Scale(_originalScale, scaleOffsetMultifier);
		}
		else {
			transform.localScale = _originalScale;
		}
	}
}
