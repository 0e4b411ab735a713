using UnityEngine;

/// <summary>
/// The static calls open and close the main-menu dialog; each of its buttons carries one
/// MainMenuBtnType and goes to that feature on release. Options and the notification switches
/// open over the menu; the VIP gallery replaces it (its close button brings the menu back).
/// </summary>
public class MainMenuController : GUI3D_Button {

	public MainMenuBtnType mainMenuBtnType;

	public static void InitMainMenuPage() {
		GameController.ShowManagePanel(GameDialogPanelType.MainMenuDialog);
	}

	public static void CloseMainMenu() {
		GameController.CloseManagePanel(GameDialogPanelType.MainMenuDialog);
	}

	public override void TouchEndAction() {
		AudioController.PlayOneShot(AudioType.Button);

		switch (mainMenuBtnType) {
		case MainMenuBtnType.Options:
			GameController.ShowManagePanel(GameDialogPanelType.OptionsDialog);
			break;
		case MainMenuBtnType.VIP:
			CloseMainMenu();
			VIPDialogController.InitVipDialog();
			break;
		case MainMenuBtnType.Notification:
			GameController.ShowManagePanel(GameDialogPanelType.NotificationPanel);
			break;
		case MainMenuBtnType.Support:
			MunerisController.ShowCustomerSupport();
			break;
		case MainMenuBtnType.PrivacyPolicy:
			MunerisController.ShowPrivacyPolicy();
			break;
		case MainMenuBtnType.MoreApps:
			MunerisController.ShowMoreApps();
			break;
		case MainMenuBtnType.ResetData:
			GameController.ShowManagePanel(GameDialogPanelType.YesNoPanel, Language.Get("STORE_RESET_DATA_ALERT"), string.Empty, GameController.ResetGame, null);
			break;
		}
	}
}
