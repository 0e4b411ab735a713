/*
 * A plain data record for one market entry: its IDs, basic and premium buy prices, sell price,
 * experience, unlock level and inventory type.
 */
using UnityEngine;

public class MarketItemData {
	public string categoryIndex;
	public string itemIndex;
	public float buyPrice;
	public float buyPremiumPrice;
	public float sellPrice;
	public int itemExp;
	public string info;
	public int lvUnlock;
	public InventoryItemType inventoryItemType;
}
