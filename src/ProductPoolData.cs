using System;

/// <summary>
/// What a product counter holds; parkingItemIndex is the counter's place in StoreData.parkingItemDatas.
/// </summary>
[Serializable]
public class ProductPoolData
{
	public int parkingItemIndex;
	public string categoryIndex;
	public string itemIndex;
	public int quantity;
}
