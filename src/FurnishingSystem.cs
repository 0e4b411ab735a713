/*
 * Runs the store's design mode. A catalogue or storage pick becomes a pending object: grid items
 * go on the free cells nearest the grid's middle, and other items take the spot of the prop of the
 * same category. Placed items become the selection when tapped. At most one of _pending and
 * _selected is set, since each handler that sets one clears the other. The panel buttons and the
 * drag act on that one object, and MarketSystem reports sales back through events. init must run
 * before enable or any event, because both read _store.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Design mode: an item picked in the catalogue appears on the first free cells as a pending item,
/// is dragged and rotated on its grid, then bought or taken out of storage; placed items can be
/// moved, rotated, stored or sold. Works only while enabled.
/// </summary>
public class FurnishingSystem : MonoBehaviour {

	/// <summary>
	/// Raised only after a successful catalogue purchase, with the bought item's category and item
	/// index.
	/// </summary>
	public static event Action<string,string> OnFinishBuyItemQuest;

	/// <summary>
	/// Keyed by CategoryData.gridSystemID; init fills "Floor" and "Wall", and an id missing here
	/// leaves the object without a grid.
	/// </summary>
	public Dictionary<string, GridSystem> gridSystems = new Dictionary<string, GridSystem>();

	private Store _store;
	private bool _isEnabled;
	/// <summary>
	/// An item shown but not yet bought or placed; cancelPending destroys it.
	/// </summary>
	private GameObject _pending;
	/// <summary>
	/// Chooses between the Buy and the Place button for the pending item.
	/// </summary>
	private bool _isPendingFromStorage;
	private GameObject _selected;

	/// <summary>
	/// Subscribes to static events, so OnDestroy must unsubscribe each one or a destroyed instance
	/// would still be called.
	/// </summary>
	void Awake() {
		MarketSystem.OnItemSold += onItemSold;
		MarketSystem.OnItemSellingDenied += onItemSellingDenied;
		MarketSystem.OnExpandArea += onExpandArea;
		InventorySystem.OnMarketItemSelected += onMarketItemSelected;
		InventorySystem.OnInventoryStorageSelected += onInventoryStorageSelected;
		InventorySystem.OnInventoryDisplayModeChanged += onInventoryDisplayModeChanged;
		FurnishingItemPanel_Button.OnButtonClicked += onButtonClicked;
		SelectionSystem.OnSetSelected += onSetSelected;
		SelectionSystem.OnDraggingSelectedItem += onDraggingSelectedItem;
	}

	void OnDestroy() {
		MarketSystem.OnItemSold -= onItemSold;
		MarketSystem.OnItemSellingDenied -= onItemSellingDenied;
		MarketSystem.OnExpandArea -= onExpandArea;
		InventorySystem.OnMarketItemSelected -= onMarketItemSelected;
		InventorySystem.OnInventoryStorageSelected -= onInventoryStorageSelected;
		InventorySystem.OnInventoryDisplayModeChanged -= onInventoryDisplayModeChanged;
		FurnishingItemPanel_Button.OnButtonClicked -= onButtonClicked;
		SelectionSystem.OnSetSelected -= onSetSelected;
		SelectionSystem.OnDraggingSelectedItem -= onDraggingSelectedItem;
	}

	/// <summary>
	/// "Floor" covers the store's cells; "Wall" is the row of cells along the back wall (z from 0 to
	/// one cell).
	/// </summary>
	public void init(Store s) {
		_store = s;
		// Both grids start at 1x1 with square cells of Store.GridSize and are sized right away by
		// resizeGrids.
		gridSystems["Floor"] = new GridSystem(Vector3.zero, 1, 1, Store.GridSize, Store.GridSize);
		gridSystems["Wall"] = new GridSystem(Vector3.zero, 1, 1, Store.GridSize, Store.GridSize);
		resizeGrids();
	}

	public void resizeGrids() {
		gridSystems["Floor"].resize(_store.storeData.numRow, _store.storeData.numCols);
		// The wall grid has a single row, so wall items can only shift along x.
		gridSystems["Wall"].resize(1, _store.storeData.numCols);
	}

	/// <summary>
	/// Switching off drops an unbought pending object and forgets the selection, so nothing carries
	/// over to the next session.
	/// </summary>
	public void enable(bool isOn) {
		_isEnabled = isOn;
		_store.showGroundProps(!isOn);
		if (isOn) {
			_store.state = StoreState.Closed;
		} else {
			cancelPending();
			_selected = null;
		}
	}

	public bool isEnabled {
		get { return _isEnabled; }
	}

	public void initGrid(GridObject gridObject, CategoryData categoryData) {
		if (gridSystems.ContainsKey(categoryData.gridSystemID)) {
			gridObject.init(gridSystems[categoryData.gridSystemID]);
		} else {
			// The object keeps no grid, and later moves and placements skip it.
			Debug.LogWarning("No grid system " + categoryData.gridSystemID);
		}
	}

	/// <summary>
	/// Re-measures the object where it stands and takes the cells under it.
	/// </summary>
	public void setToGrid(GameObject go) {
		GridObject gridObject = go.GetComponent<GridObject>();
		if (gridObject && gridObject.gridSystem != null) {
			gridObject.init(gridObject.gridSystem);
			gridObject.gridSystem.setGridObjectToGrids(gridObject);
		}
	}

	public void removeFromGrid(GameObject go) {
		GridObject gridObject = go.GetComponent<GridObject>();
		if (gridObject && gridObject.gridSystem != null) {
			gridObject.gridSystem.removeGridObject(gridObject);
		}
	}

	void onMarketItemSelected(string categoryIndex, string itemIndex) {
		createPending(categoryIndex, itemIndex, false);
	}

	void onInventoryStorageSelected(string categoryIndex, string itemIndex) {
		createPending(categoryIndex, itemIndex, true);
	}

	void createPending(string categoryIndex, string itemIndex, bool fromStorage) {
		if (!_isEnabled) {
			return;
		}
		// Only one pending object exists at a time; the earlier one is destroyed and any selection
		// is dropped.
		cancelPending();
		deselect();

		GameObject go = GameController.Instantiate(categoryIndex, itemIndex);
		if (go == null) {
			return;
		}
		go.transform.parent = _store.transform;

		GridObject gridObject = go.GetComponent<GridObject>();
		if (gridObject) {
			// placeOnFreeGrids returns false when no free spot exists, and the unplaceable preview
			// is destroyed instead of overlapping furniture.
			if (gridObject.gridSystem == null || !gridObject.gridSystem.placeOnFreeGrids(gridObject)) {
				Debug.LogWarning("No free place for " + categoryIndex + "_" + itemIndex);
				Destroy(go);
				return;
			}
		} else {
			// A style item without a grid previews where the item it would replace stands.
			GameObject old = findSameCategoryProp(go);
			if (old) {
				go.transform.position = old.transform.position;
				go.transform.rotation = old.transform.rotation;
			}
		}

		_pending = go;
		_isPendingFromStorage = fromStorage;
		SelectableItem si = go.GetComponentInChildren<SelectableItem>();
		if (si) {
			si.setSelected(true);
		}
		// The second argument is true only for catalogue items.
		InventorySystem.ShowExternalItemPanel(true, !fromStorage, isRotatable(go));
	}

	void cancelPending() {
		if (_pending) {
			// The grid is freed first because Destroy only takes effect at the end of the frame,
			// and the cells would stay held until then.
			removeFromGrid(_pending);
			Destroy(_pending);
			InventorySystem.ShowExternalItemPanel(false);
		}
		_pending = null;
	}

	void deselect() {
		if (_selected) {
			InventorySystem.ShowSelectedItemPanel(false);
		}
		_selected = null;
	}

	/// <summary>
	/// Leaving the half-open book for the full book or closing it drops the unbought item.
	/// </summary>
	void onInventoryDisplayModeChanged(InventoryDisplayMode idm) {
		if (idm != InventoryDisplayMode.HalfDisplay) {
			cancelPending();
			deselect();
		}
	}

	void onSetSelected(SelectableItem item) {
		if (!_isEnabled || item == null) {
			return;
		}
		// A part with belongTo set stands for its owner; findItemRoot then climbs to the object
		// carrying ItemData.
		GameObject go = findItemRoot(item.belongTo ? item.belongTo.transform : item.transform);
		// Tapping the pending or already selected object changes nothing and does not reopen the
		// panel.
		if (go == null || go == _pending || go == _selected) {
			return;
		}
		cancelPending();
		_selected = go;
		InventorySystem.ShowSelectedItemPanel(true, isRotatable(go));
	}

	/// <summary>
	/// The selected or pending item follows the finger over the floor, a whole cell at a time, onto
	/// free cells only.
	/// </summary>
	void onDraggingSelectedItem(SelectableItem item) {
		// Reads only the first real touch; the mouse is not consulted here.
		if (!_isEnabled || item == null || Input.touches.Length == 0 || Camera.main == null) {
			return;
		}
		GameObject go = findItemRoot(item.belongTo ? item.belongTo.transform : item.transform);
		GridObject gridObject = go ? go.GetComponent<GridObject>() : null;
		if (gridObject == null || gridObject.gridSystem == null || (go != _pending && go != _selected)) {
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
		// A ray pointing level or upward never meets the ground plane y = 0.
		if (ray.direction.y >= 0) {
			return;
		}
		// Meets the ray with y = 0 and takes the offset from the item's pivot. With gridWidth 1,
		// shift.x 1.6 gives dc 2, while 0.4 gives 0, so the item moves only once the finger is
		// over half a cell away.
		Vector3 shift = ray.origin - ray.direction * (ray.origin.y / ray.direction.y) - go.transform.position;
		GridSystem gs = gridObject.gridSystem;
		int dc = Mathf.RoundToInt(shift.x / gs.gridWidth);
		int dr = Mathf.RoundToInt(shift.z / gs.gridHeight);
		if (dc != 0 || dr != 0) {
			Vector3 topLeft = gridObject.getTopLeftGridPoint(gridObject.rotationState);
			// moveGridObjectTo refuses blocked or off-grid cells, and the item then stays put.
			gs.moveGridObjectTo(gridObject, gs.getRow(topLeft.z) + dr, gs.getCol(topLeft.x) + dc);
			Store.NameSelectable(go);
		}
	}

	void onButtonClicked(FurishingItemPanel_ButtonType bt) {
		if (!_isEnabled) {
			return;
		}
		// The pending object wins over the selection when both could apply.
		GameObject go = _pending ? _pending : _selected;
		if (go == null) {
			return;
		}
		ItemData itemData = go.GetComponent<ItemData>();

		switch (bt) {
		case FurishingItemPanel_ButtonType.Rotate:
			GridObject gridObject = go.GetComponent<GridObject>();
			if (gridObject && isRotatable(go)) {
				gridObject.rotateAroundPivot(true);
			}
			break;
		case FurishingItemPanel_ButtonType.Buy:
			// Storage items are placed with the Place button, never bought.
			if (go != _pending || _isPendingFromStorage) {
				break;
			}
			if (GameController.BuyItem(go)) {
				placePending();
				GameController.GainExp(MarketSystem.GetItemExpGranted(itemData.categoryIndex, itemData.itemIndex));
				if (OnFinishBuyItemQuest != null) {
					OnFinishBuyItemQuest(itemData.categoryIndex, itemData.itemIndex);
				}
			} else if (MarketSystem.GetBuyPrice(go, CurrencyType.BasicCoin) > 0) {
				// Shows the shortfall: a price of 500 with 320 coins gives 180.
				GameController.ShowManagePanel(GameDialogPanelType.NotEnoughCoinsDialog, MarketSystem.GetBuyPrice(go, CurrencyType.BasicCoin) - GameData.CurrentPlayerData.basicCoins);
			} else {
				GameController.ShowManagePanel(GameDialogPanelType.NotEnoughPremiumCoinsDialog);
			}
			break;
		case FurishingItemPanel_ButtonType.Place:
			// At least one copy must be in storage before it is released.
			if (go != _pending || !_isPendingFromStorage || InventorySystem.NumOfStoredItem(GameData.GetFullItemID(itemData.categoryIndex, itemData.itemIndex)) <= 0) {
				break;
			}
			InventorySystem.ReleaseStoreItem(itemData.categoryIndex, itemData.itemIndex);
			placePending();
			InventorySystem.SaveInventoryItemStoreDatas();
			break;
		case FurishingItemPanel_ButtonType.Store:
			if (go == _selected && InventorySystem.StoreItem(itemData.categoryIndex, itemData.itemIndex)) {
				InventorySystem.SaveInventoryItemStoreDatas();
				removeItem(go);
				InventorySystem.FinishBoughtOrPlaceMarketItem();
			}
			break;
		case FurishingItemPanel_ButtonType.Sell:
			if (go == _selected) {
				// Removal waits for MarketSystem's OnItemSold; a refusal comes back as
				// OnItemSellingDenied.
				MarketSystem.ClickedSellItem(go);
			}
			break;
		}
	}

	/// <summary>
	/// The pending item joins the store; a wall or floor style replaces the one in place, which
	/// goes to storage.
	/// </summary>
	void placePending() {
		GameObject go = _pending;
		// Cleared first so that a later cancelPending cannot destroy the item that was just
		// placed.
		_pending = null;
		if (!go.GetComponent<GridObject>()) {
			GameObject old = findSameCategoryProp(go);
			if (old) {
				ItemData oldData = old.GetComponent<ItemData>();
				// The replaced style goes back to storage, so it is kept rather than lost.
				InventorySystem.StoreItem(oldData.categoryIndex, oldData.itemIndex);
				InventorySystem.SaveInventoryItemStoreDatas();
				GameController.DestroyItem(old);
			}
		}
		GameController.RegisterItem(go);
		SelectionSystem.SetSelectedItem(null);
		InventorySystem.ShowExternalItemPanel(false);
		InventorySystem.FinishBoughtOrPlaceMarketItem();
	}

	void removeItem(GameObject go) {
		// Frees the cells before the deferred destroy, as cancelPending does.
		removeFromGrid(go);
		GameController.DestroyItem(go);
		if (go == _selected) {
			deselect();
		}
		SelectionSystem.SetSelectedItem(null);
	}

	void onItemSold(GameObject go) {
		// Ignores sold objects that are not props of this store.
		if (go && _store.props.Contains(go)) {
			removeItem(go);
		}
	}

	void onItemSellingDenied(GameObject go) {
		if (_selected) {
			InventorySystem.ShowSelectedItemPanel(true, isRotatable(_selected));
		}
	}

	/// <summary>
	/// The sizes come from storeData, so the event's arguments are not needed.
	/// </summary>
	void onExpandArea(int rows, int cols) {
		resizeGrids();
	}

	bool isRotatable(GameObject go) {
		CategoryData cd = GameData.GetCategoryData(go);
		// Needs both the category's flag and a GridObject, since rotation turns the object on its
		// grid.
		return cd != null && cd.isRotatable && go.GetComponent<GridObject>();
	}

	GameObject findSameCategoryProp(GameObject go) {
		// Returns the first other prop sharing the categoryIndex, or null when there is none.
		string categoryIndex = go.GetComponent<ItemData>().categoryIndex;
		foreach (GameObject p in _store.props) {
			if (p && p != go && p.GetComponent<ItemData>().categoryIndex == categoryIndex) {
				return p;
			}
		}
		return null;
	}

	static GameObject findItemRoot(Transform t) {
		// Climbs parents until an object has ItemData, and gives null at the root.
		while (t != null && !t.GetComponent<ItemData>()) {
			t = t.parent;
		}
		return t ? t.gameObject : null;
	}
}
