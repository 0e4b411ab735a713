using UnityEngine;

/// <summary>
/// This is where all facilities that can be used for table action are
/// </summary>
public class ActionFacility : MonoBehaviour {
	
	//IMPORTANT: Please refer to ActionSelectableItem for more explanations on individual facility for action (the ActionSelectableItem setting) if needed.
	
	//Parent or self ItemData's reference
	[HideInInspector] public ItemData facilityData;
	
	//ActionSelectableItem on the facility for action
	public ActionSelectableItem actionSelectableItem;
	
    // Use this for initialization
	public void Start () 
	{
		//get the facility info
		if(!facilityData)
			facilityData = GetComponent<ItemData>();
		
		actionSelectableItem.setBelongTo(gameObject);
		// Slot 0 shows the localized name of the item in the Furniture category.
		actionSelectableItem.setText(0, Language.Get(facilityData.name, "Furniture") );
	}
}
