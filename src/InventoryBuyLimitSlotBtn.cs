/*
 * Forwards a touch on the buy-slot button to the limited-item lock, passing the button type that
 * switchBtnType last set on this component.
 */
using UnityEngine;

public class InventoryBuyLimitSlotBtn : GUI3D {

    public InventoryLimitedItemLock inventoryLimitedItemLock;
    public InventoryBuyMaxLimitBtnType inventoryBuyMaxLimitBtnType;
	
	#region input event
	void FingerBegin(FingerTouch fingerTouch){
		ClickButton();
	}
	#endregion
	
	#region btn function

	void ClickButton(){
        inventoryLimitedItemLock.clickedBuySlot(inventoryBuyMaxLimitBtnType);
	}
	#endregion
	
}
