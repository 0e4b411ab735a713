/*
 * Drives the camera from an on-screen 3D button, choosing what each finger event does from the
 * configured controlMode. Rotate, free-camera and reset modes act once on FingerEnd, while the
 * zoom modes act on every FingerStay or FingerMove callback and change the orbit's orthographic
 * distance. The finger callbacks set _isFingerOn, and Update compares it with last frame's value,
 * so texture swaps happen only on the frame a touch starts or ends.
 */
using UnityEngine;

public class Btn_TouchOrbitControl : MonoBehaviour {
	public TouchOrbit touchOrbit;

	public ControlMode controlMode;
	
	public Texture2D t_onNotSelected;
	public Texture2D t_onSelected;
	
	public bool changeTextureOnTouchOnOFF = false;
	/// <summary>
	/// The value of _isFingerOn as it was at the end of the previous Update, used to detect on/off
	/// edges.
	/// </summary>
	private bool _isPreviousFingerOn = false;
	/// <summary>
	/// Set by the finger callbacks between frames and read in Update.
	/// </summary>
	private bool _isFingerOn = false;
	
	/*************************************************
	 * FingerTouch Events
	 * ********************************************/
	void FingerBegin(){
		_isFingerOn = true;
		
		// On touch start only the zoom modes give audio feedback, because zooming begins right
		// away; every other mode plays its click at FingerEnd.
		switch (controlMode) {
		case ControlMode.RotateC:
			break;
		case ControlMode.RotateCC:
			break;
		case ControlMode.ZoomIn:
			AudioController.PlayOneShot(AudioType.Button);
			break;
		case ControlMode.ZoomOut:
			AudioController.PlayOneShot(AudioType.Button);
			break;
		case ControlMode.Free:
			break;
		case ControlMode.FreePan:
			break;
		case ControlMode.Reset:
			break;
		case ControlMode.OpenFreeCamPanel:
			break;
		}
	}
	void FingerStay(){
		fingerStayAction ();
	}
	void FingerMove(){
		fingerStayAction ();
	}
	/// <summary>
	/// A cancelled touch only clears the pressed state, so it never fires the rotate, reset or
	/// panel actions that FingerEnd would.
	/// </summary>
	void FingerCancel(){
		_isFingerOn = false;
	}
	void FingerEnd(){
		_isFingerOn = false;
		switch (controlMode) {
		case ControlMode.RotateC:
			AudioController.PlayOneShot(AudioType.Button);
			// Each release turns the orbit a quarter turn, and x is not wrapped here: four
			// releases from 0 give 360. ResetCamAngle reduces x modulo 360 before snapping it.
			touchOrbit.x += 90;
			break;
		case ControlMode.RotateCC:
			AudioController.PlayOneShot(AudioType.Button);
			touchOrbit.x -= 90;
			break;
		case ControlMode.OpenFreeCamPanel:
			AudioController.PlayOneShot(AudioType.Button);
			FreeCamController.ToggleFreeCamMode();
			break;
		case ControlMode.Free:
			AudioController.PlayOneShot(AudioType.Button);
			FreeCamController.GetInstance().switchFreeModeToCamRotation();
			break;
		case ControlMode.FreePan:
			AudioController.PlayOneShot(AudioType.Button);
			FreeCamController.GetInstance().switchFreeModeToCamPan();
			break;
		case ControlMode.Reset:
			AudioController.PlayOneShot(AudioType.Button);
			FreeCamController.ResetCamAngle();
			break;
		}
	}

	public void switchToOnSelectedTexture(bool isSelected)
	{
		if (isSelected) {
			GetComponent<Renderer>().material.mainTexture = t_onSelected;
		} else {
			GetComponent<Renderer>().material.mainTexture = t_onNotSelected;
		}
	}
	
	private void fingerStayAction()
	{
		_isFingerOn = true;
		switch (controlMode) {
			case ControlMode.RotateC:
				break;
			case ControlMode.RotateCC:
				break;
		case ControlMode.ZoomIn:
			// The zoom speed is 4 units per second whatever the frame rate: at 60 fps deltaTime is
			// about 0.0167, so each frame moves the distance by about 0.067. updateAttributes
			// follows so the new distance takes effect.
			touchOrbit.setDistanceOrthogonal(touchOrbit.distance_orthographic - Time.deltaTime * 4f);
			touchOrbit.updateAttributes();
				break;
		case ControlMode.ZoomOut:
			touchOrbit.setDistanceOrthogonal(touchOrbit.distance_orthographic + Time.deltaTime * 4f);
			touchOrbit.updateAttributes();
				break;
			}
	}
	
	void Update()
	{
		if (changeTextureOnTouchOnOFF) {
			// This is an edge check: the texture changes only when the state differs from last
			// frame, not on every frame the finger is held.
			if (_isPreviousFingerOn && !_isFingerOn) {
				GetComponent<Renderer>().material.mainTexture = t_onNotSelected;
			}
			else if(!_isPreviousFingerOn && _isFingerOn){
				GetComponent<Renderer>().material.mainTexture = t_onSelected;
			}
		}
		// The previous state is stored after the comparison, so the next frame sees this frame's
		// value.
		_isPreviousFingerOn = _isFingerOn;
	}

	/// <summary>
	/// Values count up from 0 in the order listed.
	/// </summary>
	public enum ControlMode{
		RotateC = 0,
		RotateCC,
		Free,
		Reset,
		OpenFreeCamPanel,
		FreePan,
		ZoomIn,
		ZoomOut
	}
}
