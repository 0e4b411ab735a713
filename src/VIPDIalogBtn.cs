/*
 * Forwards a touch start on this button to the dialog controller, tagged with the button's type.
 */
using UnityEngine;

public class VIPDIalogBtn : GUI3D {
    public VIPDialogController vipDialogController;
    public VIPDialogBtnType vipDialogBtn;

    private void FingerBegin(FingerTouch fingerTouch) {
        ClickButton();
    }

    private void ClickButton() {
        vipDialogController.clickedBtn(vipDialogBtn);
    }

}
