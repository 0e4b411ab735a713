using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Product data by category and item (XML/ProductData) and the products' levels. Every finished
/// cooking counts a dish made for its product (saved in ProductDrill_versioned.xml); enough dishes
/// raise the product's level, which adds levelBonus of the base exp and coins per dish for each
/// level above the first, and shows the product level-up dialog.
/// </summary>
public class ProductSystem {

	public static event Action<string, string> OnFinishMakeProduct;

	/// <summary>
	/// Dishes to have made for each level: level 2 from 3 dishes, level 5 (the top) from 25.
	/// </summary>
	public static int[] NumMadeForLevel = { 0, 3, 8, 15, 25 };
	public static float LevelBonus = 0.2f;

	static string _SaveFileName = "ProductDrill_versioned.xml";
	static List<ProductGenericData> _ProductGenericDatas;
	static Dictionary<string, ProductGenericData> _ProductGenericDatasMap;
	static SerializableDictionary<string, int> _NumProductsMade;
	static bool _IsInited = false;

	static void Init() {
		if (_IsInited) {
			return;
		}
		_IsInited = true;

		_ProductGenericDatas = new List<ProductGenericData>();
		_ProductGenericDatasMap = new Dictionary<string, ProductGenericData>();
		TextAsset ta = Resources.Load("XML/ProductData") as TextAsset;
		if (ta != null) {
			_ProductGenericDatas = GameSerializer.DeserializeObject2<List<ProductGenericData>>(ta.text);
		}
		foreach (ProductGenericData pgd in _ProductGenericDatas) {
			_ProductGenericDatasMap[GameData.GetFullItemID(pgd.categoryIndex, pgd.itemIndex)] = pgd;
		}

		loadNumProductsMade();

		foreach (ProductGenericData pgd in _ProductGenericDatas) {
			updateLevelStats(pgd);
		}
	}

	/// <summary>
	/// The versioned save, else the legacy file; a first run starts with nothing made, a damaged
	/// save is started again and marked dirty.
	/// </summary>
	static void loadNumProductsMade() {
		string root = CrossPlatformManager.DocumentRoot();
		if (System.IO.File.Exists(root + _SaveFileName)) {
			_NumProductsMade = ServerSyncController.GetInstanceFromVersionedSave<SerializableDictionary<string, int>>(_SaveFileName);
		}
		else if (!System.IO.File.Exists(root + "ProductDrill.xml")) {
			_NumProductsMade = new SerializableDictionary<string, int>();
			save();
		}
		else {
			_NumProductsMade = GameSerializer.DeserializeObject<SerializableDictionary<string, int>>(root + "ProductDrill.xml", true);
		}

		if (_NumProductsMade == null) {
			ServerSyncController.MarkVersionedSaveAsDirty(_SaveFileName);
			_NumProductsMade = new SerializableDictionary<string, int>();
			save();
			FlurryController.LogEvent("Data Recovery", "Data Type", "Product Drill Data");
			Debug.LogWarning("Data Recovery: Product Drill Data");
		}
	}

	static void save() {
		GameSerializer.SerializeObject<SerializableDictionary<string, int>>(_NumProductsMade, CrossPlatformManager.DocumentRoot() + _SaveFileName, true);
	}

	/// <summary>
	/// Null for a product without data.
	/// </summary>
	public static ProductGenericData GetProductGenericData(string categoryIndex, string itemIndex) {
		Init();
		ProductGenericData pgd;
		_ProductGenericDatasMap.TryGetValue(GameData.GetFullItemID(categoryIndex, itemIndex), out pgd);
		return pgd;
	}

	/// <summary>
	/// The product a creator cooks next: one that an active cooking quest asks for and the player
	/// can pay for, else the one unlocked last at the player's level that the player can pay for,
	/// else the cheapest unlocked one; null when it has none.
	/// </summary>
	public static ProductGenericData GetProductToMake(string creatorItemIndex) {
		Init();
		ProductGenericData best = null, cheapest = null;
		foreach (ProductGenericData pgd in _ProductGenericDatas) {
			if (pgd.creatorItemIndex != creatorItemIndex || pgd.unlockLevel > GameData.CurrentPlayerData.playerLevel) {
				continue;
			}
			if (cheapest == null || pgd.cost < cheapest.cost) {
				cheapest = pgd;
			}
			if (GameController.CanSpendCoins(CurrencyType.BasicCoin, pgd.cost)) {
				if (isAskedForByQuest(pgd)) {
					return pgd;
				}
				if (best == null || pgd.unlockLevel >= best.unlockLevel) {
					best = pgd;
				}
			}
		}
		return best != null ? best : cheapest;
	}

	static bool isAskedForByQuest(ProductGenericData pgd) {
		foreach (Quest q in QuestSystem.GetActiveQuests().Values) {
			if (q.questInfo.type == "Cooking" && q.questInfo.targetID == GameData.GetFullItemID(pgd.categoryIndex, pgd.itemIndex)) {
				return true;
			}
		}
		return false;
	}

	static int getProductLevel(string categoryIndex, string itemIndex) {
		Init();
		int made;
		_NumProductsMade.TryGetValue(GameData.GetFullItemID(categoryIndex, itemIndex), out made);
		int lv = 1;
		while (lv < NumMadeForLevel.Length && made >= NumMadeForLevel[lv]) {
			lv++;
		}
		return lv;
	}

	static void updateLevelStats(ProductGenericData pgd) {
		float multiplier = 1 + LevelBonus * (getProductLevel(pgd.categoryIndex, pgd.itemIndex) - 1);
		pgd.expGained = Mathf.RoundToInt(pgd.baseExpGained * multiplier);
		pgd.coinsEarnedPerDish = pgd.baseCoinsEarnedPerDish * multiplier;
	}

	/// <summary>
	/// A cooking finished: counts the dish, levels the product up when it reaches the next level.
	/// </summary>
	public static void FinishMakeProduct(string categoryIndex, string itemIndex) {
		Init();
		string fullID = GameData.GetFullItemID(categoryIndex, itemIndex);
		int lv = getProductLevel(categoryIndex, itemIndex);
		int made;
		_NumProductsMade.TryGetValue(fullID, out made);
		_NumProductsMade[fullID] = made + 1;
		save();

		ProductGenericData pgd = GetProductGenericData(categoryIndex, itemIndex);
		if (pgd != null && getProductLevel(categoryIndex, itemIndex) > lv) {
			updateLevelStats(pgd);
			if (GameData.IsHostPlayer) {
				GameController.ProductLevelUp(categoryIndex, itemIndex);
			}
		}

		if (OnFinishMakeProduct != null) {
			OnFinishMakeProduct(categoryIndex, itemIndex);
		}
	}

	/// <summary>
	/// Refreshes the notes of the store's product creators and counters (prices, stock).
	/// </summary>
	public static void UpdateStats() {
		Store s = Store.CurrentStore;
		if (s == null) {
			return;
		}
		foreach (ProductCreator pc in s.productCreators) {
			if (pc) {
				pc.updateNote();
			}
		}
		foreach (ProductCounter pc in s.productCounters) {
			if (pc) {
				pc.updateNote();
			}
		}
	}

	public static void DeleteData() {
		XMLCleaner.DeleteXMLData("ProductDrill", "Product Drill");
	}

	/// <summary>
	/// Data and levels are read again on next use.
	/// </summary>
	public static void Reset() {
		_IsInited = false;
	}
}
