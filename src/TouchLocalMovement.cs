/*
 * Moves target toward a goal position driven by finger drags, easing a moveSensitivity fraction of
 * the remaining gap each LateUpdate. The finger callbacks record the last hit point. A drag pans
 * only after it has moved past minSqrMagToPan from its start; after that, each move adds the
 * hit-point delta to the goal. Goals are clamped to bounds, and a set referenceDestinationPt
 * replaces the goal every frame. TouchOrbit switches panning with setEnabled.
 */
using UnityEngine;

public class TouchLocalMovement : MonoBehaviour {
    public bool isDependentOnFingerManagerSys = false;
    public int failureFingerManagerSysStatus = 0;
	public int numTouchesToMove = 1;
	public bool mirrorMovement;
	public float moveSensitivity = 0.1f;
	public float minSqrMagToPan = 0.01f;
	/// <summary>
	/// Infinite extents mean no clamping by default.
	/// </summary>
	public Bounds bounds = new Bounds(Vector3.zero,new Vector3(Mathf.Infinity,Mathf.Infinity,Mathf.Infinity));
	
	public Transform target;
	public Transform referenceDestinationPt;
	/// <summary>
	/// False until setEnabled(true), so drags do nothing at first.
	/// </summary>
	private bool _isEnabled;
	
	
	Vector3 _targetPos;
    Vector3 _currentPos;
	Vector3 _previousHitPos;
	Vector3 _startPos;
	bool _isMoving;
	
	// Use this for initialization
	void Start () {
        _currentPos = _targetPos = target.position;
	}

    public bool canPassFingerManagerSystemTest() {
        return !isDependentOnFingerManagerSys || FingerManagerSystem.CanPassTest(failureFingerManagerSysStatus);
    }
	
	public void setBounds(Bounds b){
		bounds = b;
	}
	
	public void setEnabled(bool b){
		_isEnabled = b;
	}
	
	void LateUpdate () {
        if (canPassFingerManagerSystemTest() && target) {
            if (referenceDestinationPt) {
                _targetPos = referenceDestinationPt.position;
            }
            // The easing is per frame, not per second. With 0.1, a gap of 10 becomes 9 after one
            // frame.
            _currentPos = Vector3.Lerp(_currentPos,_targetPos,moveSensitivity);
            target.position = _currentPos;
        }
	}
	
	void FingerBegin(FingerTouch fingerTouch) {
		_previousHitPos = fingerTouch.hitPt;
		_startPos = _previousHitPos;
	}

    void FingerStay(FingerTouch fingerTouch) {
		_previousHitPos = fingerTouch.hitPt;
    }

    void FingerEnd(FingerTouch fingerEnd) {
		_isMoving = false;
    }

    void FingerMove(FingerTouch fingerTouch) {
        if (Input.touchCount == numTouchesToMove && _isEnabled) {
			// Once a drag is moving, the threshold is skipped until FingerEnd. A value of 0.01
			// equals a distance of 0.1.
			if(_isMoving || (fingerTouch.hitPt - _startPos ).sqrMagnitude > minSqrMagToPan){
				addTargetPositionBy(fingerTouch.hitPt -  _previousHitPos);
				_isMoving = true;
			}
        }
        // Updated even when not panning, so the next delta starts from the latest point.
        _previousHitPos = fingerTouch.hitPt;
    }
	
	public void addTargetPositionBy(Vector3 amount){
		if(mirrorMovement){
			// Mirrored movement goes opposite to the drag at twice its size.
			_targetPos -= amount*2.0f;	
		}else{
			_targetPos += amount;	
		}
		setTargetPosition(_targetPos);
	}
	
	public void setTargetPosition(Vector3 pos){
		// Each axis is clamped to center ± extents.
		float boundX = Mathf.Clamp(pos.x,bounds.center.x - bounds.extents.x,bounds.center.x + bounds.extents.x);
		float boundY = Mathf.Clamp(pos.y,bounds.center.y - bounds.extents.y,bounds.center.y + bounds.extents.y);
		float boundZ = Mathf.Clamp(pos.z,bounds.center.z - bounds.extents.z,bounds.center.z + bounds.extents.z);
		
		_targetPos = new Vector3(boundX,boundY,boundZ);
		
	}
	
	public void setReferenceDestination(Transform t){
		referenceDestinationPt = t;
	}
}
