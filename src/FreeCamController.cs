/*
 * Switches the camera between the default pan mode and a free orbit mode, and in free mode turns a
 * double tap into a movement target. The single instance is kept in _Instance, and the static
 * methods reach it there, so they depend on Awake having run. EnableFreeCamMode locks or unlocks
 * orbit rotation, changes what a one-finger drag does, toggles local movement and the button
 * textures, and saves the orbit angles when leaving free mode. Double taps are only recorded when
 * the event arrives and are acted on in LateUpdate.
 */
using UnityEngine;

public class FreeCamController : MonoBehaviour {
	public static bool SaveAfterEdit = true;
	public static bool IsInFreeMode = false;
	private static FreeCamController _Instance;
	public TouchOrbit touchOrbit;
	public TouchOrbitControl touchOrbitControl;
	public TouchLocalMovement touchLocalMovement;
	public NavigationPanelController navigationPanelController;

	private bool _doMultiTapAction;
	private Vector2 _multiTapPos;

	void Awake()
	{
		// A duplicate is destroyed before it subscribes, so only the first instance listens to the
		// static events.
		if (FindObjectsOfType (typeof(FreeCamController)).Length > 1) {
			DestroyImmediate (this.gameObject);
			return;
		}

		_Instance = this;
		addListeners ();
	}
	
	public static FreeCamController GetInstance()
	{
		return _Instance;
	}
	
	void addListeners()
	{
        GameController.OnCamEnabled += OnCamEnabled;
        MultiTapController.OnMultiTapDetected += OnMultiTapDetected;
	}
	
	void removeListeners()
	{
        GameController.OnCamEnabled -= OnCamEnabled;
        MultiTapController.OnMultiTapDetected -= OnMultiTapDetected;
	}

	/// <summary>
	/// Unsubscribing here stops the static events from calling into a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		removeListeners();
	}

    private void OnCamEnabled(bool isEnabled)
    {
        // When a camera is enabled during free mode, local movement is switched off again so it
        // stays off in free mode.
        if (isEnabled && IsInFreeMode)
        {
            _Instance.touchLocalMovement.setEnabled(false);
        }
    }

	void OnMultiTapDetected(int tapCount, Vector2 lastTouchPos)
	{
		if (IsInFreeMode)
		{
			// Only a tap count of exactly 2 is handled; other counts are ignored.
			if (tapCount == 2)
			{
				_doMultiTapAction = true;
				_multiTapPos = lastTouchPos;
			}
		}
	}

	private void LateUpdate()
	{
		if (_doMultiTapAction)
		{
			if(FingerManagerSystem.CanPassTest(0))
			{
				// The stored tap is used only if the finger system allows it and a single touch or
				// the left mouse button is still held in this frame; otherwise the request is
				// dropped below.
				if (Input.touchCount == 1 || Input.GetMouseButton(0))
				{
					Vector2 screenTouchPos = _multiTapPos;
					RaycastHit hit = new RaycastHit();
					// Casts from the stored screen point with unlimited distance, limited to the
					// layers in the fixed mask.
					if (Physics.Raycast(touchOrbit.GetComponent<Camera>().ScreenPointToRay(screenTouchPos), out hit, float.PositiveInfinity, 201326592))
					{
						// A hit on that layer moves to the exact hit point; any other hit moves to
						// the hit object's position flattened to y = 0.
						if (hit.collider.gameObject.layer == 26)
						{
							touchLocalMovement.setTargetPosition(hit.point);
						}else{
							touchLocalMovement.setTargetPosition(new Vector3(hit.transform.position.x, 0, hit.transform.position.z));
						}
					}
				}
			}
		}

		// The flag is cleared every frame whether or not it was used, so a double tap acts in at
		// most one frame.
		_doMultiTapAction = false;
	}
	
	public static void ToggleFreeCamMode() {
		EnableFreeCamMode (!IsInFreeMode); 
	}
	public static void EnableFreeCamMode(bool isOn) {
		IsInFreeMode = isOn;
		// Rotation is unlocked only while in free mode.
		_Instance.touchOrbit.lockXRotation = !isOn;
		_Instance.touchOrbit.lockYRotation = !isOn;
		_Instance.touchLocalMovement.setEnabled(!isOn);
		_Instance.navigationPanelController.openPanelBtn.switchToOnSelectedTexture(isOn);
		if (isOn)
		{
            _Instance.touchOrbitControl.modeWithTouchCount[0] = TouchOrbitControl.ManiputeMode.Rotate;
			NavigationPanelController.ShowFreeCamBtnsGroup(true);
			_Instance.navigationPanelController.freeCamBtn.switchToOnSelectedTexture(true);
			_Instance.navigationPanelController.panCamBtn.switchToOnSelectedTexture(false);
		}
		else
		{
            _Instance.touchOrbitControl.modeWithTouchCount[0] = TouchOrbitControl.ManiputeMode.Pan;
			NavigationPanelController.ShowFreeCamBtnsGroup(false);
			// Leaving free mode stores the current orbit angles in options data, and writes them
			// to disk only when SaveAfterEdit is set.
			GameData.OptionsDatas.camAngleX = _Instance.touchOrbit.x;
			GameData.OptionsDatas.camAngleY = _Instance.touchOrbit.y;
			if (SaveAfterEdit) {
				GameData.SaveOptionsData ();
			}
		}
	}

	/// <summary>
	/// Sets the same state that EnableFreeCamMode(true) sets, then sets the two mode-button
	/// textures again.
	/// </summary>
	public void switchFreeModeToCamRotation()
	{
		touchLocalMovement.setEnabled(false);
		_Instance.touchOrbit.lockXRotation = false;
		_Instance.touchOrbit.lockYRotation = false;
		EnableFreeCamMode(true);
		navigationPanelController.freeCamBtn.switchToOnSelectedTexture(true);
		navigationPanelController.panCamBtn.switchToOnSelectedTexture(false);
	}

	/// <summary>
	/// Leaves free mode through EnableFreeCamMode(false), so the angles are stored and saved as
	/// described there, and the pan button is shown as selected.
	/// </summary>
	public void switchFreeModeToCamPan()
	{
		touchLocalMovement.setEnabled(true);
		_Instance.touchOrbit.lockXRotation = true;
		_Instance.touchOrbit.lockYRotation = true;
		EnableFreeCamMode(false);
		navigationPanelController.freeCamBtn.switchToOnSelectedTexture(false);
		navigationPanelController.panCamBtn.switchToOnSelectedTexture(true);
	}

	/// <summary>
	/// Sets the tilt to 30 and snaps x to the middle of the quadrant it is in. For example, x =
	/// -100 gives -100 % 360 = -100, plus 360 = 260, which lies in [180, 270), so x becomes 225; x
	/// = 450 reduces to 90 and becomes 135.
	/// </summary>
	public static void ResetCamAngle() {
		_Instance.touchOrbit.y = 30;

		// The C# % operator keeps the sign of the dividend, so negative angles need the 360 added.
		float tempXValue = _Instance.touchOrbit.x % 360;
		if (tempXValue < 0) {
			tempXValue += 360;
		}
		if(tempXValue >= 180 && tempXValue < 270)
		{
			_Instance.touchOrbit.x = 225;
		}else if(tempXValue >= 270 && tempXValue < 360)
		{
			_Instance.touchOrbit.x = 315;
		}else if(tempXValue >= 0 && tempXValue < 90)
		{
			_Instance.touchOrbit.x = 45;
		}else if(tempXValue >= 90 && tempXValue < 180)
		{
			_Instance.touchOrbit.x = 135;
		}
	}
}
