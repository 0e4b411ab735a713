/*
 * Handles selling placed items and buying store expansions, using the market data tables. Selling
 * takes two steps: ClickedSellItem stores the object and opens a confirmation dialog, and
 * clickedSellingBtn later sells or drops it and raises OnItemSold or OnItemSellingDenied.
 * ConfirmExpandArea charges basic coins when the entry has a basic price and premium coins
 * otherwise. It then either grows the store and raises OnExpandArea, or shows a not-enough-coins
 * dialog. Awake keeps a single instance and loads the slot-unlock table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MarketSystem : MonoBehaviour {
	/// <summary>
	/// The static ConfirmExpandArea uses this instance to close the expand panel when the purchase
	/// comes from the map.
	/// </summary>
	public static MarketSystem _Instance;
	public static int ProductCreatorLimit;
	/// <summary>
	/// Keyed by level; when a level appears twice, the first entry read is kept.
	/// </summary>
	public static Dictionary<int, UnlockSlotReq> UnlockSlotReqDatas = new Dictionary<int, UnlockSlotReq>();

	//item we wish to sold
	public static GameObject ToBeSoldItem;
	public static event Action<GameObject> OnItemSold;
	public static event Action<GameObject> OnItemSellingDenied;

	public static event Action<int, int> OnExpandArea;

	public GameDialogPanel sellingBelongedPanel;
	public GameDialogPanel expandBelongedPanel;

	public void Awake(){
		if (FindObjectsOfType(typeof(MarketSystem)).Length > 1)
		{
			DestroyImmediate(this.gameObject);
			return;
		}
		_Instance = this;
		
		initXML ();
	}

	void initXML(){
		// The unlock requirements are read from an XML text asset under Resources.
		List<UnlockSlotReq> unlockSlotReqList = GameSerializer.DeserializeObject2<List<UnlockSlotReq>>(((TextAsset)Resources.Load ("XML/MarketData/UnlockSlotReq")).text);

		int usrLength = unlockSlotReqList.Count;

		for(int i = 0; i < usrLength; ++i)
		{
			if(!UnlockSlotReqDatas.ContainsKey(unlockSlotReqList[i].level))
			{
				UnlockSlotReqDatas.Add(unlockSlotReqList[i].level, unlockSlotReqList[i]);
			}
		}

		// The level keys run from 0 with no gaps, so the last level is Count - 1.
		ProductCreatorLimit = (UnlockSlotReqDatas [UnlockSlotReqDatas.Count - 1]).UnlockProductCreator;
	}

	//Sell Item
	/***************************************************************
	 * Send item data to SellingDialog
	 * *************************************************************/
	public static bool ClickedSellItem(GameObject go)
	{
		AudioController.PlayOneShot(AudioType.Button);
		ToBeSoldItem = go;
	    ItemData itemData = go.GetComponent<ItemData>();


		bool isAllowToSell = false;
		
		if ((InventorySystem.MarketingItemDatas [GameData.GetFullItemID (itemData.categoryIndex, itemData.itemIndex)]).inventoryItemType == InventoryItemType.HostTable) {
			// A host table can be sold only if another one remains: with exactly one table the
			// alert is shown and false is returned, while with two the sale goes ahead.
			if(Store.CurrentStore.hostTables.Count > 1)
			{
				isAllowToSell = true;
			}
			else
			{
				isAllowToSell = false;
				GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("STORE_LAST_TABLE_ALERT"));
				return isAllowToSell;
			}

		} else {
			isAllowToSell = true;
		}

		if(isAllowToSell)
		{
			if (itemData)
			{
			    string itemID = GameData.GetFullItemID(itemData.categoryIndex, itemData.itemIndex);
				// The sell price shown is truncated toward zero by the int cast, so 12.9 is shown
				// as 12.
				if (InventorySystem.MarketingItemDatas.ContainsKey(itemID))
				{
				    int sellPrice = (int)InventorySystem.MarketingItemDatas[itemID].sellPrice;
					GameController.ShowManagePanel(GameDialogPanelType.SellingDialog, Language.Get("STORE_SELL_MSG") + " " + sellPrice + " " + Language.Get("COINS") + "?");
					return true;
				}
				else
				{
					Debug.LogWarning("Cannot sell as no corresponding market data");
					return false;
				}

			}
			else
			{
				Debug.LogWarning("Cannot sell as no corresponding item data");
				return false;
			}
		}else{
			return isAllowToSell;
		}
	}
	
	public void clickedSellingBtn(MarketSellingItemBtnType msibt){
		switch (msibt) {
		case MarketSellingItemBtnType.Yes:
			AudioController.PlayOneShot(AudioType.Button);
			// The stored object is sold first, and then listeners receive that same object.
			GameController.SellItem(ToBeSoldItem);
			if(OnItemSold != null)
			{
				OnItemSold(ToBeSoldItem);
			}
			break;
		case MarketSellingItemBtnType.No:
			ToBeSoldItem = null;
			AudioController.PlayOneShot(AudioType.Button);
			if(OnItemSellingDenied != null)
			{
				OnItemSellingDenied(ToBeSoldItem);
			}
			break;
		default:
			break;
		}
		// The selling panel is hidden after every button type, including unrecognized ones.
		sellingBelongedPanel.enable(false, TweeningType.Hide);
	}
	/*************************************************************/
		#region ExpandArea
		public static void ConfirmExpandArea(string categoryIndex, string itemIndex) {
			ConfirmExpandArea (categoryIndex, itemIndex, false);
			
		}
		public static void ConfirmExpandArea(string categoryIndex, string itemIndex, bool isFromMap){
        CurrencyType buyCurrencyType = CurrencyType.BasicCoin;
        int buyPrice=0;
		int necessaryCoinsAmount = 0;

		// A nonzero basic price always takes priority; the premium price is used only when the
		// basic price is exactly 0. Both prices are rounded up, so 99.2 becomes 100.
		if (InventorySystem.MarketingItemDatas [GameData.GetFullItemID (categoryIndex, itemIndex)].buyPrice != 0) {
			buyCurrencyType = CurrencyType.BasicCoin;
			buyPrice=(int)Mathf.Ceil(InventorySystem.MarketingItemDatas [GameData.GetFullItemID(categoryIndex, itemIndex)].buyPrice);
		} else {
			buyCurrencyType = CurrencyType.PremiumCoin;
			buyPrice=(int)Mathf.Ceil(InventorySystem.MarketingItemDatas [GameData.GetFullItemID(categoryIndex, itemIndex)].buyPremiumPrice);
		}

		// The store grows only when the spend succeeds. It grows by the blueprint's row count
		// minus the current row count: a 5-row blueprint on a 4-row store adds 1.
		if (GameController.SpendCoins (buyCurrencyType, buyPrice)) {
		    ExpansionBluePrint newExpandArea = InventorySystem.ExpansionBluePrintDatas[GameData.GetFullItemID (categoryIndex, itemIndex)];

			InventorySystem.BoughtExpandArea(newExpandArea);

			Store.CurrentStore.expandArea(newExpandArea.rows - Store.CurrentStore.storeData.numRow);

			GameView.UpdateExpandAreaBtn();
			if(isFromMap == true){
				_Instance.expandBelongedPanel.enable(false);
			}

			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog, Language.Get("STORE_EXPANDED"));

			// The audio controller's position is refreshed after the store has changed size.
			GameController.updateAudioControllerPos();

			// Three events are logged: the new size written as columns X rows, the currency used,
			// and an overall counter.
			FlurryController.LogEvent("Expand Area", "size", newExpandArea.cols + "X" + newExpandArea.rows);
			FlurryController.LogEvent("Expand Area", "Coin type used in expand area", buyCurrencyType.ToString());
			FlurryController.LogEvent("All Expanded Area");

			if(OnExpandArea != null)
			{
				OnExpandArea(newExpandArea.rows, newExpandArea.cols);
			}
			
        } else {
			if(buyCurrencyType == CurrencyType.BasicCoin)
			{
				// The shortfall shown is the price minus the current balance: a price of 3000 with
				// 2200 coins gives 800. The premium dialog is given no amount.
				necessaryCoinsAmount = buyPrice - GameData.CurrentPlayerData.basicCoins;
				GameController.ShowManagePanel(GameDialogPanelType.NotEnoughCoinsDialog, necessaryCoinsAmount);
			}else
			{
				GameController.ShowManagePanel(GameDialogPanelType.NotEnoughPremiumCoinsDialog);
			}
            
        }
		}

		/// <summary>
		/// Only opens the expand dialog; the purchase happens later through ConfirmExpandArea.
		/// </summary>
		public static void clickedExpandBtn(){
       
		GameController.ShowManagePanel (GameDialogPanelType.ExpendAreaDialog);

		#endregion
	}

	public static int GetSellPrice(GameObject go)
	{
		ItemData itemData = go.GetComponent<ItemData> ();
		return GetSellPrice (itemData.categoryIndex, itemData.itemIndex);
	}

	/// <summary>
	/// The int cast truncates fractional sell prices.
	/// </summary>
	public static int GetSellPrice(string categoryIndex, string itemIndex)
	{
		return (int)(InventorySystem.MarketingItemDatas[GameData.GetFullItemID(categoryIndex, itemIndex)].sellPrice);
	}
	
	public static int GetBuyPrice(GameObject go, CurrencyType ct)
	{
		ItemData itemData = go.GetComponent<ItemData> ();
		return GetBuyPrice (itemData.categoryIndex, itemData.itemIndex, ct);
	}

	/// <summary>
	/// Any currency other than basic or premium logs an error and returns -1.
	/// </summary>
	public static int GetBuyPrice(string categoryIndex, string itemIndex, CurrencyType ct)
	{
		if(ct == CurrencyType.BasicCoin)
		{
			return (int)(InventorySystem.MarketingItemDatas[GameData.GetFullItemID(categoryIndex, itemIndex)].buyPrice);
		}
		else if(ct == CurrencyType.PremiumCoin)
		{
			return (int)(InventorySystem.MarketingItemDatas[GameData.GetFullItemID(categoryIndex, itemIndex)].buyPremiumPrice);
		}else{
			Debug.LogError("Market System only supports basic and premium coins by now");
		}
		return -1;
	}
	
	public static int GetItemExpGranted(string categoryIndex, string itemIndex)
	{
		return InventorySystem.MarketingItemDatas[GameData.GetFullItemID(categoryIndex, itemIndex)].itemExp;
	}
	}
