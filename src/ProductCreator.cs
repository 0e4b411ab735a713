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
	/// <summary>
	/// Shows the step of the tutorial's cooking part (the steps before the staff steps) on the first
	/// creator: tap the stove (0), tap again (1), the first star (2), the dish on the counter (3), tap
	/// the counter (4), tap the stove (5) and again (6).
	/// </summary>
	public TutorIcon tutorIcon;

	private bool _isShowingTutorial = false;

	public void Start() {
		base.Start();
		actionSelectableItem.setNormalNoteShowable(true);
		actionSelectableItem.OnActionWillTake += onActionWillTake;
		actionSelectableItem.OnSetSelected += onSetSelected;
		updateNote();
	}

	void OnDestroy() {
		if (actionSelectableItem) {
			actionSelectableItem.OnActionWillTake -= onActionWillTake;
			actionSelectableItem.OnSetSelected -= onSetSelected;
		}
		if (_isShowingTutorial) {
			TutorSystem.isProductCreatorShowingTutorial = false;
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
		int step = TutorSystem.checkCurrentTutorStep();
		if (tutorIcon && !tutorIcon.gameObject.activeSelf && step >= 0 && step < ConstantsTutorial.TUTOR_STAFF_TOUCH
			&& (_isShowingTutorial || !TutorSystem.isProductCreatorShowingTutorial)) {
			TutorSystem.isProductCreatorShowingTutorial = _isShowingTutorial = true;
			tutorIcon.step = step;
			tutorIcon.activeTutorMsg();
		}
	}

	public static void finishTutor(int step) {
		if (TutorSystem.checkNeedTutor(step)) {
			TutorSystem.FinishedTutorStep(step);
		}
	}

	void onSetSelected(bool selected) {
		if (selected) {
			finishTutor(0);
			finishTutor(5);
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
		finishTutor(1);
		finishTutor(6);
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
