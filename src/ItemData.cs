/*
 * Component that stores an item's category and index and copies its name, description and asset
 * paths from GameData. When no generic data exists for that pair, only the two indices are set.
 */
using UnityEngine;



public class ItemData : MonoBehaviour {
	
	
	public string categoryIndex;	// category indexate
		public string itemIndex;		// item indexate
	public string name;
	public string description;
	
	
	public string assetPath;
	public string thumbnailPath;

	public void init(string categoryIndex, string itemIndex){

		this.categoryIndex = categoryIndex;
		this.itemIndex = itemIndex;

		ItemGenericData data = GameData.GetItemGenericData(categoryIndex, itemIndex);

		if(data != null){
			name = data.name;
			description = data.description;
			assetPath = data.assetPath;
			thumbnailPath = data.thumbnailPath;
		}
	}
}
