/*
 * Keeps the market catalogue, the player's stored item counts and owned area expansions in static
 * collections, and moves the inventory book's panels with tweens. Awake keeps one instance, then
 * initXML loads category and blueprint data from Resources and restores both saves, preferring
 * versioned files and rebuilding default data when a save is missing or unreadable. Selecting,
 * storing and releasing items read and change InventoryItemStoreDatas, while BoughtExpandArea
 * rewrites OwnExpansionDatas and rebuilds the Special page. The static methods dereference
 * _Instance, so Awake must run first; Reset returns the statics to their start so the next Awake
 * reloads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InventorySystem : MonoBehaviour
{
	public static InventorySystem _Instance;
	public static event Action<InventoryDisplayMode> OnInventoryDisplayModeChanged;
	public static event Action<string,string> OnMarketItemSelected;
	public static event Action<string,string> OnInventoryStorageSelected;
	public static event Action OnInventoryBookClose;
	public static event Action OnInventoryBookOpen;

	public static InventoryDisplayMode CurrentInventoryDisplayMode = InventoryDisplayMode.Close;
	
	public static int MaxmiumRows = 0;
	
	/// <summary>
	/// Items grouped by page name from the InventoryPage enum; the "Special" list is rebuilt by
	/// updatedSpecialPageData to hide owned area expansions.
	/// </summary>
	public static Dictionary<string,List<MarketItemData>> CategorizedMarketingItemDatas = new Dictionary<string, List<MarketItemData>>();
	/// <summary>
	/// Every catalogue item keyed by GameData.GetFullItemID; a later item with the same ID replaces
	/// an earlier one.
	/// </summary>
	public static Dictionary<string,MarketItemData> MarketingItemDatas = new Dictionary<string, MarketItemData>();
	
	/// <summary>
	/// Stored count per full item ID; entries can be created at zero by lookups as well as by
	/// loading.
	/// </summary>
	public static SerializableDictionary<string, int> InventoryItemStoreDatas = new SerializableDictionary<string,int>();
	/// <summary>
	/// ExpandArea items keyed "rows_cols_currency", e.g. "3_4_coins"; only the first item for each
	/// key is kept.
	/// </summary>
	public static Dictionary<string, MarketItemData> ExpansionMarketDatas = new Dictionary<string, MarketItemData>();
	
	public static Dictionary<string,ExpansionBluePrint> ExpansionBluePrintDatas = new Dictionary<string, ExpansionBluePrint>();
	/// <summary>
	/// Ownership flag per expansion, keyed "rows_cols" without a currency, so coin and premium
	/// items of one size share a flag.
	/// </summary>
	public static SerializableDictionary<string, bool> OwnExpansionDatas = new SerializableDictionary<string, bool>();

//Check & initialize data
	static bool _IsInited = false;
	private int _categoryOwnedPage = 9;

//used to switch tween number
	public TweenElement[] tweenElement;// 0:okbook_mainUI , 1:okbook_halfUI
	public InventoryBookController inventoryBookController;

//selected item status
	public static int PresetCategoryIndex = 0;
	public static string PresetItemIndex = string.Empty;
	
	public TextMesh ib_basicCoins,ib_premiumCoins;

	/// <summary>
	/// Puts every static collection and preset back to its start value and clears _IsInited, so the
	/// next Awake reloads all data; _Instance and event subscribers are left as they are.
	/// </summary>
	public static void Reset(){
		CurrentInventoryDisplayMode = InventoryDisplayMode.Close;
		
		MaxmiumRows = 0;
		
		CategorizedMarketingItemDatas = new Dictionary<string, List<MarketItemData>>();
		MarketingItemDatas = new Dictionary<string,MarketItemData>();
		
		InventoryItemStoreDatas = new SerializableDictionary<string, int>();
		ExpansionMarketDatas = new Dictionary<string, MarketItemData>();
		
		ExpansionBluePrintDatas = new Dictionary<string, ExpansionBluePrint> ();
		OwnExpansionDatas = new SerializableDictionary<string, bool>();
		
		PresetCategoryIndex = 0;
		PresetItemIndex = string.Empty;
		
		_IsInited = false;
	}

	public void Awake()
	{
		// A second InventorySystem destroys its own GameObject at once and returns, leaving the
		// first as _Instance.
		if(FindObjectsOfType(typeof(InventorySystem)).Length > 1)
		{
            Debug.LogWarning("More than 1 Inventory system");
			DestroyImmediate(this.gameObject);
            return;
		}
		
		// _Instance is set before initXML because updatedSpecialPageData, called during loading,
		// reads it.
		_Instance = this;
		
		initXML();
		
		// This must run while _IsInited is still false, since switchTweenNumForPlatform returns
		// early once the flag is set.
		switchTweenNumForPlatform();
		
		_IsInited = true;
	}
	
	public void initXML()
	{
		// After a first load the statics already hold data; loading again without Reset would
		// append duplicate entries to the category lists.
		if(_IsInited)
			return;
		
		TextAsset ta;
		for(int i = 0; i < _categoryOwnedPage; i++)
		{
			ta = (TextAsset) Resources.Load("XML/MarketData/Category_" + i);
			List<MarketItemData> lMID = new List<MarketItemData>(GameSerializer.DeserializeObject2<MarketItemData[]>(ta.text));
			int count = lMID.Count;
			for(int j = 0; j < count; j++)
			{
				// Page names come from casting the file number to InventoryPage, so file i fills
				// the page named by the InventoryPage value numbered i.
				string pageName = ((InventoryPage)i).ToString();
				
				if(!CategorizedMarketingItemDatas.ContainsKey(pageName))
					CategorizedMarketingItemDatas.Add(pageName,new List<MarketItemData>());
				
				CategorizedMarketingItemDatas[pageName].Add(lMID[j]);
				MarketingItemDatas[GameData.GetFullItemID(lMID[j].categoryIndex, lMID[j].itemIndex)] = lMID[j];
			}
		}
		
		//load special item data
		List<ExpansionBluePrint> lEBP = GameSerializer.DeserializeObject2<List<ExpansionBluePrint>>(((TextAsset) Resources.Load("XML/MarketData/ExpansionBluePrint")).text);
		int countI = lEBP.Count;
		for(int i = 0; i < countI; i++)
		{
			// Blueprints sharing a full ID keep only the first one; repeats are just logged.
			if(!ExpansionBluePrintDatas.ContainsKey(GameData.GetFullItemID(lEBP[i].categoryIndex, lEBP[i].itemIndex)))
				ExpansionBluePrintDatas.Add(GameData.GetFullItemID(lEBP[i].categoryIndex, lEBP[i].itemIndex),lEBP[i]);
			else
				Debug.Log("expansion datas repeated");

		}
		
		// Save lookup order: the versioned file first; then, if no unversioned file exists, fresh
		// all-false data saved at once; otherwise the unversioned file.
		if(System.IO.File.Exists(CrossPlatformManager.DocumentRoot () + "OwnExpansionDatas_versioned.xml")) 			// Read backup Save files (versioned)
		{
			OwnExpansionDatas = ServerSyncController.GetInstanceFromVersionedSave<SerializableDictionary<string, bool>>("OwnExpansionDatas_versioned.xml");
		}
		else if(!System.IO.File.Exists(CrossPlatformManager.DocumentRoot () + "OwnExpansionDatas.xml"))
		{
			
			createNewExpansionSaveData();
			SaveExpandion();
		}
		else
		{
			OwnExpansionDatas = GameSerializer.DeserializeObject<SerializableDictionary<string, bool>>(CrossPlatformManager.DocumentRoot () + "OwnExpansionDatas.xml",true, true);
		}
		
		// If destrop save file, make it again
		if(OwnExpansionDatas == null) 		
		{
			// A null result from any of the three paths marks critical data as corrupted, flags
			// the versioned save for resync and rebuilds all-false ownership;
			// updatedSpecialPageData just below saves the rebuilt data.
			GameData.IsCriticalDataCorrupted = true;
			ServerSyncController.MarkVersionedSaveAsDirty("OwnExpansionDatas_versioned.xml");
			createNewExpansionSaveData();
			
			FlurryController.LogEvent("Data Recovery", "Data Type", "OwnExpansionDatas");
			Debug.LogWarning("Data Recovery: OwnExpansionDatas");
		}
		
		updatedSpecialPageData();
		
		//read history
		if(System.IO.File.Exists(CrossPlatformManager.DocumentRoot () + "InventoryStoreDatas_versioned.xml")) 			// Read backup Save files (versioned)
		{
			InventoryItemStoreDatas = ServerSyncController.GetInstanceFromVersionedSave<SerializableDictionary<string, int>>("InventoryStoreDatas_versioned.xml");
		}
		else if(!System.IO.File.Exists(CrossPlatformManager.DocumentRoot () + "InventoryStoreDatas.xml"))
		{
			// A first run gets a zero count for every catalogue item, written straight to the
			// versioned file.
			for(int i = 0; i < _categoryOwnedPage; i++)
			{
				ta = (TextAsset) Resources.Load("XML/MarketData/Category_" + i);
				List<MarketItemData> lMID = new List<MarketItemData>(GameSerializer.DeserializeObject2<MarketItemData[]>(ta.text));
				int count = lMID.Count;
				for(int j = 0; j < count; j++)
				{
					InventoryItemStoreDatas.Add(GameData.GetFullItemID(lMID[j].categoryIndex, lMID[j].itemIndex),0);
				}
			}
			
			SaveInventoryItemStoreDatas();			
		}
		else
		{
			InventoryItemStoreDatas = GameSerializer.DeserializeObject<SerializableDictionary<string, int>>(CrossPlatformManager.DocumentRoot () + "InventoryStoreDatas.xml",true, true);
		}
		
		// If destrop save file, make it again for all critical arrays
		if(InventoryItemStoreDatas == null) 		
		{
			// Rebuilt counts are all zero and are not saved here; they reach disk on the next
			// SaveInventoryItemStoreDatas call.
			GameData.IsCriticalDataCorrupted = true;
			ServerSyncController.MarkVersionedSaveAsDirty("InventoryStoreDatas_versioned.xml");
			InventoryItemStoreDatas = new SerializableDictionary<string, int>();
			for(int i = 0; i < _categoryOwnedPage; i++)
			{
				ta = (TextAsset) Resources.Load("XML/MarketData/Category_" + i);
				List<MarketItemData> lMID = new List<MarketItemData>(GameSerializer.DeserializeObject2<MarketItemData[]>(ta.text));
				int count = lMID.Count;
				for(int j = 0; j < count; j++)
				{
					InventoryItemStoreDatas.Add(GameData.GetFullItemID(lMID[j].categoryIndex, lMID[j].itemIndex),0);
				}
			}
			
			FlurryController.LogEvent("Data Recovery", "Data Type", "Inventory Store Data");
		}
		
		//init expansionMarketDatas mainly for controll unlock slot
		ta = (TextAsset) Resources.Load("XML/MarketData/Category_8");
		List<MarketItemData> lMIDI = new List<MarketItemData>(GameSerializer.DeserializeObject2<MarketItemData[]>(ta.text));
		int countLMID = lMIDI.Count;
		for(int i = 0; i < countLMID; i++)
		{
			if(lMIDI[i].inventoryItemType == InventoryItemType.ExpandArea)
			{
				string fullID = GameData.GetFullItemID(lMIDI[i].categoryIndex, lMIDI[i].itemIndex);
				// Every ExpandArea item in Category_8 needs a blueprint under the same full ID and
				// an entry in MarketingItemDatas, or these dictionary lookups throw.
				ExpansionBluePrint lebp = ExpansionBluePrintDatas[fullID] ;
				
				//check if buyPrice is ordinal ,else use premiumCoins currency
				string currency = string.Empty;
				// A positive basic price files the item under "coins"; zero or less falls to
				// "premiumCoins", e.g. rows 3, cols 4, price 0 gives "3_4_premiumCoins".
				if
				(
					MarketingItemDatas[fullID].buyPrice > 0
				)
					currency = "coins";
				else
					currency = "premiumCoins"; 
				
				if(!ExpansionMarketDatas.ContainsKey(lebp.rows + "_" + lebp.cols +"_" + currency))
				{
					ExpansionMarketDatas.Add(lebp.rows + "_" + lebp.cols +"_" + currency,lMIDI[i]);
					
					// MaxmiumRows ends as the largest rows value among the kept expansion items,
					// or stays 0 if there are none.
					if(MaxmiumRows < lebp.rows)
						MaxmiumRows = lebp.rows;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds all-false ownership from the current Special list, so CategorizedMarketingItemDatas
	/// must already hold a "Special" entry.
	/// </summary>
	void createNewExpansionSaveData()
	{
		OwnExpansionDatas = new SerializableDictionary<string, bool>();
		int count = CategorizedMarketingItemDatas["Special"].Count;
		
		List<MarketItemData> lMID = CategorizedMarketingItemDatas["Special"];
		
		for(int i = 0; i < count; i++)
		{
			if(lMID[i].inventoryItemType == InventoryItemType.ExpandArea)
			{
				string fullID = GameData.GetFullItemID(lMID[i].categoryIndex, lMID[i].itemIndex);
				ExpansionBluePrint lebp = ExpansionBluePrintDatas[fullID];
				
				string k = lebp.rows.ToString() + "_" + lebp.cols.ToString();
				
				if(!OwnExpansionDatas.ContainsKey(k))
					OwnExpansionDatas.Add(k,false);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the Special page from Category_8: ExpandArea items appear only while their size is
	/// unowned, other items always; missing ownership keys are added as false, and the result is
	/// saved.
	/// </summary>
	public static void updatedSpecialPageData()
	{
		TextAsset ta = (TextAsset) Resources.Load("XML/MarketData/Category_8");
		
		List<MarketItemData> lMIDI = new List<MarketItemData>(GameSerializer.DeserializeObject2<MarketItemData[]>(ta.text));
		//remove it
		int countLMIDI = lMIDI.Count;
		// The old list is dropped first; if every item is filtered out, the page key stays absent.
		CategorizedMarketingItemDatas.Remove("Special")	;
		
		bool isActived = false;
		for(int i = 0; i < countLMIDI; i++)
		{
			string pageName = "Special";
			
			if(lMIDI[i].inventoryItemType == InventoryItemType.ExpandArea)
			{
				string fullID = GameData.GetFullItemID(lMIDI[i].categoryIndex, lMIDI[i].itemIndex);
				ExpansionBluePrint lebp = ExpansionBluePrintDatas[fullID];
				string key = lebp.rows.ToString() + "_" + lebp.cols.ToString();
				
				if(!OwnExpansionDatas.ContainsKey(key))
					OwnExpansionDatas.Add(key,false);
					
				isActived = !OwnExpansionDatas[key];
			}
			else
				isActived = true;
			
			if(isActived)
			{
				if(!CategorizedMarketingItemDatas.ContainsKey(pageName))
					CategorizedMarketingItemDatas.Add(pageName,new List<MarketItemData>());
			
				CategorizedMarketingItemDatas[pageName].Add(lMIDI[i]);
			}
		}
			
		// The open book is redrawn on the Special page only when the first selection item is
		// active in the hierarchy.
		if(_Instance.inventoryBookController.inventorySelectionItem[0].activeInHierarchy)
			_Instance.inventoryBookController.changeCategory(InventoryPage.Special);
		
		SaveExpandion();
	}
	
	/// <summary>
	/// buy expand area
	/// </summary>
	public static void BoughtExpandArea(ExpansionBluePrint ebp)
	{
		string key =string.Empty;
		
		// Ownership follows order: with ebp.order 2, blueprints ordered 0, 1 and 2 become owned
		// and those ordered 3 or higher become unowned; blueprints with a negative order are
		// skipped.
		int bgt_amount = ebp.order;
		
		foreach(KeyValuePair<string,ExpansionBluePrint> kvp in ExpansionBluePrintDatas)
		{
			if(kvp.Value.order > -1)
			{
				key = kvp.Value.rows.ToString()+ "_"+ kvp.Value.cols.ToString();
				OwnExpansionDatas[key] = bgt_amount >= kvp.Value.order;
			}
		}
		
		updatedSpecialPageData();
	}
	
	public static void SaveExpandion()
	{
		// Writes only the versioned file; the unversioned file is only read, in initXML.
		GameSerializer.SerializeObject<SerializableDictionary<string, bool>>(OwnExpansionDatas,CrossPlatformManager.DocumentRoot () + "OwnExpansionDatas_versioned.xml", true);
	}
	
	void switchTweenNumForPlatform()
	{
		if(_IsInited)
			return;
		
		// Width over height divided by 1.5: 1024x768 gives about 0.89, pulling the half-display y
		// position in by that factor, while 960x640 gives 1 and leaves it unchanged.
		float screenRatio = (float)Screen.width / Screen.height / 1.5f;
		
		if(screenRatio < 1)
		{
			_Instance.tweenElement[1].displayPosition.y *= screenRatio;
		}
	}
	
	public static void ChangeInventoryDisplayMode(InventoryDisplayMode idm)
	{
		CurrentInventoryDisplayMode = idm;
		
		TweenElement te = _Instance.tweenElement[0];
		TweenType tt = TweenType.MoveDisplay;
		
		// Open and Close share element 0, shown or hidden; HalfDisplay shows element 1 without
		// hiding element 0 here.
		switch(idm)
		{
		case InventoryDisplayMode.Open:
			te = _Instance.tweenElement[0];
			tt = TweenType.MoveDisplay;
			break;
		case InventoryDisplayMode.HalfDisplay:
			te = _Instance.tweenElement[1];
			tt = TweenType.MoveDisplay;
			break;
		case InventoryDisplayMode.Close:
			te = _Instance.tweenElement[0];
			tt = TweenType.MoveHide;
			break;
		}
		TweenController.TweenMovement(te, tt);
		
		if(OnInventoryDisplayModeChanged != null)
			OnInventoryDisplayModeChanged(idm);
	}
	
	public static void ShowSelectedItemPanel(bool isEnabled)
	{
		ShowSelectedItemPanel(isEnabled,true);
	}
	
	public static void ShowSelectedItemPanel(bool isEnabled, bool showRotateBtn)
	{
		if(isEnabled)
		{
			TweenController.TweenMovement(_Instance.tweenElement[2], TweenType.MoveDisplay);
		}
		else
		{
			// Hiding stops any running iTween on the panel and snaps it to its hide position, so
			// it leaves view at once.
			TweenController.TweenMovement(_Instance.tweenElement[2], TweenType.MoveHide);
			iTween.Stop(_Instance.tweenElement[2].mainObject);
			_Instance.tweenElement[2].mainObject.transform.localPosition = _Instance.tweenElement[2].hidePosition;
		}
		
		FurnishingItemPanel_Controller fipc = _Instance.tweenElement[2].mainObject.GetComponent<FurnishingItemPanel_Controller>();
		
		fipc.switchBtn(0, showRotateBtn);//Change To Rotate Btn
		// Fixed rotation buttons on the navigation panel are shown exactly when this panel is
		// hidden.
		NavigationPanelController.ShowFixedRotationBtns(!isEnabled);
	}

	public static void ShowExternalItemPanel(bool isEnabled)
	{
		ShowExternalItemPanel(isEnabled,false,true);
	}

	public static void ShowExternalItemPanel(bool isEnabled, bool showBuyBtn)
	{
		ShowExternalItemPanel(isEnabled,showBuyBtn,true);
	}

	public static void ShowExternalItemPanel(bool isEnabled, bool showBuyBtn, bool showRotateBtn)
	{
		if(isEnabled)
		{
			TweenController.TweenMovement(_Instance.tweenElement[5], TweenType.MoveDisplay);
		}
		else
		{
			TweenController.TweenMovement(_Instance.tweenElement[5], TweenType.MoveHide);
			iTween.Stop(_Instance.tweenElement[5].mainObject);
			_Instance.tweenElement[5].mainObject.transform.localPosition = _Instance.tweenElement[5].hidePosition;
		}

		FurnishingItemPanel_Controller fipc = _Instance.tweenElement[5].mainObject.GetComponent<FurnishingItemPanel_Controller>();

		// Buttons 1 and 2 are switched opposite each other: showBuyBtn shows 1 and hides 2,
		// otherwise the reverse.
		if(showBuyBtn)
		{
			fipc.switchBtn(1, true);
			fipc.switchBtn(2, false, true);
		}
		else
		{
			fipc.switchBtn(1, false, true);
			fipc.switchBtn(2, true);
		}

		fipc.switchBtn(0, showRotateBtn);//Change To Rotate Btn
		NavigationPanelController.ShowFixedRotationBtns(!isEnabled);
	}

	public static void ShowInventoryStatsPanel(bool isOn)
	{
		if(isOn)
		{
			TweenController.TweenMovement(_Instance.tweenElement[3], TweenType.MoveDisplay);
			_Instance.updateStats();
		}
		else
		{
			TweenController.TweenMovement(_Instance.tweenElement[3], TweenType.MoveHide);
		}
	}
	
	public static void OpenMarketInventory()
	{
		// Only the host player can open the book; others return without events or tweens.
		if(!GameData.IsHostPlayer)
			return;
				
		if(OnInventoryBookOpen != null)
			OnInventoryBookOpen();
			
		ChangeInventoryDisplayMode(InventoryDisplayMode.Open);
		_Instance.inventoryBookController.initInventoryBook();
	}
	
	public static void OpenMarketInventoryWithSelectedCategory()
	{
		if(!GameData.IsHostPlayer)
			return;
					
		if(OnInventoryBookOpen != null)
			OnInventoryBookOpen();
			
		ChangeInventoryDisplayMode(InventoryDisplayMode.Open);
		_Instance.inventoryBookController.initInventoryBook(PresetCategoryIndex, PresetItemIndex);
	}
	
	public static void SelectedMarketItem(string categoryIndex, string itemIndex)
	{
		CurrencyType ct = CurrencyType.BasicCoin;
		bool isMoneyOk = true;
		int amount = 0;
		int lack = 0;
		
		// An item already in storage is offered for placement with no price check, and nothing is
		// charged here.
		if(HaveStoreItem(GameData.GetFullItemID(categoryIndex, itemIndex)))
		{
			if(OnInventoryStorageSelected != null)
				OnInventoryStorageSelected(categoryIndex,itemIndex);
			
			ChangeInventoryDisplayMode(InventoryDisplayMode.HalfDisplay);
			
			return;
		}
		
		
		// A non-zero basic price makes the item a coin purchase; otherwise its premium price is
		// checked.
		if(MarketingItemDatas[GameData.GetFullItemID(categoryIndex, itemIndex)].buyPrice != 0)
		{
			ct = CurrencyType.BasicCoin;
			amount = (int)MarketingItemDatas[GameData.GetFullItemID(categoryIndex, itemIndex)].buyPrice;
			
			if(GameData.CurrentPlayerData.basicCoins >= amount)
			{
				isMoneyOk = true;
			}
			else
			{
				isMoneyOk = false;
				// lack is the shortfall shown to the player, e.g. price 300 with 120 coins gives
				// 180.
				lack = amount - GameData.CurrentPlayerData.basicCoins;
			}
		}
		else
		{
			ct = CurrencyType.PremiumCoin;
			amount = (int)MarketingItemDatas[GameData.GetFullItemID(categoryIndex, itemIndex)].buyPremiumPrice;
			
			if(GameData.CurrentPlayerData.premiumCoins >= amount)
			{
				isMoneyOk = true;
			}
			else
			{
				isMoneyOk = false;
				lack = amount - GameData.CurrentPlayerData.premiumCoins;
			}
		}
		
		if(isMoneyOk)
		{
			if(OnMarketItemSelected != null)
				OnMarketItemSelected(categoryIndex,itemIndex);
		
			ChangeInventoryDisplayMode(InventoryDisplayMode.HalfDisplay);
		}
		else
		{
			if(ct == CurrencyType.BasicCoin)
			{
				GameController.ShowManagePanel(GameDialogPanelType.NotEnoughCoinsDialog, lack);
			}
			else
			{
				GameController.ShowManagePanel(GameDialogPanelType.NotEnoughPremiumCoinsDialog);
			}
		}
	}

	public static void DeleteData()
	{
		XMLCleaner.DeleteXMLData("InventoryStoreDatas", "Inventory");
		XMLCleaner.DeleteXMLData("OwnExpansionDatas", "Own Expansion");
	}

	public static void CloseMarketInventory()
	{
		if(OnInventoryBookClose != null)
			OnInventoryBookClose();

		ChangeInventoryDisplayMode(InventoryDisplayMode.Close);
		AudioController.PlayMusic(0);
	}
	
	public static void ChangeMarketItemCategory()
	{
		// From HalfDisplay or Open, changing category returns to the full book; a closed book
		// stays closed.
		if(CurrentInventoryDisplayMode != InventoryDisplayMode.Close)
		{
			ChangeInventoryDisplayMode(InventoryDisplayMode.Open);
		}
	}

	/// <summary>
	/// Gifts the item.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public static void GiftItem(string categoryIndex, string ItemIndex, int amount)
	{
		GiftItem(GameData.GetFullItemID(categoryIndex, ItemIndex), amount);
	}

	/// <summary>
	/// Stores one unit per pass, so amount 0 or less adds nothing; a refused host table shows its
	/// alert on each pass, and the result is ignored.
	/// </summary>
	public static void GiftItem(string fullID, int amount)
	{
		for(int i = 0; i < amount; i++)
			StoreItem(fullID);
	}
	
	// 检查道具是否满足库存的前置条件
	public static bool StoreItem(string categoryIndex, string ItemIndex)
	{
		return StoreItem(GameData.GetFullItemID(categoryIndex, ItemIndex));
	}

	private static bool StoreItem(string fullID)
	{
		bool isStored = true;

		// A host table is stored only while the store has more than one, and a refusal returns
		// false without changing counts; every other type is always counted, with missing IDs
		// starting at zero.
		if (MarketingItemDatas[fullID].inventoryItemType == InventoryItemType.HostTable)
		{
			// 检查是否有落脚点
			if (Store.CurrentStore.hostTables.Count > 1)
			{
				if(!InventoryItemStoreDatas.ContainsKey(fullID))
					InventoryItemStoreDatas[fullID] = 0;

				InventoryItemStoreDatas[fullID]++;
			}
			else
			{
				GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("STORE_LAST_TABLE_ALERT"));
				isStored = false;
			}
		}
		else
		{
			if(!InventoryItemStoreDatas.ContainsKey(fullID))
				InventoryItemStoreDatas[fullID] = 0;
			
			InventoryItemStoreDatas[fullID]++;
		}
		return isStored;
		 
	}
	
	// 让固定道具数量减一
	public static void ReleaseStoreItem(string categoryIndex, string ItemIndex)
	{
		// Counts never go below zero; a zero count is left unchanged.
		if(InventoryItemStoreDatas[GameData.GetFullItemID(categoryIndex, ItemIndex)] > 0)
		{
			InventoryItemStoreDatas[GameData.GetFullItemID(categoryIndex, ItemIndex)] --;
		}
	}

	public void updateStats()
	{
		ib_basicCoins.text = GameData.CurrentPlayerData.basicCoins.ToString();
		ib_premiumCoins.text = GameData.CurrentPlayerData.premiumCoins.ToString();
	}
	
	/// <summary>
	/// Unknown IDs are added with a count of 0 as a side effect, so checks also grow
	/// InventoryItemStoreDatas.
	/// </summary>
	public static bool HaveStoreItem(string fullID)
	{
		bool sth = false;
		if(!InventoryItemStoreDatas.ContainsKey(fullID))
			InventoryItemStoreDatas.Add(fullID, 0);
		
		if(InventoryItemStoreDatas[fullID] > 0)
			sth = true;
		
		return sth;
	}
	
	public static int NumOfStoredItem(string itemName)
	{
		// Unlike HaveStoreItem, this adds no default, so the ID must already be present.
		return InventoryItemStoreDatas[itemName];
	}
	
	public static void FinishBoughtOrPlaceMarketItem()
	{
		_Instance.inventoryBookController.backPreviousCategory();
	}
	
	public static void SaveInventoryItemStoreDatas()
	{
		GameSerializer.SerializeObject<SerializableDictionary<string,int>>(InventoryItemStoreDatas,CrossPlatformManager.DocumentRoot () + "InventoryStoreDatas_versioned.xml", true);	
	}
}
