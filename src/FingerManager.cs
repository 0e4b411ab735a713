using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a camera's object. Each finger is cast through that camera against its layers; the
/// object hit when the finger goes down takes the finger and gets FingerBegin, then FingerMove or
/// FingerStay each frame the finger stays over it, and FingerEnd when it is lifted over it. A
/// finger that leaves the object, or a cancelled touch, gets FingerCancel instead. Messages go by
/// SendMessage with a FingerTouch, so handlers with or without that parameter receive them.
/// Disabled, it sends nothing and forgets the fingers it held.
/// </summary>
public class FingerManager : MonoBehaviour {

	/// <summary>
	/// Layers to hit; 0 means the layers the camera draws.
	/// </summary>
	public int layerMask = 0;

	/// <summary>
	/// What FingerManagerSystem.CanPassTest fails on while this manager holds a finger (0 for the
	/// UI camera's manager).
	/// </summary>
	public int systemStatus = 0;

	Camera _cam;
	Dictionary<int, Collider> _fingerTargets = new Dictionary<int, Collider>();

	void Awake() {
		_cam = GetComponent<Camera>();
	}

	void OnEnable() {
		FingerManagerSystem.Register(this, true);
	}

	void OnDisable() {
		_fingerTargets.Clear();
		FingerManagerSystem.Register(this, false);
	}

	public bool isHoldingFinger() {
		return enabled && _fingerTargets.Count > 0;
	}

	public bool isHoldingFinger(int fingerId) {
		return enabled && _fingerTargets.ContainsKey(fingerId);
	}

	public float getDepth() {
		return _cam ? _cam.depth : 0f;
	}

	int getMask() {
		return layerMask != 0 ? layerMask : _cam.cullingMask;
	}

	bool canCast() {
		return enabled && _cam && _cam.enabled && gameObject.activeInHierarchy;
	}

	public bool hitsAt(Vector2 pos) {
		RaycastHit hit;
		return canCast() && Physics.Raycast(_cam.ScreenPointToRay(pos), out hit, Mathf.Infinity, getMask());
	}

	void Update() {
		foreach (Touch t in FingerManagerSystem.GetTouches()) {
			// A handler may switch this manager off (a dialog opening), which stops the rest.
			if (!canCast()) {
				break;
			}
			handleTouch(t);
		}
	}

	void handleTouch(Touch t) {
		Ray ray = _cam.ScreenPointToRay(t.position);
		RaycastHit hit = new RaycastHit();

		if (t.phase == TouchPhase.Began) {
			_fingerTargets.Remove(t.fingerId);
			if (!FingerManagerSystem.IsTakenAbove(this, t) && Physics.Raycast(ray, out hit, Mathf.Infinity, getMask())) {
				_fingerTargets[t.fingerId] = hit.collider;
				send(hit.collider, "FingerBegin", t, hit.point);
			}
			return;
		}

		Collider target;
		if (!_fingerTargets.TryGetValue(t.fingerId, out target)) {
			return;
		}

		bool isOver = isOverTarget(target, ray, ref hit);

		if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) {
			if (isOver) {
				send(target, t.phase == TouchPhase.Moved ? "FingerMove" : "FingerStay", t, hit.point);
			}
			else {
				_fingerTargets.Remove(t.fingerId);
				send(target, "FingerCancel", t, hit.point);
			}
		}
		else {
			_fingerTargets.Remove(t.fingerId);
			send(target, (isOver && t.phase == TouchPhase.Ended) ? "FingerEnd" : "FingerCancel", t, hit.point);
		}
	}

	/// <summary>
	/// Only the object that took the finger is tested, so whatever lies in front of it does not
	/// cut the touch short.
	/// </summary>
	bool isOverTarget(Collider target, Ray ray, ref RaycastHit hit) {
		if (!target || !target.enabled || !target.gameObject.activeInHierarchy) {
			return false;
		}
		foreach (RaycastHit h in Physics.RaycastAll(ray, Mathf.Infinity, 1 << target.gameObject.layer)) {
			if (h.collider == target) {
				hit = h;
				return true;
			}
		}
		return false;
	}

	void send(Collider target, string message, Touch t, Vector3 hitPt) {
		if (target && target.gameObject.activeInHierarchy) {
			FingerTouch ft = new FingerTouch();
			ft.fingerId = t.fingerId;
			ft.position = t.position;
			ft.hitPt = hitPt;
			target.gameObject.SendMessage(message, ft, SendMessageOptions.DontRequireReceiver);
		}
	}
}
