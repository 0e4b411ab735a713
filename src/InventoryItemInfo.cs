/*
 * Plain data for one item tile: its category and item keys, its item kind and the price to pay.
 */
using UnityEngine;

public class InventoryItemInfo{
	public string categoryIndex;
	public string itemIndex;
	public InventoryItemType inventoryItemType;
	public int payPrice;
}
