using UnityEngine;

/// <summary>
/// Item slot that fires a selection on release, unless the finger drifts first.
/// </summary>
public class InventoryItemSelectionBtn : GUI3D{

	// for storing the gamobject display ico texture
	private Renderer ownRenderer;
    private Texture selectedTexture;
    private Texture unselectedTexture;

	// variables for item selection refer
	public InventoryItemSelectionInfo inventoryItemSelectionInfo;
	public InventoryBookController inventoryBookController;

	// declare edge of touched element
	public string unselectedIcon = "MarketItemIcon/MarketItemIconBg_unselected";
	public string selectedIcon = "MarketItemIcon/MarketItemIconBg_selected";
	
	// for compare the differences between touch began and touch ended
	private Vector3 clickedStartPoint;
	private Vector3 movePosition;
	/// <summary>
	/// A move beyond 0.2 units on x or y counts as a drag and cancels the selection.
	/// </summary>
	private float dragThreshold = 0.2f;
	
	// multiple click/touch protection
	private bool _canSelected;
	
	void Start() {
		// fetch renderer to main texture
		ownRenderer = this.gameObject.GetComponent<Renderer>();
		selectedTexture = (Texture)Resources.Load( selectedIcon );
		unselectedTexture = (Texture)Resources.Load( unselectedIcon );
	}
	
	#region input event
	void FingerBegin(FingerTouch fingerTouch){
		ClickButton(fingerTouch);
	}
	#endregion
	
	#region btn function

	void ClickButton(FingerTouch fingerTouch){
        pressed();
		// Clears after one fire or a drag, so a later FingerEnd triggers the selection at most
		// once.
		_canSelected = true;
		
		clickedStartPoint = fingerTouch.hitPt;
		movePosition = clickedStartPoint;
	}
	
	private void FingerMove(FingerTouch fingerTouch) {
		touchMoveAction(fingerTouch);
	}
	
	private void touchMoveAction(FingerTouch fingerTouch) {
		
		movePosition = fingerTouch.hitPt;
            
		//check offset
		if(Mathf.Abs(movePosition.x - clickedStartPoint.x) > dragThreshold || Mathf.Abs(movePosition.y - clickedStartPoint.y) > dragThreshold) {
             _canSelected = false;
             touchCancelAction();
         }
	}
	
	private void FingerEnd(FingerTouch fingerTouch) {
		touchEndAction();
	}
		
	private void touchEndAction() {
		if(_canSelected) {
			handsUp();
			_canSelected = false;
			
			//send to InventoryBook to bind the action by Type
			inventoryBookController.selectedMarketItem(inventoryItemSelectionInfo.inventoryItemInfo);
			
			AudioController.PlayOneShot(AudioType.Button);
		}
	}
		
	private void FingerCancel() {
		touchCancelAction();
	}
	
	private void touchCancelAction() {
		// Cancel only restores the texture and leaves _canSelected set, so a later end or move can
		// still select.
		handsUp();
	}
	
	#region change Texture
    private void pressed() {
		//change the btn texture
        ownRenderer.material.mainTexture = selectedTexture;
    
	}

    private void handsUp() {
		//change the texture back
        ownRenderer.material.mainTexture = unselectedTexture;
    }
	#endregion

	#endregion
	
}
