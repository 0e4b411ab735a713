using UnityEngine;

/// <summary>
/// Shows market items of one category per page, with price, stock and level locks.
/// </summary>
public class InventoryBookController : MonoBehaviour {

	public GameObject[] inventoryCategoryPage;
	public GameObject[] inventorySelectionItem;
	public GameObject prevPageBtn;
	public GameObject nextPageBtn;

	public Material categoryPageSelectedMat;
	public Material cateogoryPageUnselectedMat;
	
	#region variable for categoryPageDisplay
	private InventoryPage currentCategoryPage;
	private InventoryPage previousCategoryPage;
	/// <summary>
	/// The category loop and the inventoryCategoryPage array both rely on this count of 9.
	/// </summary>
	private int ownedCategoryPage = 9;			//the number of categories
	#endregion

    public InventoryLimitedItemLock inventoryLimitedItemLock;

	#region variable for turn pageDisplay
	private int currentCategoryOwnPage;	//the number of pages needed to render the current category
	private int currentPage; 			//the current rendering page
	#endregion

	//the list store all relative market item data
	private System.Collections.Generic.List<MarketItemData> currentCategoryMarketItemList;

	void Start () {
		initRef();
	}

	#region init

	private void initRef() {
		inventoryLimitedItemLock.initLimitItemLock(this);
	}

	public void initInventoryBook() {
		initInventoryBook(0, string.Empty);
	}

	public void initInventoryBook(int category, string itemIndex) {
        // Opening the book frees unused assets before new thumbnails load.
        Resources.UnloadUnusedAssets();
		this.gameObject.SetActive(true);

        // With no item index the book opens on page 0; otherwise it opens on the page holding that
        // item.
        if (itemIndex == string.Empty)
        {
            // Setting Table first makes changeCategory see a category change and unload assets.
            currentCategoryPage = InventoryPage.Table;
			changeCategory((InventoryPage)category);
        }
        else
        {
            System.Collections.Generic.List<MarketItemData> matchItemCategory = InventorySystem.CategorizedMarketingItemDatas[((InventoryPage)category).ToString()];
            int tmpPos = 0;
            for (int i = 0; i < matchItemCategory.Count; i++)
            {
                // The last match wins; with no match the book shows page 0.
                if (matchItemCategory[i].itemIndex == itemIndex)
                {
                    tmpPos = i;
                }
                else
                {
                    continue;
                }
            }

            // Integer division, e.g. item 13 with 6 slots is on page 2; Floor changes nothing.
            currentPage =(int) Mathf.Floor(tmpPos/inventorySelectionItem.Length);

			changeCategory((InventoryPage)category, false);
        }

        TutorSystem.ShowGameTips(TipsType.DesignModeExpTips);
    }
	
	public void updateMarketItemBookPage() {
		//caculate the how many page needed to render the item category
		currentCategoryOwnPage = (int)Mathf.Ceil((float)currentCategoryMarketItemList.Count / inventorySelectionItem.Length);
		currentPage = Mathf.Clamp(currentPage, 0, Mathf.Max(currentCategoryOwnPage - 1, 0));

		for (int i = 0; i < inventorySelectionItem.Length; i++) {
			// Slot i shows list entry i + page*slots, and slots past the list end are hidden.
			int itemPointer = i + (currentPage * inventorySelectionItem.Length);

			//whether the pointer reach the maxima of list member, if not close the display 
			if (itemPointer < currentCategoryMarketItemList.Count) {
				inventorySelectionItem[i].SetActive(true);
				InventoryItemSelectionInfo iisi = inventorySelectionItem[i].GetComponent<InventoryItemSelectionInfo>();

				//refer to the corresponding marketItemData
				MarketItemData marketItemData = currentCategoryMarketItemList[itemPointer];

				//declare the InventoryItemInfo in InventoryItemSelectionInfo
				InventoryItemInfo iif = new InventoryItemInfo();
				iif.categoryIndex = marketItemData.categoryIndex;
				iif.itemIndex = marketItemData.itemIndex;
				iif.inventoryItemType = marketItemData.inventoryItemType;
				iisi.inventoryItemInfo = iif;

				//declare the name of item
				iisi.itemname.text = LocalizedTextUtils.WordWrap(
                    GameData.GetItemGenericData(marketItemData.categoryIndex, marketItemData.itemIndex).getLocalizedName("Furniture"), 14);

				//declare the price and correspond currency type
				checkItemPrice(marketItemData, iisi);

				//whether item u got more than one
				checkStore(marketItemData, iisi);

				//design Item Icon
				Texture thumbnail = (Texture)Resources.Load(GameData.GetItemGenericData(marketItemData.categoryIndex, marketItemData.itemIndex).thumbnailPath);
				iisi.ItemIcon.material.mainTexture = thumbnail;

				//check whether the player lv > item lv
                if (GameData.CurrentPlayerData.playerLevel < marketItemData.lvUnlock)
                {
					iisi.marketSelectionLock(true);
                    iisi.unlockLvText.text = LocalizedTextUtils.WordWrap(Language.Get("STORE_UNLOCK_BY") + " " + marketItemData.lvUnlock, 15);
				}else{
					iisi.marketSelectionLock(false);
				}

			}else{
				inventorySelectionItem[i].SetActive(false);
			}
		}//end of For loop

		//check whether the page btn needed to turn on
		checkPage();

	}

	private void checkStore(MarketItemData mid, InventoryItemSelectionInfo iisi) {
        string fullItemID = GameData.GetFullItemID(mid.categoryIndex, mid.itemIndex);
        if (InventorySystem.HaveStoreItem(fullItemID)) {
            iisi.displayStore(true, InventorySystem.InventoryItemStoreDatas[fullItemID]);
        }
        else {
            iisi.displayStore(false);
        }
    }

	private void checkItemPrice(MarketItemData mid, InventoryItemSelectionInfo iisi) {

		//check whether it is using normal coin or premium coin
		int price = 0;
        bool isUsingGameCoin = true;
        // A nonzero coin price wins; premium price is shown only when the coin price is exactly 0.
        if (mid.buyPrice != 0f) {
			isUsingGameCoin = true; 
			price = (int)mid.buyPrice;
		}
		else {
			isUsingGameCoin = false; 
			price = (int)mid.buyPremiumPrice; 
		}

		//assign the using currency
		iisi.displayGameCoins(isUsingGameCoin);

		//assign the price number
		iisi.itemPrice.text = price.ToString();

		//pass the pay price
		iisi.inventoryItemInfo.payPrice = price;
	}
	#endregion

	#region turn page
	public void turnNextPage() {
		int originalPage = currentPage;

		if(currentPage == currentCategoryOwnPage - 1) {
			//do nothing
		}else{
			currentPage ++;
		}

		updateMarketItemBookPage();

		if (originalPage != currentPage) {
			// Freeing assets every second page change limits memory growth from loaded thumbnails.
			if(currentPage % 2 == 0){
				OptimizationUtils.UnloadResourceAssets(260);
			}
		}
	}

	public void turnPrevPage() {
		int originalPage = currentPage;

		if(currentPage > 0){
			currentPage --;
		}else{
			//do nothing
		}

		updateMarketItemBookPage();

		if (originalPage != currentPage) {
			if(currentPage % 2 == 0){
				OptimizationUtils.UnloadResourceAssets(260);
			}
		}
	}

	#endregion

	#region category
	public void backPreviousCategory() {
		changeCategory(previousCategoryPage);
	}

	public void changeCategory(InventoryPage ip) {
		changeCategory(ip, true);
	}

	public void changeCategory(InventoryPage ip, bool needResetPage) {

        // Compares before currentCategoryPage is overwritten on the next line.
        if (ip != currentCategoryPage) {
            Resources.UnloadUnusedAssets();
        }

		currentCategoryPage = ip;

		//when the category is changed check whether the page will be reset
		if(ip!=previousCategoryPage && needResetPage){
			currentPage=0;
		}
				
		//display the corresponding page
		int choserCategory = 0;
		for (int i = 0; i < ownedCategoryPage; i++) {
			Renderer pageR = inventoryCategoryPage[i].GetComponent<Renderer>();

			if (i == (int)ip) {
				pageR.material = categoryPageSelectedMat;
				choserCategory = i;

			} else {
				pageR.material = cateogoryPageUnselectedMat;
			}
		}
		
		// Updated after the page reset test, so backPreviousCategory returns to this same
		// category.
		previousCategoryPage = currentCategoryPage;
			
		currentCategoryMarketItemList = InventorySystem.CategorizedMarketingItemDatas[((InventoryPage)choserCategory).ToString()];
		
		//render the page info
		updateMarketItemBookPage();
			
		//disable the all Textures
		InventorySystem.ChangeMarketItemCategory();

        // if needed, block user.
        checkLimitedItem(ip);

        if (ip == InventoryPage.ProductCreator) {
            TutorSystem.ShowGameTips(TipsType.ProductCreatorTips);
		}
	}

    private void checkLimitedItem(InventoryPage ip) {
        if (ip == InventoryPage.ProductCreator) {
            // At the game-wide cap the blocker hides the buy button; below it, using all owned
            // slots offers a purchase.
            if (this.currentSceneUsedSlot() != MarketSystem.ProductCreatorLimit) {
                if (this.currentSceneUsedSlot() >= this.playerCurrentOwnSlot()) {
                    inventoryLimitedItemLock.reachMaxNumOfAppOfPlayerLv(ip, checkNextLvUnlockSlot());
                }else {
                    inventoryLimitedItemLock.switchOffBlocker();
                }
            }else {
                inventoryLimitedItemLock.reachMaxNumOfAppOfGame();
            }
        }else {
            // switch off the blocker
            inventoryLimitedItemLock.switchOffBlocker();
        }
    }

    private int checkNextLvUnlockSlot() {
        int nextLv = 1;

        int playerLevel = GameData.CurrentPlayerData.playerLevel;
        int playerMaxSlot = GameData.CurrentPlayerData.ownProductCreatorSlot;

        // The table is keyed by level from 0, so its last level is Count - 1 (as in MarketSystem).
        if (playerMaxSlot != 
            MarketSystem.UnlockSlotReqDatas[MarketSystem.UnlockSlotReqDatas.Count - 1].UnlockProductCreator) {

            // Searches upward from the current level for the first level that grants one more
            // slot, falling back to 1.
            for (int i = playerLevel; i < MarketSystem.UnlockSlotReqDatas.Count; i++) {
                 if (MarketSystem.UnlockSlotReqDatas[i].UnlockProductCreator == (playerMaxSlot + 1)) {
                    nextLv = i;
                    break;
                }
            }
        }

        return nextLv;
    }

    private int playerCurrentOwnSlot() {
        int currentMaxSlot = GameData.CurrentPlayerData.ownProductCreatorSlot;
        return currentMaxSlot;
    }

    private int currentSceneUsedSlot() {
        int currentSceneSlot = Store.GetNumActiveProductCreators();
        return currentSceneSlot;
    }

	#region page control
	private void checkPage() {
		// With 0 pages (empty category) the current page 0 is not count - 1, so the next button
		// stays shown.
		if (currentPage == currentCategoryOwnPage - 1) {
			nextPageBtn.SetActive(false);
		} else {
			nextPageBtn.SetActive(true);
		}
		
		if (currentPage > 0) {
			prevPageBtn.SetActive(true);
		} else {
			prevPageBtn.SetActive(false);
		}
	}
	#endregion

	//select item from the selectability  in inventory book
	public void selectedMarketItem(InventoryItemInfo iif) {
		//basically the type of show the name of InventoryItem on screen
		if (iif.inventoryItemType == InventoryItemType.Normal || iif.inventoryItemType == InventoryItemType.HostTable) {
				//call the InventorySystem to pick up the item
			InventorySystem.SelectedMarketItem(iif.categoryIndex, iif.itemIndex);
		} else if (iif.inventoryItemType ==InventoryItemType.ExchangeCurrency) {//if select the item asked to payMoney
			GameController.ConvertCoins(iif.payPrice);
		} else if (iif.inventoryItemType == InventoryItemType.ExpandArea) { //if select the item asked to ExpandArea
            //confirm that player want to expand the store AREA
			MarketSystem.ConfirmExpandArea(iif.categoryIndex, iif.itemIndex);
		}
	}
	#endregion

	#region Inventory Button Selection
	public void clickedInventoryBtn(InventoryBtnType ibt) {
		switch (ibt) {
		case InventoryBtnType.Close:
			AudioController.PlayOneShot(AudioType.Button);
			AudioController.PlayOneShot(2);
			closeInventoryScreen();
			break;
		case InventoryBtnType.NextPage:
			AudioController.PlayOneShot(4);
			turnNextPage();
			break;
		case InventoryBtnType.PreviousPage:
			AudioController.PlayOneShot(4);
			turnPrevPage();
			break;
		}
	}

	public void closeInventoryScreen() {
		InventorySystem.CloseMarketInventory();
		OptimizationUtils.UnloadResourceAssets(260);
	}
	#endregion

	#region Back the the market scene via esc key
	void LateUpdate() {
		//for android Back Event
		if (Input.GetKeyUp (KeyCode.Escape)
				&& GameController.State == GameState.InInventory
				&& !(GameController.IsPanelOpened (GameDialogPanelType.MsgDialog2))
				&& !(GameController.IsPanelOpened (GameDialogPanelType.MsgDialog))
				&& !(GameController.IsPanelOpened (GameDialogPanelType.NotificationPanel))
				&& !(GameController.IsPanelOpened (GameDialogPanelType.OfflineEarning))
				&& !(GameController.IsPanelOpened (GameDialogPanelType.QuestCompleteDialog))) {
			clickedInventoryBtn(InventoryBtnType.Close);
		}

	}
	#endregion
}
