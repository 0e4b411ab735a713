/*
 * Orbits this camera around target using yaw x, pitch y, a horizontal offset and zoom distances.
 * TouchOrbitControl on the same object writes these goals through computeXY, setDistanceOrthogonal
 * and setOffset, and each LateUpdate eases toward them at rates scaled by deltaTime and the shared
 * NavigationSpeedScaler. Awake reads the starting angles from the current rotation and records the
 * initial values that reset() restores.
 */
using UnityEngine;
[AddComponentMenu("Camera-Control/Touch Orbit")]
[RequireComponent(typeof(TouchOrbitControl))]
public class TouchOrbit : MonoBehaviour {

    public Transform target;
    public TouchOrbitControl toc;
    public TouchLocalMovement cameraPanAgent;
    public bool enableCamRototion = true;
    [HideInInspector]
    public Quaternion rotation;
    public Vector2 offset;
    /// <summary>
    /// setOffset clamps each axis to these bounds; with the equal defaults of (5,5), the offset
    /// stays pinned unless the inspector widens them.
    /// </summary>
    public Vector2 minOffset = new Vector2(5, 5);
    public Vector2 maxOffset = new Vector2(5, 5);
    public float translateSensitivity = 0.1f;
    public float translateSpeed = 20;

    public float distance = 10.0f;
    public float minDistance = 5;
    public float maxDistance = 15.0f;

    public float distance_orthographic = 9f;
    public float minDistance_orthographic = 1f;
    public float maxDistance_orthographic = 6f;

    public float zoomSensitivity = 0.1f;
    public float zoomSpeed = 15;

    private float _currentDistance;
    private float _currentDistance_orthographic;
    private Vector2 _currentOffset;
    private float _initialDistance;
    private float _initialDistance_orthographic;
    private float _initialX;
    private float _initialY;

    private Vector2 _initialOffset;
    [HideInInspector]
	public bool canRotate = true;
    /// <summary>
    /// x is yaw and y is pitch, in degrees; Awake overwrites both from the transform.
    /// </summary>
    public float x = 225f;

    public float xSensitivity = 250.0f;

    public float ySensitivity = 120.0f;
    public float y = 0.0f;
    /// <summary>
    /// Limits for x, applied by ClampAngle in computeXY.
    /// </summary>
    public float xMinLimit = -20f;
    public float xMaxLimit = 20f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 20f;

    public bool lockXRotation;
    public bool lockYRotation;
    public float rotateSpeed;

    Quaternion _targetRotation;

    /// <summary>
    /// Static, so it scales the easing of every instance at once.
    /// </summary>
    public static float NavigationSpeedScaler = 1f;

    void Awake() {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        _currentDistance = distance;
        _currentDistance_orthographic = distance_orthographic;
        _initialOffset = offset;
        _initialDistance = distance;
        _initialDistance_orthographic = distance_orthographic;
        _initialX = x;
        _initialY = y;

        // The goals start equal to the recorded initial values.
        reset();

        // Freezing rotation keeps physics from turning the camera.
        if (GetComponent<Rigidbody>()) {
            GetComponent<Rigidbody>().freezeRotation = true;
        }

        toc = GetComponent<TouchOrbitControl>();

    }

    void LateUpdate() {
        if (toc.canPassFingerManagerSystemTest()) {
            updateAttributes();
        }
    }

    public void updateAttributes() {
        if (target) {
            // The angles are relative to the target: pitch is y plus the target's x angle, and yaw
            // is x plus the target's y angle.
            _targetRotation = Quaternion.Euler(y + target.eulerAngles.x, x + target.eulerAngles.y, 0);

            // The interpolation factor is deltaTime × rotateSpeed × scaler. With rotateSpeed 10 at
            // 60 fps it is about 0.17 per frame; with rotateSpeed 0 the camera never turns.
            rotation = Quaternion.Slerp(transform.rotation, _targetRotation, Time.deltaTime * rotateSpeed * NavigationSpeedScaler);
            _currentDistance = Mathf.Lerp(_currentDistance, distance, Time.deltaTime * zoomSpeed * NavigationSpeedScaler);
            _currentDistance_orthographic = Mathf.Lerp(_currentDistance_orthographic, distance_orthographic, Time.deltaTime * zoomSpeed * NavigationSpeedScaler);
            _currentOffset = Vector2.Lerp(_currentOffset, offset, Time.deltaTime * translateSpeed * NavigationSpeedScaler);

            transform.rotation = rotation;

            // The camera sits distance units behind the target along the rotated -Z axis, using
            // the goal distance rather than the eased one, and is then shifted by the negated
            // offset in world X and Z.
            Vector3 negDistance = new Vector3(0, 0, -distance);
            transform.position = rotation * negDistance + target.position;
            transform.position += new Vector3(-_currentOffset.x, 0, -_currentOffset.y);

            // A Camera component must be present. Its orthographic size follows the eased value.
            GetComponent<Camera>().orthographicSize = _currentDistance_orthographic;
        }
    }
	
	/// <summary>
	/// Rotates (x, y) by angle radians clockwise; with angle π/2, (1, 0) becomes (0, -1).
	/// </summary>
	public Vector2 OrthographicCameraOffset(float x, float y, float angle){
        Vector2 rotatedVector = new Vector2(x * Mathf.Cos(angle) + y * Mathf.Sin(angle), -x * Mathf.Sin(angle) + y * Mathf.Cos(angle));
		return rotatedVector;
	}


    /// <summary>
    /// Rotates point about pivot by the given Euler angles in degrees.
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point;
    }

    /// <summary>
    /// Inputs are multiplied by the sensitivity. With xSensitivity 250, an xDir of 0.01 adds 2.5
    /// degrees. Pitch is subtracted.
    /// </summary>
    public void computeXY(float xDir, float yDir) {
        if (canRotate) {
            if (!lockXRotation) {
                x += xDir * xSensitivity;
                x = ClampAngle(x, xMinLimit, xMaxLimit);
            }
            if (!lockYRotation) {
                y -= yDir * ySensitivity;
                y = ClampAngle(y, yMinLimit, yMaxLimit);
            }
        }
    }

    /// <summary>
    /// Example: with limits 1 to 6, a request of 8 stores 6.
    /// </summary>
    public void setDistanceOrthogonal(float v) {
        distance_orthographic = Mathf.Clamp(v, minDistance_orthographic, maxDistance_orthographic);
    }

    public void setDistance(float v) {
        distance = Mathf.Clamp(v, minDistance, maxDistance);
    }

    public void setOffset(Vector2 v) {
        offset = new Vector2(Mathf.Clamp(v.x, minOffset.x, maxOffset.x), Mathf.Clamp(v.y, minOffset.y, maxOffset.y));
    }

    public void reset() {
        offset = _initialOffset;
        distance = _initialDistance;
        distance_orthographic = _initialDistance_orthographic;
        x = _initialX;
        y = _initialY;
    }

    /// <summary>
    /// cameraPanAgent must be assigned; rotation and panning are switched together.
    /// </summary>
    public void enableCamRotate() {
        toc.enabled = true;
        cameraPanAgent.setEnabled(true);
    }

    public void disableCamRotate() {
        toc.enabled = false;
        cameraPanAgent.setEnabled(false);
    }
    /// <summary>
    /// Wraps at most once by 360, then clamps: 370 becomes 10, which lies within -20..20.
    /// </summary>
    static float ClampAngle(float angle, float min, float max) {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    /*
     * Properties
     */

    public float currentDistance {
        get {
            return _currentDistance;
        }
    }

    public float initialDistance {
        get {
            return _initialDistance;
        }
    }

    public float currentDistance_orthographic {
        get {
            return _currentDistance_orthographic;
        }
    }

    public float initialDistance_orthographic {
        get {
            return _initialDistance_orthographic;
        }
    }

    public float initialY {
        get {
            return _initialY;
        }
    }

}
