using System;
using UnityEngine;

/// <summary>
/// A stove or oven (an item of the product creators' category). Tapping it again once selected
/// starts cooking, for its price, the product ProductSystem picks for this creator; productLifeCycle
/// is that cooking, null while the creator is idle.
/// </summary>
public class ProductCreator : ActionFacility {

	[HideInInspector]
	public ProductLifeCycle productLifeCycle;

	/// <summary>
	/// Where the dish shows while it cooks; the creator itself when not set.
	/// </summary>
	public Transform productPoint;
	public ProductProgress productProgress;

	public void Start() {
		base.Start();
		actionSelectableItem.setNormalNoteShowable(true);
		actionSelectableItem.OnActionWillTake += onActionWillTake;
		updateNote();
	}

	void OnDestroy() {
		if (actionSelectableItem) {
			actionSelectableItem.OnActionWillTake -= onActionWillTake;
		}
		if (productLifeCycle != null) {
			productLifeCycle.destroy();
			productLifeCycle = null;
		}
	}

	void Update() {
		if (productLifeCycle != null) {
			productLifeCycle.update();
		}
		if (productProgress) {
			productProgress.show(productLifeCycle);
		}
	}

	void onActionWillTake() {
		if (productLifeCycle != null || !GameData.IsHostPlayer) {
			return;
		}

		ProductGenericData pgd = ProductSystem.GetProductToMake(facilityData.itemIndex);
		if (pgd == null) {
			return;
		}
		if (!GameController.SpendCoins(CurrencyType.BasicCoin, pgd.cost)) {
			GameController.ShowManagePanel(GameDialogPanelType.NotEnoughCoinsDialog, pgd.cost - GameData.CurrentPlayerData.basicCoins);
			return;
		}

		productLifeCycle = new ProductLifeCycle(this, pgd.categoryIndex, pgd.itemIndex, ProductLifeCycleState.InProgress,
			TimeManager.GetTargetDateTime(pgd.preparationSec), pgd.numInteractiveProgress);
		SelectionSystem.SetSelectedItem(null);
		AudioController.PlayOneShot(0);
		GameController.SaveProductLifeCycles();
		updateNote();
	}

	/// <summary>
	/// The Store's call after the props are made, for the saved cooking of this creator.
	/// </summary>
	public void restoreLifeCycle(ProductLifeCycleData d) {
		if (productLifeCycle != null || d.state == ProductLifeCycleState.Served || d.state == ProductLifeCycleState.Voided) {
			return;
		}
		productLifeCycle = new ProductLifeCycle(this, d.categoryIndex, d.itemIndex, d.state, d.completePreparationDateTime, d.numInteractiveProgress);
		updateNote();
	}

	public void onLifeCycleServed() {
		productLifeCycle = null;
		updateNote();
	}

	/// <summary>
	/// While idle, the action note tells what a tap cooks and for how much.
	/// </summary>
	public void updateNote() {
		if (!actionSelectableItem || facilityData == null) {
			return;
		}
		ProductGenericData pgd = productLifeCycle == null ? ProductSystem.GetProductToMake(facilityData.itemIndex) : null;
		actionSelectableItem.setActionNoteShowable(GameData.IsHostPlayer && pgd != null);
		if (pgd != null) {
			ItemGenericData igd = GameData.GetItemGenericData(pgd.categoryIndex, pgd.itemIndex);
			actionSelectableItem.setText_actionNote(0, Language.Get("STORE_TAP_AGAIN_TO") + "\n"
				+ (igd != null ? igd.getLocalizedName("Product") : pgd.itemIndex) + " " + pgd.cost + " " + Language.Get("COINS"));
		}
	}
}
