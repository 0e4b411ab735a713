using System;

/// <summary>
/// A cooking job of a product creator; parkingItemIndex is the creator's place in StoreData.parkingItemDatas.
/// </summary>
[Serializable]
public class ProductLifeCycleData
{
	public int parkingItemIndex;
	public string categoryIndex;
	public string itemIndex;
	public ProductLifeCycleState state;
	public DateTime completePreparationDateTime;
	public int numInteractiveProgress;
}
