/*
 * Fills the expand-area dialog for the next store size and routes its two buy buttons. init must
 * run before any click: it builds an item ID from the current rows and columns plus one, finds the
 * coin and premium expansion entries, and caches them in midc and midpc for
 * clickedExpandAreaBuyBtn. The coin option is dimmed and made untouchable when the player's level
 * is below that entry's unlock level.
 */
using UnityEngine;

public class ExpandAreaDialogController : MonoBehaviour {
	public TextMesh title;
	public TextMesh coinsDialog_Text;
	public TextMesh premiumCoinsDialo_Text;
	public GameObject coinsBuyBtn;
	public GameObject premiumCoinsBtn;

	MarketItemData midc;
	MarketItemData midpc;//corresponding Marketitemdata

	public void init(){
		int colCount = Store.CurrentStore.storeData.numCols;
		int rowCount = Store.CurrentStore.storeData.numRow;
		int playerLv = GameData.CurrentPlayerData.playerLevel;
		// With 4 rows and 5 columns this gives "5_6", so the lookups below use "5_6_coins" and
		// "5_6_premiumCoins". A missing key throws.
		string itemID = (rowCount + 1) + "_" + (colCount + 1);

		midc = InventorySystem.ExpansionMarketDatas [itemID + "_coins"];
		midpc = InventorySystem.ExpansionMarketDatas [itemID + "_premiumCoins"];

		title.text = Language.Get("STORE_EXPAND_TO") + " " + (rowCount + 1) + "x" + (colCount + 1) + "!";
		premiumCoinsDialo_Text.text = Language.Get("STORE_EXPAND_FOR") + " " + midpc.buyPremiumPrice + " " + Language.Get (CurrentPlatformSetting.premiumPointNameID) + "!";

		// Only the coin entry's unlock level is checked; the premium button is never disabled
		// here.
		int itemLvUnlock = (InventorySystem.MarketingItemDatas [GameData.GetFullItemID (midc.categoryIndex, midc.itemIndex)]).lvUnlock;
		if (itemLvUnlock > playerLv)
		{
			coinsDialog_Text.text = Language.Get("STORE_EXPAND_FOR") + " " + midc.buyPrice + " " + Language.Get("COINS") + "!\n(" + Language.Get("STORE_UNLOCK_BY") + " " + itemLvUnlock + "!)";
			enableCoinsBuyBtn(false);
		}else{
			coinsDialog_Text.text = Language.Get("STORE_EXPAND_FOR") + " " + midc.buyPrice + " " + Language.Get("COINS") + "!";
			enableCoinsBuyBtn(true);
		}
	}

	public void enableCoinsBuyBtn(bool isOn)
	{
		// Off means 30% opacity. The RGB values are copied over unchanged, so only transparency
		// changes.
		float alpha = isOn==true? 1f:0.3f;
		Color tempColor = coinsBuyBtn.GetComponent<Renderer>().material.color;
		coinsBuyBtn.GetComponent<Renderer>().material.color = new Color(tempColor.r, tempColor.g, tempColor.b, alpha);
		// Turning off the collider is what stops touches from reaching the button; the alpha
		// change is only visual.
		coinsBuyBtn.GetComponent<Collider> ().enabled = isOn;
	}

	public void clickedExpandAreaBuyBtn(ExpandAreaBuyBtnType eabbt){
		switch (eabbt) {
		case ExpandAreaBuyBtnType.BuyByCoins:
			AudioController.PlayOneShot(AudioType.Button);
			MarketSystem.ConfirmExpandArea(midc.categoryIndex, midc.itemIndex, true);
			break;
		case ExpandAreaBuyBtnType.BuyByPremiumCoins:
			AudioController.PlayOneShot(AudioType.Button);
			MarketSystem.ConfirmExpandArea(midpc.categoryIndex, midpc.itemIndex, true);
			break;
        default:
                break;
            }
	}
}
