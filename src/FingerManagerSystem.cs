using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared state of the FingerManagers: the touches of this frame (the mouse stands in as finger 0
/// while nothing touches the screen) and which managers hold a finger.
/// </summary>
public static class FingerManagerSystem {

	static List<FingerManager> _Managers = new List<FingerManager>();
	static int _Frame = -1;
	static Touch[] _Touches = new Touch[0];
	static bool _MouseWasDown;
	static Vector2 _LastMousePos;

	/// <summary>
	/// False while an enabled FingerManager whose systemStatus is failureStatus holds a finger on
	/// one of its objects, e.g. CanPassTest(0) fails while a finger is on a UI button.
	/// </summary>
	public static bool CanPassTest(int failureStatus) {
		foreach (FingerManager fm in _Managers) {
			if (fm.systemStatus == failureStatus && fm.isHoldingFinger()) {
				return false;
			}
		}
		return true;
	}

	public static void Register(FingerManager fm, bool isRegistered) {
		_Managers.Remove(fm);
		if (isRegistered) {
			_Managers.Add(fm);
		}
	}

	/// <summary>
	/// True when a manager drawn above fm (higher camera depth) holds the finger or has an object
	/// under it, so the touch stops at the upper layer.
	/// </summary>
	public static bool IsTakenAbove(FingerManager fm, Touch t) {
		foreach (FingerManager other in _Managers) {
			if (other != fm && other.getDepth() > fm.getDepth() && (other.isHoldingFinger(t.fingerId) || other.hitsAt(t.position))) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Input.touches, or the mouse button 0 as finger 0 when there are no touches. Worked out once
	/// a frame, so every reader sees the same phases.
	/// </summary>
	public static Touch[] GetTouches() {
		if (_Frame != Time.frameCount) {
			_Frame = Time.frameCount;
			bool down = Input.GetMouseButton(0);
			Vector2 pos = Input.mousePosition;
			if (Input.touchCount > 0) {
				_Touches = Input.touches;
			}
			else if (down || _MouseWasDown) {
				Touch t = new Touch();
				t.fingerId = 0;
				t.position = pos;
				t.deltaPosition = _MouseWasDown ? pos - _LastMousePos : Vector2.zero;
				if (!_MouseWasDown) {
					t.phase = TouchPhase.Began;
				}
				else if (!down) {
					t.phase = TouchPhase.Ended;
				}
				else {
					t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				}
				t.tapCount = 1;
				_Touches = new Touch[] { t };
			}
			else {
				_Touches = new Touch[0];
			}
			_MouseWasDown = down;
			_LastMousePos = pos;
		}
		return _Touches;
	}
}
