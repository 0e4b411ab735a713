using UnityEngine;

/// <summary>
/// The camera buttons: the fixed rotation pair, the button that opens the free-camera group, and
/// that group (free rotation, pan, reset). The isImmediately arguments are kept for the callers;
/// the buttons show and hide at once.
/// </summary>
public class NavigationPanelController : MonoBehaviour {

	static NavigationPanelController _Instance;

	public Btn_TouchOrbitControl rotateCBtn;
	public Btn_TouchOrbitControl rotateCCBtn;
	public Btn_TouchOrbitControl openPanelBtn;
	public Btn_TouchOrbitControl freeCamBtn;
	public Btn_TouchOrbitControl panCamBtn;
	public Btn_TouchOrbitControl resetCamBtn;

	void Awake() {
		_Instance = this;
	}

	public static NavigationPanelController GetInstance() {
		return _Instance;
	}

	public static void ShowNavigationBtns(bool isOn, bool isImmediately) {
		ShowFixedRotationBtns(isOn);
		ShowFreeRotationBtn(isOn, isImmediately);
		if (!isOn) {
			ShowFreeCamBtnsGroup(false);
		}
	}

	public static void ShowFreeRotationBtn(bool isOn, bool isImmediately) {
		_Instance.openPanelBtn.gameObject.SetActive(isOn);
	}

	public static void ShowFixedRotationBtns(bool isOn) {
		_Instance.rotateCBtn.gameObject.SetActive(isOn);
		_Instance.rotateCCBtn.gameObject.SetActive(isOn);
	}

	public static void ShowFreeCamBtnsGroup(bool isOn) {
		_Instance.freeCamBtn.gameObject.SetActive(isOn);
		_Instance.panCamBtn.gameObject.SetActive(isOn);
		_Instance.resetCamBtn.gameObject.SetActive(isOn);
	}
}
