using UnityEngine;
using System;

/// <summary>
/// A switch of the options dialog (sound, music, high resolution; Support opens customer support)
/// or, with isNotificationSwitch, of the notification panel (food, staff). A release flips the
/// choice in GameData.OptionsDatas and saves it; option switches then raise OnChangeOptionsState.
/// tm_state shows the choice each time the dialog opens.
/// </summary>
public class OptionsController : GUI3D_Button {

	public static event Action<OptionsBtnType, bool> OnChangeOptionsState;

	public OptionsBtnType optionsBtnType;
	public bool isNotificationSwitch;
	public NotificationBtnType notificationBtnType;
	public TextMesh tm_state;

	void OnEnable() {
		showState();
	}

	public override void TouchEndAction() {
		AudioController.PlayOneShot(AudioType.Button);

		if (!isNotificationSwitch && optionsBtnType == OptionsBtnType.Support) {
			MunerisController.ShowCustomerSupport();
			return;
		}

		bool isOn = !getState();
		OptionsData od = GameData.OptionsDatas;
		if (isNotificationSwitch) {
			if (notificationBtnType == NotificationBtnType.Food) {
				od.foodNotification = isOn;
			}
			else {
				od.staffNotification = isOn;
			}
		}
		else if (optionsBtnType == OptionsBtnType.SFX) {
			od.canSFX = isOn;
		}
		else if (optionsBtnType == OptionsBtnType.BGM) {
			od.canBGM = isOn;
		}
		else {
			od.isHighRes = isOn;
		}
		GameData.SaveOptionsData();

		if (!isNotificationSwitch && OnChangeOptionsState != null) {
			OnChangeOptionsState(optionsBtnType, isOn);
		}
		showState();
	}

	bool getState() {
		OptionsData od = GameData.OptionsDatas;
		if (isNotificationSwitch) {
			return notificationBtnType == NotificationBtnType.Food ? od.foodNotification : od.staffNotification;
		}
		switch (optionsBtnType) {
		case OptionsBtnType.SFX:
			return od.canSFX;
		case OptionsBtnType.BGM:
			return od.canBGM;
		default:
			return od.isHighRes;
		}
	}

	void showState() {
		if (tm_state != null && GameData.OptionsDatas != null && (isNotificationSwitch || optionsBtnType != OptionsBtnType.Support)) {
			tm_state.text = Language.Get(getState() ? "ON" : "OFF");
		}
	}
}
