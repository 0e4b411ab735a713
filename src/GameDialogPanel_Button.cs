/*
 * Component on a dialog button that closes its panel, on a touch end or the Escape key. FingerEnd
 * acts by manageType: it plays a sound, closes belongedPanel through enable, and may run the
 * panel's yes/no action or open the purchase page. LateUpdate checks the Escape key every frame
 * and uses GameController's open-panel queries to choose whether this panel or the main menu
 * closes.
 */
using UnityEngine;

public class GameDialogPanel_Button : MonoBehaviour {

    /// <summary>
    /// FingerEnd dereferences this without a check, so it must be assigned in the scene.
    /// </summary>
    public GameDialogPanel belongedPanel;

    /// <summary>
    /// Chooses the FingerEnd branch only. Escape handling ignores it and goes by the panel's type.
    /// </summary>
    public ManageType manageType;

    public enum ManageType
    {
        Quit,BuyPremiumCoins,ScaleQuit,Yes,No,
    }


    /// <summary>
    /// The panel closes before the callback runs. Listeners are cleared after it, so any actions a
    /// callback sets on this same panel are wiped.
    /// </summary>
    void FingerEnd()
    {
        // All five ManageType values have a case, so there is no default branch.
        switch (manageType)
        {
            case ManageType.BuyPremiumCoins:
                // Only this branch plays clip 0. Every other branch plays clip 2.
                AudioController.PlayOneShot(0);
                // Closes with the default Hide tween before leaving for the purchase page.
                belongedPanel.enable(false);
                ConvertAndPurchaseController.ToPurchasePage();
                break;
            case ManageType.Quit:
                AudioController.PlayOneShot(2);
                belongedPanel.enable(false);
                break;
            case ManageType.ScaleQuit:
                AudioController.PlayOneShot(2);
                // Same as Quit except that the panel closes with the Scale tween instead of Hide.
                belongedPanel.enable(false,TweeningType.Scale);
                break;
            case ManageType.Yes:
                AudioController.PlayOneShot(2);
                belongedPanel.enable(false);
                // A null action lets a dialog with no Yes callback simply close.
                if (belongedPanel.dialogInfo.yesAction != null)
                {
                    belongedPanel.dialogInfo.yesAction();
                }
                // Clears both actions, so the No callback set with this dialog is dropped too.
                belongedPanel.removeListener();
                break;
            case ManageType.No:
                AudioController.PlayOneShot(2);
                belongedPanel.enable(false);

                if (belongedPanel.dialogInfo.noAction != null)
                {
                    // Runs after the panel is already hidden, the same as the Yes branch.
                    belongedPanel.dialogInfo.noAction();
                }
                belongedPanel.removeListener();
                break;
            
        }
    }

    /// <summary>
    /// Back key handling. Simple dialogs close at once. Menu-like dialogs close only when no
    /// blocking dialog is open. Otherwise an open main menu closes when none of those dialogs is
    /// open.
    /// </summary>
    void LateUpdate()
    {
        // Every button instance runs this check. enable returns early when the content is already
        // hidden, so a later close of the same panel does no tween.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.NotificationPanel) || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.YesNoPanel)
                || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.OfflineEarning) || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.LevelUpDialog)
                || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.ProductLevelUpDialog) || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.MsgDialog)
                || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.MsgDialog2))
            {
                // Back on these dialogs dismisses them without calling the yes or no action, then
                // clears both actions.
                AudioController.PlayOneShot(2);
                belongedPanel.enable(false);
                belongedPanel.removeListener();
            }
            else
            {
                if (GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.NotificationPanel) || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.OptionsDialog)
                    || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.NewsDialog) || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.PurchaseDialog)
                    || GameController.IsThisPanelThisTypeAndOpened(belongedPanel, GameDialogPanelType.ConventCoinsDialog))
                {
                    // A notification, options, yes/no, message or offline-earning dialog on top
                    // takes priority. In that case this panel stays open.
                    if(!GameController.IsPanelOpened(GameDialogPanelType.NotificationPanel)
                        && !GameController.IsPanelOpened(GameDialogPanelType.OptionsDialog)
                        && !GameController.IsPanelOpened(GameDialogPanelType.YesNoPanel )
                        && !GameController.IsPanelOpened(GameDialogPanelType.MsgDialog2) && !GameController.IsPanelOpened(GameDialogPanelType.MsgDialog)
                        && !GameController.IsPanelOpened(GameDialogPanelType.OfflineEarning))
                    {
                        AudioController.PlayOneShot(2);
                        belongedPanel.enable(false);
                        // Returning here keeps the main menu open when this panel was the one
                        // closed.
                        return;
                    }
                }

                // Reached when this panel is not one of the types above, or a blocking dialog kept
                // it open. The blocking checks repeat so the menu also stays open under those
                // dialogs.
                if (GameController.IsPanelOpened(GameDialogPanelType.MainMenuDialog) 
                         && !GameController.IsPanelOpened(GameDialogPanelType.NotificationPanel) && !GameController.IsPanelOpened(GameDialogPanelType.OptionsDialog) && !GameController.IsPanelOpened(GameDialogPanelType.YesNoPanel) && !GameController.IsPanelOpened(GameDialogPanelType.MsgDialog2) && !GameController.IsPanelOpened(GameDialogPanelType.MsgDialog) && !GameController.IsPanelOpened(GameDialogPanelType.OfflineEarning))
                {
                    AudioController.PlayOneShot(2);
                    MainMenuController.CloseMainMenu();
                }
            }
        }
    }
}
