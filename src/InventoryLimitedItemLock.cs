/*
 * Drives the blocker shown over the inventory book when no more product creators can be placed.
 * The book controller calls initLimitItemLock first, then reachMaxNumOfAppOfPlayerLv,
 * reachMaxNumOfAppOfGame or switchOffBlocker on each category change. The buy button reports back
 * through clickedBuySlot, and a successful premium purchase raises the owned slot count and
 * reopens the product creator category, so the blocker is checked again.
 */
using UnityEngine;

public class InventoryLimitedItemLock : MonoBehaviour {

	public GameObject buyBtn;
	public GameObject LvReqSentense;
	public TextMesh unlockLv;

    public InventoryBookController inventoryBookController;

    /// <summary>
    /// Premium coin price of one extra product creator slot.
    /// </summary>
    public int buyProductCreatorLimit = 36;

    #region init
    public void initLimitItemLock(InventoryBookController ibc) {
        inventoryBookController = ibc;
    }
    #endregion

	#region Max Item For Product Creator and Product Counter
    /// <summary>
    /// Player-level cap: shows the level requirement with requestLv and the buy button;
    /// switchBtnType also activates this blocker object.
    /// </summary>
    public void reachMaxNumOfAppOfPlayerLv(InventoryPage ip, int requestLv) {
        LvReqSentense.SetActive(true);
        buyBtn.SetActive(true);

        switchBtnType(ip);

        unlockLv.text = requestLv.ToString();
    }

    /// <summary>
    /// Game-wide cap: the blocker shows with no buy button and no level text, since no purchase can
    /// raise it.
    /// </summary>
    public void reachMaxNumOfAppOfGame() {
        this.gameObject.SetActive(true);

        LvReqSentense.SetActive(false);
        buyBtn.SetActive(false);

        unlockLv.text = string.Empty;
    }

    public void switchOffBlocker() {
        this.gameObject.SetActive(false);
    }

	private void switchBtnType(InventoryPage ip) {
		InventoryBuyLimitSlotBtn ilb = buyBtn.GetComponent<InventoryBuyLimitSlotBtn>();

		InventoryBuyMaxLimitBtnType type = InventoryBuyMaxLimitBtnType.BuyProductCreator;

        this.gameObject.SetActive(true);

        switch (ip) {
            case InventoryPage.ProductCounter: 
						AudioController.PlayOneShot(0);
						type = InventoryBuyMaxLimitBtnType.BuyProductCounter;
						break;
            case InventoryPage.ProductCreator: 
						AudioController.PlayOneShot(0);
						type = InventoryBuyMaxLimitBtnType.BuyProductCreator;
						break;
        }

        ilb.inventoryBuyMaxLimitBtnType = type;
	}

    /// <summary>
    /// BuyProductCounter does nothing here; only BuyProductCreator plays a sound and attempts the
    /// purchase.
    /// </summary>
    public void clickedBuySlot(InventoryBuyMaxLimitBtnType ibBtn) {
        switch (ibBtn) {
            case InventoryBuyMaxLimitBtnType.BuyProductCounter: 
                break;
            case InventoryBuyMaxLimitBtnType.BuyProductCreator: 
                AudioController.PlayOneShot(0);
                buyProductCreator();
					break;
        }
    }

    public void buyProductCreator() {
		// The slot count is raised and saved only when SpendCoins reports that the coins were
		// spent.
		if (GameController.SpendCoins(CurrencyType.PremiumCoin, buyProductCreatorLimit))
        {
            GameData.CurrentPlayerData.ownProductCreatorSlot++;
            GameController.SavePlayerData();
            showManagePanel(GameDialogPanelType.MsgDialog, Language.Get("STORE_MAX_STOVE_UP"));
            // Rerunning changeCategory checks the limit again with the new slot count and hides
            // the blocker if a slot is now free.
            inventoryBookController.changeCategory(InventoryPage.ProductCreator);
        }
        else
        {
            showManagePanel(GameDialogPanelType.NotEnoughPremiumCoinsDialog);
        }
    }

    public void showManagePanel(GameDialogPanelType gdpt) {
        GameController.ShowManagePanel(gdpt, string.Empty);
    }

    public void showManagePanel(GameDialogPanelType gdpt, string msg)
    {
        GameController.ShowManagePanel(gdpt, msg);
    }

    public void showManagePanel(GameDialogPanelType gdpt, int amount)
    {
        GameController.ShowManagePanel(gdpt, amount);
    }

    public void showUnlockBtn(bool isOn) {
        buyBtn.SetActive(isOn);
    }
	#endregion
}
