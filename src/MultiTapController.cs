using UnityEngine;
using System;

/// <summary>
/// Counts taps of one finger that come down quickly near each other without dragging, and reports
/// the count from the second tap on (2 = a double tap) with the tap's screen position.
/// </summary>
public class MultiTapController : MonoBehaviour {

	public static event Action<int, Vector2> OnMultiTapDetected;

	public float maxTapInterval = 0.35f;
	public float maxTapDistance = 40f;

	int _tapCount;
	float _lastTapTime = -100f;
	Vector2 _lastTapPos;

	void Update() {
		Touch[] touches = FingerManagerSystem.GetTouches();
		if (touches.Length != 1) {
			return;
		}

		Vector2 pos = touches[0].position;
		// A finger that drags away is no tap, so the next one starts a new count.
		if (touches[0].phase == TouchPhase.Moved && Vector2.Distance(pos, _lastTapPos) > maxTapDistance) {
			_tapCount = 0;
		}
		if (touches[0].phase != TouchPhase.Began) {
			return;
		}

		if (Time.time - _lastTapTime <= maxTapInterval && Vector2.Distance(pos, _lastTapPos) <= maxTapDistance) {
			++_tapCount;
		}
		else {
			_tapCount = 1;
		}
		_lastTapTime = Time.time;
		_lastTapPos = pos;

		if (_tapCount > 1 && OnMultiTapDetected != null) {
			OnMultiTapDetected(_tapCount, pos);
		}
	}
}
