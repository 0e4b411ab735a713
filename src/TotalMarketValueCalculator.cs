/*
 * Prices a set of sister-game saves in this game's currencies. StartCalculateTotalValue stores the
 * four save objects in static fields, resets the totals and loads the price tables. It then adds
 * up inventory, placed store items, the store expansion, staff hires and upgrades, and the saved
 * coin balances. Basic-coin costs accumulate in _Coins, premium costs in _PCoins, and items that
 * cannot be priced raise _ExceptionItems. The totals are scaled by 0.6 and raised through
 * OnFinishGettingValue before the method returns; GetTotalCoins and GetTotalPCoins give the same
 * scaled values afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Linq;

public class TotalMarketValueCalculator {
	
	/// <summary>
	/// Price tables keyed by the full item ID; static and only added to, so they persist between
	/// calculations.
	/// </summary>
	public static Dictionary<string, MarketItemData> MarketingItemDatas = new Dictionary<string, MarketItemData>();
	public static Dictionary<string, ExpansionBluePrint> ExpansionBluePrintDatas = new Dictionary<string, ExpansionBluePrint>();
	public static Dictionary<string, StaffData> StaffDatasMap = new Dictionary<string, StaffData>();
	
	static int _Coins = 0;
	static int _PCoins = 0;
	/// <summary>
	/// Counts items that cannot be priced; a missing inventory or store save adds 100 at once.
	/// </summary>
	static int _ExceptionItems = 0;
	/// <summary>
	/// Number of market category files loaded, Category_0 through Category_8.
	/// </summary>
	static int _categoryOwnedPage = 9;
	
	public static SerializableDictionary<string, StaffSaveData> CurrentStaffSaveData;
	public static SerializableDictionary<string, int> CurrentInventoryStoreDatas;
	public static PlayerData CurrentPlayerData;
	public static StoreData CurrentStoreData;
	
	/// <summary>
	/// Final scale on both totals, truncated toward zero by the int cast; for example, 999 coins
	/// become 599.
	/// </summary>
	static float _FinalMarketValueMultiplier = 0.6f;

	public static event Action<int, int, int> OnFinishGettingValue;
	
	public static void StartCalculateTotalValue(StoreData sd, SerializableDictionary<string, StaffSaveData> ssd, SerializableDictionary<string, int> inventoryStoreDatas, PlayerData pd)
	{
		CurrentStaffSaveData = ssd;
		CurrentStoreData = sd;
		CurrentInventoryStoreDatas = inventoryStoreDatas;
		CurrentPlayerData = pd;
		
		_Coins = 0;
		_PCoins = 0;
		_ExceptionItems = 0;
		
		// InitXML must run first, since every calculation looks items up in the tables it fills.
		InitXML();
		CalculateInventoryItemTotalValue();
		CalculateStoreTotalValue();
		CalculateExpansionTotalValue();
		CalculateStaffTotalValue();
		CalculatePlayerData();

		// Subscribers run synchronously here, so they see this call's totals.
		if(OnFinishGettingValue != null)
			OnFinishGettingValue((int)(_Coins*_FinalMarketValueMultiplier), (int)(_PCoins*_FinalMarketValueMultiplier), _ExceptionItems);

	}
	
	public static int GetTotalCoins()
	{
		return (int)(_Coins*_FinalMarketValueMultiplier);
	}
	
	public static int GetTotalPCoins()
	{
		return (int)(_PCoins*_FinalMarketValueMultiplier);
	}
	
	public static int GetExpectionItem()
	{
		return _ExceptionItems;
	}
	
	/// <summary>
	/// Loads the price tables from Resources; a key already present is skipped, so repeated calls
	/// add nothing and the first entry loaded for a key wins.
	/// </summary>
	public static void InitXML()
	{
		TextAsset txt;
		for (int i = 0; i < _categoryOwnedPage; i++)
		{
			txt = (TextAsset)Resources.Load("XML/MarketData/Category_" + i);
			List<MarketItemData> tempList = new List<MarketItemData>(GameSerializer.DeserializeObject2<MarketItemData[]>(txt.text));
			int DataCount = tempList.Count;
			for (int j = 0; j < DataCount; j++)
				if (!MarketingItemDatas.ContainsKey(GameData.GetFullItemID(tempList[j].categoryIndex, tempList[j].itemIndex)))
					MarketingItemDatas.Add(GameData.GetFullItemID(tempList[j].categoryIndex, tempList[j].itemIndex), tempList[j]);
		}
		
		txt = (TextAsset)Resources.Load("XML/MarketData/ExpansionBluePrint");
		List<ExpansionBluePrint> expansionTempList = GameSerializer.DeserializeObject2<List<ExpansionBluePrint>>(txt.text);
		int expansionCount = expansionTempList.Count;
		for (int i = 0; i < expansionCount; i++)
		{
			
			if (!ExpansionBluePrintDatas.ContainsKey(GameData.GetFullItemID(expansionTempList[i].categoryIndex, expansionTempList[i].itemIndex)))
				ExpansionBluePrintDatas.Add(GameData.GetFullItemID(expansionTempList[i].categoryIndex, expansionTempList[i].itemIndex), expansionTempList[i]);
			else
				Debug.Log("expansion datas repeated");
		}
		
		txt = (TextAsset)Resources.Load("XML/StaffData");
		List<StaffData> staffTempList = new List<StaffData>(GameSerializer.DeserializeObject2<StaffData[]>(txt.text));
		for (int i = 0; i < staffTempList.Count; i++)
			if (!StaffDatasMap.ContainsKey(staffTempList[i].staffID))
				StaffDatasMap.Add(staffTempList[i].staffID, staffTempList[i]);
			else
				Debug.LogWarning("Staff Datas Map repeated");
	}
	
	public static void CalculateStoreTotalValue()
	{
		if (CurrentStoreData == null)
		{
			Debug.Log("Calculate Inventory Item Total Value is Null Current Store Datas");
			FlurryController.LogEvent("Add Total Value", "Error", "Null Current Store Datas" );
			// Without store data, placed items are unknown, so a flat 100 is added to the
			// exception count.
			_ExceptionItems += 100;
			return;
		}
		//Calculate Store Item
		List<ParkingItemData> tempList = CurrentStoreData.parkingItemDatas;
		// Each placed item counts once at its market price; an item absent from the table counts
		// as an exception.
		for(int i = 0; i < tempList.Count; i++)
		{
			if(MarketingItemDatas.ContainsKey(GameData.GetFullItemID(tempList[i].categoryIndex, tempList[i].itemIndex)))
			{
				MarketItemData tempMid = MarketingItemDatas[GameData.GetFullItemID(tempList[i].categoryIndex, tempList[i].itemIndex)];
				CalculateMarketItem(tempMid);
			}
			else
			{
				_ExceptionItems ++;
				Debug.Log("- Calaulate Store Total Value " + tempList[i].categoryIndex + " " +tempList[i].itemIndex +" -");
				FlurryController.LogEvent("Add Total Value", "Error", "Calculate Store Total Value " + tempList[i].categoryIndex + " " + tempList[i].itemIndex);
			}
		}
	}
	
	public static void CalculateInventoryItemTotalValue()
	{
		if (CurrentInventoryStoreDatas == null)
		{
			Debug.Log("Calculate Inventory Item Total Value is Null Current Inventory Store Datas");
			FlurryController.LogEvent("Add Total Value", "Error", "Null Current Inventory Store Datas" );
			_ExceptionItems += 100;
			return;
		}
		
		foreach(KeyValuePair<string, int> data in CurrentInventoryStoreDatas)
		{
			if(MarketingItemDatas.ContainsKey(data.Key))
			{
				MarketItemData tempMid = MarketingItemDatas[data.Key];
				// The inventory value is the stored count, so the price is multiplied by it.
				CalculateMarketItem(tempMid, data.Value);
			}
			else
			{
				_ExceptionItems ++;
				Debug.Log("Calaulate Inventory Item Total Value " + data.Key);
				FlurryController.LogEvent("Add Total Value", "Error", "Calculate Inventory Item Total Value " + data.Key);
			}
		}
	}
	
	public static void CalculateExpansionTotalValue()
	{
		// A store with 9 columns adds nothing; otherwise only blueprints whose cols matches the
		// store's numCols are priced.
		if (CurrentStoreData == null) return;
		if (CurrentStoreData.numCols == 9) return;
		
		foreach(KeyValuePair<string, ExpansionBluePrint> data in ExpansionBluePrintDatas)
		{
			if (data.Value.cols == CurrentStoreData.numCols)
			{
				if(MarketingItemDatas.ContainsKey(data.Key))
				{
					// A matching expansion with a zero premium price adds nothing and is not an
					// exception.
					if(MarketingItemDatas[data.Key].buyPremiumPrice != 0)
					{
						MarketItemData tempMid = MarketingItemDatas[data.Key];
						CalculateMarketItem(tempMid);
					}
				}
				else
				{
					_ExceptionItems ++;
					Debug.Log("Calaulate Expansion Total Value " + data.Key);
					FlurryController.LogEvent("Add Total Value", "Error", "Calculate Expansion Total Value " + data.Key);
				}
			}
		}
	}
	
	public static void CalculateMarketItem(MarketItemData mid)
	{
		CalculateMarketItem(mid, 1);
	}
	
	/// <summary>
	/// Items with a non-zero buyPrice are priced in basic coins, all others in premium coins; for
	/// example, buyPrice 50 with 3 pieces adds 150 to _Coins. A null item counts as one exception.
	/// </summary>
	public static void CalculateMarketItem(MarketItemData mid, int totalPiece)
	{
		if(mid == null)
		{
			_ExceptionItems ++;
			Debug.Log("Calaulate Market Item");
			FlurryController.LogEvent("Add Total Value", "Error", "Calculate Market Item");
			return;
		}
		
		if(mid.buyPrice != 0)
		{
			_Coins += (int)(mid.buyPrice*totalPiece);
		}
		else
		{
			_PCoins += (int)(mid.buyPremiumPrice*totalPiece);
		}
	}
	
	public static void CalculateStaffTotalValue()
	{
		// Missing staff data is logged but adds no exception, unlike the inventory and store
		// saves.
		if (CurrentStaffSaveData == null)
		{
			Debug.Log("Calculate Staff Total Value - Null Staff Save Data");
			FlurryController.LogEvent("Add Total Value", "Error", "Null Staff Save Data");
			return;
		}
		
		foreach(KeyValuePair<string, StaffSaveData> data in CurrentStaffSaveData)
		{
			if(StaffDatasMap.ContainsKey(data.Key))
			{
				if(StaffDatasMap[data.Key].currencyType == CurrencyType.BasicCoin)
				{
					_Coins += StaffDatasMap[data.Key].hirePrice;
				}
				else
				{
					_PCoins += StaffDatasMap[data.Key].hirePrice;
				}
				int lvDataCount = Enumerable.Count(StaffDatasMap[data.Key].staffLvData);
				// Upgrade costs are summed for levels below currentLv, capped by the table length;
				// for example, currentLv 3 with five level entries adds entries 0, 1 and 2.
				for(int i = 0; i < data.Value.currentLv && i < lvDataCount; i++)
				{
					if(StaffDatasMap[data.Key].staffLvData[i].currencyType == CurrencyType.BasicCoin)
					{
						_Coins += StaffDatasMap[data.Key].staffLvData[i].upgradePrice;
					}
					else
					{
						_PCoins += StaffDatasMap[data.Key].staffLvData[i].upgradePrice;
					}
				}
			}
			else
			{
				_ExceptionItems ++;
				Debug.Log("Calculate Staff Total Value " + data.Key);
				FlurryController.LogEvent("Add Total Value", "Error", "Calculate Staff Total Value " + data.Key);
			}
		}
	}
	
	public static void CalculatePlayerData()
	{
		if (CurrentPlayerData == null)
		{
			Debug.Log("Calculate Player Data - Null Player data");
			FlurryController.LogEvent("Add Total Value", "Error", "Null Player Data");
			return;
		}
		
		// Negative saved balances are clamped to zero before being added.
		_PCoins += Mathf.Max(CurrentPlayerData.premiumCoins, 0);
		_Coins += Mathf.Max(CurrentPlayerData.basicCoins, 0);
	}
}
