/*
 * Passes a finger press, tagged with this button's configured type, to the shared buy-coins
 * controller.
 */
using UnityEngine;

public class SharedBuyCoinBtn : GUI3D_Button {
	public SharedBuyCoinsBtnType sharedBuyCoinsBtnType;
	public SharedBuyCoinsController sharedBuyCoinsController;

	void FingerBegin(FingerTouch fingerTouch){
		ClickButton ();
	}

	void ClickButton(){
		sharedBuyCoinsController.clickedBtn (sharedBuyCoinsBtnType);
	}
}
