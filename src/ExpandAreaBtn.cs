/*
 * Passes a finger press on this 3D button straight to the market's expand-area dialog.
 */
using UnityEngine;

public class ExpandAreaBtn : GUI3D {

	/*************************************************
	 * FingerTouch Events
	 * ********************************************/
	void FingerBegin(FingerTouch fingerTouch){
		// It reacts on touch begin rather than on release.
		ClickButton ();
	}

	void ClickButton(){
		MarketSystem.clickedExpandBtn ();
	}
}
