using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry that maps each functional item type to the live items of that type. Items add
/// themselves in Awake and remove themselves in OnDestroy, and each change raises an event that
/// buttons use to refresh. The manager instance listens for button presses, activates all items of
/// the pressed type, and closes the panel.
/// </summary>
public class FunctionalItemManager : MonoBehaviour {

	public FunctionalItemPanel functionalItemPanel;

	/// <summary>
	/// Static, so it outlives scene objects. Reset replaces it with an empty dictionary.
	/// </summary>
	public static Dictionary<FunctionalItemType, List<FunctionalItem>> FunctionalItems = 
		new Dictionary<FunctionalItemType, List<FunctionalItem>>();
	public static event System.Action<FunctionalItem> OnFunctionalItemRegistered;
    public static event System.Action<FunctionalItem> OnFunctionalItemRemoved;

    public static void Reset(){
		FunctionalItems = new Dictionary<FunctionalItemType, List<FunctionalItem>>();
	}

	private void Awake(){
        addListeners();
	}

    private void removeListeners(){
        FunctionalItemBtn.OnPressed -= OnFunctionalItemBtnPressed;
	}

    private void addListeners(){
		FunctionalItemBtn.OnPressed += OnFunctionalItemBtnPressed;
    }

	//static functions

	public static void RegisterFunctionalItem(FunctionalItem item){
		if(!FunctionalItems.ContainsKey(item.itemType)){
			FunctionalItems.Add(item.itemType, new List<FunctionalItem>());
		}

		// A duplicate is not added twice, but the registered event still fires for it.
		if(!FunctionalItems[item.itemType].Contains(item)){
			FunctionalItems[item.itemType].Add(item);
		}

        if (OnFunctionalItemRegistered != null){
            OnFunctionalItemRegistered(item);
        }
	}

	public static void RemoveFunctionalItem(FunctionalItem item){
		
		// A type key is never removed, so a type whose items are all gone keeps an empty list.
		if (!FunctionalItems.ContainsKey(item.itemType)){
			Debug.LogWarning("Function Item Sys: No such item is registered");
			return;
		}

		if(FunctionalItems[item.itemType].Contains(item)){
			FunctionalItems[item.itemType].Remove(item);

			if (OnFunctionalItemRemoved != null){
				OnFunctionalItemRemoved(item);
			}
        }
		
		else {
			Debug.LogWarning("Function Item Sys: No such item is registered");
		}
	}

	public static List<FunctionalItem> GetFunctionalItems(FunctionalItemType itemType){
		
		// Returns null for a type never registered, and may return an empty list for one whose
		// items were all removed.
		if(!FunctionalItems.ContainsKey(itemType)){
			Debug.Log("No functional item with type: " + itemType + " is registered");
			return null;
		}

		return FunctionalItems[itemType];
	}

    public static FunctionalItem GetFunctionalItem(FunctionalItemType itemType){
		List<FunctionalItem> items = GetFunctionalItems(itemType);
		// Returns the first registered item, or null if there is none.
		if(items != null && items.Count > 0){
            return items[0];
        }

		return null;
	}

	public static void UseFunctionalItems(FunctionalItemType itemType){
		List<FunctionalItem> items = GetFunctionalItems(itemType);

		// Logging and sound run whenever the type key exists, even if its list is empty. Items
		// that are already active ignore activate.
		if(items != null){
			
			FlurryController.LogEvent("Functional Items - Panel Use", "Item", itemType.ToString());

			foreach(FunctionalItem item in items){
				item.activate();
			}
			
			AudioController.PlayOneShot(19);
		}
	}
	
	//event handler
	
	private void OnFunctionalItemBtnPressed(FunctionalItemType itemType){

		FlurryController.LogEvent("Clicked Functional Item Button", "Item Type", itemType.ToString());
		UseFunctionalItems(itemType);
		functionalItemPanel.enable(false);
    }

	private void OnDestroy(){
		removeListeners();
	}
}
