/*
 * Passes a finger release, with this button's configured Yes/No type, to the market's
 * sell-confirmation handler.
 */
using UnityEngine;

public class MarketSellingItemBtn : MonoBehaviour {
	public MarketSellingItemBtnType marketSellingItemBtnType;
	public MarketSystem marketSystem;

	void FingerEnd(FingerTouch fingerTouch){
		ClickButton ();
	}

	void ClickButton(){
		marketSystem.clickedSellingBtn (marketSellingItemBtnType);
	}
}
