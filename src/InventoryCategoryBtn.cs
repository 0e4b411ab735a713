/*
 * Switches the inventory book to this button's category when touched, returning to the first page
 * if it differs from the last category shown.
 */
using UnityEngine;

public class InventoryCategoryBtn : GUI3D {
	
	public InventoryBookController inventoryBookController;
	public InventoryPage inventoryPage;
	
	#region input event
	void FingerBegin(FingerTouch fingerTouch){
		ClickButton();
	}
	#endregion
	
	#region btn function

	void ClickButton(){
		inventoryBookController.changeCategory(inventoryPage);
	}
	#endregion
	
}
