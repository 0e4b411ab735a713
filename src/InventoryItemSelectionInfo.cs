/*
 * Holds the display parts of one item tile in the inventory book and toggles them: a coin or
 * premium coin icon, a stored-count badge and a level lock background. The book controller fills
 * the text fields and inventoryItemInfo for each visible tile.
 */
using UnityEngine;

public class InventoryItemSelectionInfo : MonoBehaviour {

	public InventoryItemInfo inventoryItemInfo;

	public GameObject coinIcon;
	public GameObject premiumCoinIcon;
	public GameObject storeIcon;
	
	public GameObject lockLvBg;

	public TextMesh itemname;
	public TextMesh itemPrice;
	public TextMesh numOfStored;
	
	public TextMesh unlockLvText;

	public Renderer ItemIcon;

	/// <summary>
	/// Shows exactly one of the two currency icons.
	/// </summary>
	public void displayGameCoins(bool isOn) {
		if (isOn) {
			coinIcon.SetActive(true);
			premiumCoinIcon.SetActive(false);
		} else {
			coinIcon.SetActive(false);
			premiumCoinIcon.SetActive(true);
		}
	}
	/// <summary>
	/// Hides the badge; the count text is written only when isDisplay is true, so here it keeps its
	/// old value.
	/// </summary>
	public void displayStore(bool isDisplay) {
		displayStore(isDisplay, 0);
	}

    public void displayStore(bool isDisplay, int numOfStore) {
		if (isDisplay) {
			storeIcon.SetActive(true);
			numOfStored.text = numOfStore.ToString();
		} else {
            storeIcon.SetActive(false);
		}
	}
	
	public void marketSelectionLock(bool isOn) {
		lockLvBg.SetActive(isOn);
	}
}
