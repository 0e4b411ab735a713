using UnityEngine;

/// <summary>
/// Base for placed furniture. Start falls back to the ItemData component when none is assigned, and
/// it labels the selectable item with the item's localized name.
/// </summary>
public class NormalFacility : MonoBehaviour {

	[HideInInspector]
	public ItemData facilityData;
	public SimpleSelectableItem simpleSelectableItem;
	
	public void Start(){

		if(! facilityData){
			facilityData = GetComponent<ItemData>();
		}

		simpleSelectableItem.setBelongTo(gameObject);
		simpleSelectableItem.setText(0,Language.Get(facilityData.name,"Furniture"));
	}
}
