/*
 * Turns touches into TouchOrbit goals. The touch count selects a mode from modeWithTouchCount at
 * index count − 1. Pan averages the finger positions, scales the movement by the screen diagonal,
 * handles the offset edges and corners, rotates the step by yaw and scales it by zoom. Zoom uses
 * the change in squared distance between the first two touches. Rotate passes the touch delta to
 * computeXY. The canPan and canZoom flags skip the first frame after a baseline is set, so no step
 * jumps from stale positions.
 */
using UnityEngine;
public class TouchOrbitControl : UIViewController{
    public bool isDependentOnFingerManagerSys = false;
    public int failureFingerManagerSysStatus = 0;
    public enum ManiputeMode {
        Zoom = 0,
        Rotate = 1,
        Pan = 2,
    }
    /// <summary>
    /// Indexed by touch count minus one; entries left unset hold Zoom, since its value is 0.
    /// </summary>
    public ManiputeMode[] modeWithTouchCount = new ManiputeMode[3];

	[HideInInspector]public bool canZoom;
	[HideInInspector]public bool canPan;
    public bool adjustPanSpeedWithZoom = true;
    TouchOrbit _to;

    Vector2 _previousMeanFingersPos;
    float _previousTouchSqrDist;

    /// <summary>
    /// Squared screen diagonal and the diagonal itself; at 1920×1080 these are 4852800 and about
    /// 2203 pixels.
    /// </summary>
    float _maxPreviousTouchSqrDist;
    float _maxTouchDelta;

    void Start () {
        _to = GetComponent<TouchOrbit>();

        float screenHeight = Screen.height;
        float screenWidth = Screen.width;
        _maxPreviousTouchSqrDist =screenHeight*screenHeight + screenWidth*screenWidth;
        _maxTouchDelta = Mathf.Sqrt(_maxPreviousTouchSqrDist);
    }
    /// <summary>
    /// A new touch allows rotation and resets the pan and zoom baselines; pan and zoom wait one
    /// frame.
    /// </summary>
    public override void OnTouchBegan(UITouch touch){
        _to.canRotate = true;
        canZoom = false;
        canPan = false;
        renewData();
    }
    public override void OnTouchMoved(UITouch touch){
        if (UIViewController.GetNumTouches() > 0) {
            // Two touches use index 1.
            handleTouch(touch, UIViewController.GetNumTouches() - 1); //if have 2 touches, use array index 1!
        }
    }
    public bool canPassFingerManagerSystemTest() {
        return !isDependentOnFingerManagerSys || FingerManagerSystem.CanPassTest(failureFingerManagerSysStatus);
    }
    void handleTouch(UITouch touch, int modeIndex) {
        if(canPassFingerManagerSystemTest()){
            if (this.enabled) {
                if (modeIndex < modeWithTouchCount.Length) {
                    switch (modeWithTouchCount[modeIndex]) {
                        case ManiputeMode.Pan:
                            Vector2 meanFingerPos = getMeanFingerPos();
                            if (canPan) {
                                // Previous minus current, so dragging right gives a negative x.
                                Vector2 meanFingerMove = _previousMeanFingersPos - meanFingerPos;
                                Vector2 adjustPositionDelta = meanFingerMove / _maxTouchDelta;
								
								// At each offset corner, a move whose yaw-rotated component, using
								// cos(yaw − 180°), points in that corner's blocked direction is
								// dropped entirely.
								if(_to.offset.y>=40f && _to.offset.x<=-60f){
									if(Mathf.Cos(Mathf.PI*(_to.x - 180f)/180f)*adjustPositionDelta.x < 0){ 
		                            	adjustPositionDelta = Vector2.zero;
									}
								}else if(_to.offset.y<=-60f && _to.offset.x<=-60f){
									if(Mathf.Cos(Mathf.PI*(_to.x - 180f)/180f)*adjustPositionDelta.y > 0){ 
		                            	adjustPositionDelta = Vector2.zero;
									}
								}else if(_to.offset.y>=40f && _to.offset.x>=40f){
									if(Mathf.Cos(Mathf.PI*(_to.x - 180f)/180f)*adjustPositionDelta.y < 0){ 
		                            	adjustPositionDelta = Vector2.zero;
									}
								}else if(_to.offset.y<=-60f && _to.offset.x>=40f){
									if(Mathf.Cos(Mathf.PI*(_to.x - 180f)/180f)*adjustPositionDelta.x > 0){ 
		                            	adjustPositionDelta = Vector2.zero;
									}
								}
								
								// If the rotated step would cross an edge (40 or -60), that offset
								// axis is pinned to the edge and the step's other component is
								// swapped in. Only the first matching edge is handled per move.
								if(_to.offset.y + _to.OrthographicCameraOffset(adjustPositionDelta.x,adjustPositionDelta.y,Mathf.PI*(_to.x - 180f)/180f).y > 40f){
									_to.offset.y = 40f;
									adjustPositionDelta.y = adjustPositionDelta.x;
								}else if(_to.offset.y + _to.OrthographicCameraOffset(adjustPositionDelta.x,adjustPositionDelta.y,Mathf.PI*(_to.x - 180f)/180f).y < -60f){
									_to.offset.y = -60f;
									adjustPositionDelta.y = adjustPositionDelta.x;
								}else if(_to.offset.x + _to.OrthographicCameraOffset(adjustPositionDelta.x,adjustPositionDelta.y,Mathf.PI*(_to.x - 180f)/180f).x > 40f){
									_to.offset.x = 40f;
									adjustPositionDelta.x = -adjustPositionDelta.y;
								}else if(_to.offset.x + _to.OrthographicCameraOffset(adjustPositionDelta.x,adjustPositionDelta.y,Mathf.PI*(_to.x - 180f)/180f).x < -60f){
									_to.offset.x = -60f;
									adjustPositionDelta.x = -adjustPositionDelta.y;
								}
								
                                // The factor is translateSensitivity × current / initial
                                // orthographic size, clamped to 0..translateSensitivity. Example:
                                // a 220 px drag on a 2203 px diagonal gives 0.1, and with
                                // sensitivity 0.1 at full zoom it moves 0.01 before setOffset
                                // clamps.
                                _to.setOffset(_to.offset + _to.OrthographicCameraOffset(adjustPositionDelta.x, adjustPositionDelta.y,Mathf.PI*(_to.x - 180f)/180f) * (Mathf.Clamp(_to.translateSensitivity * _to.currentDistance_orthographic / _to.initialDistance_orthographic, 0, _to.translateSensitivity)));
                            }
                            // The next pan step is allowed only if every touch is in the Moved
                            // phase.
                            canPan = true;
                            foreach (Touch t in Input.touches) {
                                if (t.phase != TouchPhase.Moved) {
                                    canPan = false;
                                    break;
                                }
                            }
                            _previousMeanFingersPos = meanFingerPos;
                            break;
                        case ManiputeMode.Zoom:
                            float currentSqrDist = Vector3.SqrMagnitude(Input.touches[0].position - Input.touches[1].position);
                            if (canZoom) {
                                // Spreading the fingers increases currentSqrDist and so lowers the
                                // size: 400 px to 600 px gives −200000 / 4852800 × 0.1 ≈ −0.004.
                                _to.setDistanceOrthogonal(_to.distance_orthographic + (_previousTouchSqrDist - currentSqrDist) / _maxPreviousTouchSqrDist * _to.zoomSensitivity);
                            }
                            if (Input.touches[0].phase == TouchPhase.Moved && Input.touches[1].phase == TouchPhase.Moved) {
                                canZoom = true;
                            }
                            _previousTouchSqrDist = currentSqrDist;
                            break;
                        case ManiputeMode.Rotate:
                            // Raw pixel deltas of this touch are passed in.
                            _to.computeXY(touch.deltaPosition.x, touch.deltaPosition.y);
                            break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Re-baselines so the first step after enabling does not jump.
    /// </summary>
    void OnEnable () {
        renewData();
    }

    void renewData(){
        if (Input.touchCount > 0 || Input.GetMouseButton(0)) {
            _previousMeanFingersPos = getMeanFingerPos();
        }
        if (Input.touchCount > 1) {
            _previousTouchSqrDist = Vector3.SqrMagnitude(Input.touches[0].position - Input.touches[1].position);
        }
    }

    Vector2 getMeanFingerPos() {
        Vector2 avgVector = Vector2.zero;
        for (int i = 0; i < Input.touches.Length; i++) {
            avgVector += Input.touches[i].position;
        }
        // All current touches are averaged, not only the moving one.
        avgVector = avgVector /((float)Input.touches.Length);
        return avgVector;
    }

    /// <summary>
    /// Rotation stays off until the next touch begins.
    /// </summary>
    public override void OnTouchEnded(UITouch touch){
        _to.canRotate = false;
    }
}
