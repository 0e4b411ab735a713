/*
 * Forwards a touch on a 3D book button to the inventory book controller, passing the button type
 * set on this object.
 */
using UnityEngine;

public class InventoryBtn : GUI3D {
	
	public InventoryBookController inventoryBookController;
	public InventoryBtnType inventoryBtnType;
	
	#region input event
	void FingerBegin(FingerTouch fingerTouch){
		ClickButton();
	}
	#endregion
	
	#region btn function

		void ClickButton(){
			inventoryBookController.clickedInventoryBtn(inventoryBtnType);
		}
	#endregion
	
}
