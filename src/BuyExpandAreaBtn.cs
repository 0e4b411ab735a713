/*
 * On a finger touch, forwards this button's configured expand-area buy type to its assigned dialog
 * controller.
 */
using UnityEngine;

public class BuyExpandAreaBtn : GUI3D_Button 
{
	public ExpandAreaDialogController expandAreaDialogController;
	public ExpandAreaBuyBtnType expandAreaBuyBtnType;

	void FingerBegin(FingerTouch fingerTouch)
	{
		ClickButton ();
	}
	
	void ClickButton()
	{
		expandAreaDialogController.clickedExpandAreaBuyBtn(expandAreaBuyBtnType);
	}
}
