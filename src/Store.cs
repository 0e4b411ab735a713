/*
 * Runs one shop scene. Awake loads StoreData and wires up the door, VIP, furnishing and
 * customer-generator components. Start then rebuilds the saved props and calls processPropsData,
 * which links chairs to tables and asks the door which seats are reachable. The door's reply,
 * initialFacilityPathCheckCompleted, fills availableChairs, decides canOpenStore, moves the state
 * to Running and may start customer generation. _parkedProps ties the saved item indices to live
 * objects, so saved counter stocks and cooking jobs stay with their item when the layout is
 * rewritten. The file also holds the serializable StoreData, an on-screen debug panel and
 * editor-only helper components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

using SimpleAI;
using SimpleAI.Behaviours;
using SimpleAI.Configs;
using SimpleAI.Navigation;


/// <summary>
/// One shop: its floor grid, the props built from StoreData, seats, customers and their payment.
/// Cell (col,row) of the floor is centred at ((col+0.5)*GridSize, 0, (row+0.5)*GridSize).
/// </summary>
public class Store : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only if it still points to this store. The static
	/// helpers return early or return zero when it is null.
	/// </summary>
	public static Store CurrentStore;
	/// <summary>
	/// World units per cell. It converts cell counts to width and height, and positions back to
	/// cells in NameSelectable.
	/// </summary>
	public static float GridSize = 1;
	/// <summary>
	/// Area in cells of the smallest store (9 rows by 7 columns).
	/// </summary>
	public static float MinArea = 63;
	public static string SaveFileName = "storeData_versioned.xml";
	public static string DefaultStoreDataPath = "XML/DefaultStoreData";

	public static event Action OnAllPropsGenerated;
	public static event Action InitialPathCheckCompleted;

	public StoreData storeData;
	/// <summary>
	/// Moves from Init through InitialFacilityPathCheck and PrepareStaffs to Running during a
	/// layout rebuild. destroy sets it to Closed.
	/// </summary>
	public StoreState state = StoreState.Init;
	public float width, height;
	public bool areAllPropsGenerated, canOpenStore;
	/// <summary>
	/// The free, reachable seats counted after the last path check. tryAddCustomer uses it as the
	/// seat part of the customer cap.
	/// </summary>
	public int initialNumAvailableChairs;

	public Door door;
	public VIPSystem vipSystem;
	public FurnishingSystem furnishingSystem;
	public CustomerGenerator customerGenerator;
	public GameObject groundProps;

	public string customerPrefabPath = "prefabs/customers/customer_0";
	public float minCustomersPerMin = 3, maxCustomersPerMin = 12, popularityForMaxCustomers = 1000;
	public float popularityPerPaidDish = 1;
	/// <summary>
	/// Customers allowed beyond the seats. With 4 seats, tryAddCustomer admits at most 7 customers.
	/// </summary>
	public int maxNumWaitingCustomers = 3;
	public float doorCloseDelay = 1.5f;

	// Effects of the VIPs in the store; 1 when there is none.
	public float customerGenerationFreqMultiplier = 1, customerUseProductTimeMutliplier = 1, productPoolQuantityMultiplier = 1;

	public List<Customer> customers = new List<Customer>();
	public List<GameObject> props = new List<GameObject>();
	public List<Chair> chairs = new List<Chair>();
	public List<Chair> availableChairs = new List<Chair>();
	public List<Table> tables = new List<Table>();
	public List<HostTable> hostTables = new List<HostTable>();
	public List<ProductCreator> productCreators = new List<ProductCreator>();
	public List<ProductCounter> productCounters = new List<ProductCounter>();
	public HostTable activeHostTable;

	// The props in the order of storeData.parkingItemDatas, which parkingItemIndex refers to.
	private List<GameObject> _parkedProps = new List<GameObject>();

	// Customers numbered as they come in; the last payment, for the payer's log line.
	private int _numCustomersCome, _lastPaidCoins;
	/// <summary>
	/// Static, so it outlives a scene reload and offline earnings are redeemed only once per run of
	/// the app.
	/// </summary>
	private static bool _OfflineEarningRedeemed;

	void Awake() {
		CurrentStore = this;
		// Without game data nothing is loaded or wired, and Start also returns early.
		if (!GameData.IsInited) {
			return;
		}
		// Must run before updateSize, which reads the row and column counts from storeData.
		loadStoreData();
		updateSize();

		if (!door) {
			door = GetComponentInChildren<Door>();
		}
		// The door must exist by now, because it is used without a null check from here on.
		door.store = this;
		if (!vipSystem) {
			vipSystem = GetComponent<VIPSystem>();
		}
		if (!furnishingSystem) {
			furnishingSystem = GetComponent<FurnishingSystem>() ? GetComponent<FurnishingSystem>() : gameObject.AddComponent<FurnishingSystem>();
		}
		// Initialized here so that genProps in Start can already place items on the grid.
		furnishingSystem.init(this);
		if (!customerGenerator) {
			customerGenerator = GetComponent<CustomerGenerator>() ? GetComponent<CustomerGenerator>() : gameObject.AddComponent<CustomerGenerator>();
		}
		customerGenerator.store = this;

		// Handlers on static events keep this store reachable, so OnDestroy removes each one
		// again.
		Customer.OnCustomerFoundASeat += onCustomerFoundASeat;
		Customer.OnCustomerPaid += onCustomerPaid;
		Customer.OnCustomerLeftDueToNotEnoughSeats += onCustomerLeftDueToNotEnoughSeats;
		Customer.OnCustomerLeftDueToNotEnoughStaffs += onCustomerLeftDueToNotEnoughStaffs;
	}

	void Start() {
		if (!GameData.IsInited) {
			return;
		}
		// genProps fills _parkedProps first, because processPropsData remaps the saved indices
		// against it.
		genProps();
		processPropsData();
	}

	void OnDestroy() {
		if (CurrentStore == this) {
			CurrentStore = null;
		}
		Customer.OnCustomerFoundASeat -= onCustomerFoundASeat;
		Customer.OnCustomerPaid -= onCustomerPaid;
		Customer.OnCustomerLeftDueToNotEnoughSeats -= onCustomerLeftDueToNotEnoughSeats;
		Customer.OnCustomerLeftDueToNotEnoughStaffs -= onCustomerLeftDueToNotEnoughStaffs;
	}

	#region data
	/// <summary>
	/// The versioned save first, then the legacy file; a first run writes the default layout, a
	/// damaged save is replaced by it and marked dirty.
	/// </summary>
	void loadStoreData() {
		string root = CrossPlatformManager.DocumentRoot();
		// A legacy file is only read here, and it is written back under the versioned name on the
		// next save. A first run writes the default layout straight away.
		if (File.Exists(root + SaveFileName)) {
			storeData = ServerSyncController.GetInstanceFromVersionedSave<StoreData>(SaveFileName);
		} else if (!File.Exists(root + "storeData.xml")) {
			storeData = GetDefaultStoreData();
			GameSerializer.SerializeObject(storeData, root + SaveFileName, true);
		} else {
			storeData = GameSerializer.DeserializeObject<StoreData>(root + "storeData.xml", true, true);
		}

		// Covers both a failed versioned load and a failed legacy read.
		if (storeData == null) {
			GameData.IsCriticalDataCorrupted = true;
			ServerSyncController.MarkVersionedSaveAsDirty(SaveFileName);
			storeData = GetDefaultStoreData();
			FlurryController.LogEvent("Data Recovery", "Data Type", "Store Data");
			Debug.LogWarning("Data Recovery: Store Data");
		}
	}

	public static StoreData GetDefaultStoreData() {
		TextAsset ta = Resources.Load(DefaultStoreDataPath) as TextAsset;
		// A missing resource gives a blank StoreData with the 9 by 7 defaults and no items.
		if (ta == null) {
			Debug.LogWarning("No default store data: " + DefaultStoreDataPath);
			return new StoreData();
		}
		return GameSerializer.DeserializeObject2<StoreData>(ta.text);
	}

	void updateSize() {
		// With GridSize 1, a 9-row, 7-column store is 7 wide on x and 9 deep on z.
		width = storeData.numCols * GridSize;
		height = storeData.numRow * GridSize;
	}

	/// <summary>
	/// props: the placed items; lifeCycles and pools: the cooking jobs and counter stocks, read
	/// from the product creators and counters.
	/// </summary>
	public static void SaveCurrentStoreData(bool saveProps, bool saveLifeCycles, bool savePools) {
		Store s = CurrentStore;
		if (s == null || s.storeData == null) {
			return;
		}
		// Props are saved first because the other two lists take their indices from _parkedProps,
		// which that call rebuilds.
		if (saveProps) {
			s.updateParkingItemDatas();
		}
		if (saveLifeCycles) {
			s.updateLifeCycleDatas();
		}
		if (savePools) {
			s.updatePoolDatas();
		}
		// The file is written even when every flag is false, which is how expandArea persists only
		// the new size.
		GameSerializer.SerializeObject(s.storeData, CrossPlatformManager.DocumentRoot() + SaveFileName, true);
	}

	public static void DeleteStoreData() {
		deleteFile("storeData.xml");
	}

	public static void DeleteVersionedStoreData() {
		deleteFile(SaveFileName);
	}

	static void deleteFile(string fileName) {
		string path = CrossPlatformManager.DocumentRoot() + fileName;
		if (File.Exists(path)) {
			File.Delete(path);
		}
	}

	/// <summary>
	/// Rebuilds the placed items' list from the props; saved stocks and jobs follow their item to
	/// its new index, or are dropped with it.
	/// </summary>
	void updateParkingItemDatas() {
		// Drops destroyed items, which Unity compares equal to null.
		props.RemoveAll(p => p == null);
		List<GameObject> parked = new List<GameObject>(props);

		// Loops over a copy because entries are removed along the way. For example, with old items
		// [A,B,C] where B was destroyed, a stock saved at index 2 (C) moves to 1, and one saved at
		// index 1 (B) is dropped.
		foreach (ProductPoolData d in storeData.productPoolDatas.ToArray()) {
			d.parkingItemIndex = newParkingIndex(d.parkingItemIndex, parked);
			if (d.parkingItemIndex < 0) {
				storeData.productPoolDatas.Remove(d);
			}
		}
		foreach (ProductLifeCycleData d in storeData.productLifeCycleDatas.ToArray()) {
			d.parkingItemIndex = newParkingIndex(d.parkingItemIndex, parked);
			if (d.parkingItemIndex < 0) {
				storeData.productLifeCycleDatas.Remove(d);
			}
		}

		storeData.parkingItemDatas = new List<ParkingItemData>();
		foreach (GameObject go in parked) {
			ItemData itemData = go.GetComponent<ItemData>();
			ParkingItemData pid = new ParkingItemData();
			pid.categoryIndex = itemData.categoryIndex;
			pid.itemIndex = itemData.itemIndex;
			pid.position = go.transform.position;
			// Snaps the yaw to quarter turns: 270 degrees gives 3, and 359 degrees rounds to 4,
			// which wraps to 0.
			pid.rotationState = Mathf.RoundToInt(go.transform.eulerAngles.y / 90) % 4;
			storeData.parkingItemDatas.Add(pid);
		}
		// Replaced only after the remapping, which still needed the old indices.
		_parkedProps = parked;
	}

	int newParkingIndex(int oldIndex, List<GameObject> parked) {
		// Gives -1 for an out-of-range index or a destroyed object. IndexOf also gives -1 for an
		// object no longer in props.
		if (oldIndex < 0 || oldIndex >= _parkedProps.Count || !_parkedProps[oldIndex]) {
			return -1;
		}
		return parked.IndexOf(_parkedProps[oldIndex]);
	}

	void updateLifeCycleDatas() {
		storeData.productLifeCycleDatas = new List<ProductLifeCycleData>();
		foreach (ProductCreator pc in productCreators) {
			// Creators not in _parkedProps, and creators without a running job, are left out of
			// the save.
			int i = _parkedProps.IndexOf(pc.gameObject);
			ProductLifeCycle plc = pc.productLifeCycle;
			if (i < 0 || plc == null) {
				continue;
			}
			ProductLifeCycleData d = new ProductLifeCycleData();
			d.parkingItemIndex = i;
			d.categoryIndex = plc.getItemData().categoryIndex;
			d.itemIndex = plc.getItemData().itemIndex;
			d.state = plc.state;
			d.completePreparationDateTime = plc.completePreparationDateTime;
			d.numInteractiveProgress = plc.getNumInteractiveProgress();
			storeData.productLifeCycleDatas.Add(d);
		}
	}

	void updatePoolDatas() {
		storeData.productPoolDatas = new List<ProductPoolData>();
		foreach (ProductCounter pc in productCounters) {
			int i = _parkedProps.IndexOf(pc.gameObject);
			if (i < 0 || pc.productPool == null || pc.productPool.product == null) {
				continue;
			}
			ProductPoolData d = new ProductPoolData();
			d.parkingItemIndex = i;
			d.categoryIndex = pc.productPool.product.productLifeCycleCategoryIndex;
			d.itemIndex = pc.productPool.product.productLifeCycleItemIndex;
			d.quantity = pc.productPool.quantity;
			storeData.productPoolDatas.Add(d);
		}
	}
	#endregion

	#region props
	/// <summary>
	/// Makes every saved item where it was left, then hands the saved stocks and cooking jobs to
	/// their counters and creators.
	/// </summary>
	void genProps() {
		// Kept the same length as parkingItemDatas, so slot i matches saved index i even when an
		// item fails to build.
		GameObject[] made = new GameObject[storeData.parkingItemDatas.Count];
		for (int i = 0; i < made.Length; i++) {
			ParkingItemData pid = storeData.parkingItemDatas[i];
			made[i] = GameController.Instantiate(pid.categoryIndex, pid.itemIndex);
			if (made[i] == null) {
				Debug.LogWarning("Cannot make item " + pid.categoryIndex + "_" + pid.itemIndex);
				continue;
			}
			// Rotation and position are set before setToGrid, which places the item by both.
			made[i].transform.eulerAngles = new Vector3(0, pid.rotationState * 90, 0);
			made[i].transform.position = pid.position;
			furnishingSystem.setToGrid(made[i]);
			registerItem(made[i], pid.categoryIndex);
		}
		// Failed slots stay null in the list, so the saved stock and job indices still line up.
		_parkedProps = new List<GameObject>(made);

		foreach (ProductPoolData d in storeData.productPoolDatas) {
			// An entry whose item is missing or lacks the component is skipped. It stays in
			// storeData until the next prop save, where newParkingIndex drops it.
			ProductCounter pc = parkedComponent<ProductCounter>(d.parkingItemIndex);
			if (pc) {
				pc.restorePool(d);
			}
		}
		foreach (ProductLifeCycleData d in storeData.productLifeCycleDatas) {
			ProductCreator pc = parkedComponent<ProductCreator>(d.parkingItemIndex);
			if (pc) {
				pc.restoreLifeCycle(d);
			}
		}
	}

	T parkedComponent<T>(int i) where T : Component {
		return (i >= 0 && i < _parkedProps.Count && _parkedProps[i]) ? _parkedProps[i].GetComponent<T>() : null;
	}

	public void registerItem(GameObject go, string categoryIndex) {
		// Registering the same object twice would add its components to every list again.
		if (props.Contains(go)) {
			return;
		}
		props.Add(go);
		go.transform.parent = transform;
		addComponentTo(chairs, go);
		addComponentTo(tables, go);
		addComponentTo(hostTables, go);
		addComponentTo(productCreators, go);
		addComponentTo(productCounters, go);
		NameSelectable(go);
	}

	/// <summary>
	/// The item's touchable part is named after the item and the floor cell under it, e.g. "0_0@3_4"
	/// for item 0_0 in column 3, row 4.
	/// </summary>
	public static void NameSelectable(GameObject go) {
		SelectableItem si = go.GetComponentInChildren<SelectableItem>(true);
		ItemData d = go.GetComponent<ItemData>();
		if (si && d) {
			// Floors the world position to cell numbers. An item centred at x 3.5, z 4.5 with
			// GridSize 1 lands in column 3, row 4.
			si.name = d.categoryIndex + "_" + d.itemIndex + "@" + Mathf.FloorToInt(go.transform.position.x / GridSize) + "_" + Mathf.FloorToInt(go.transform.position.z / GridSize);
		}
	}

	static void addComponentTo<T>(List<T> list, GameObject go) where T : Component {
		T c = go.GetComponent<T>();
		if (c) {
			list.Add(c);
		}
	}

	public void unregisterItem(GameObject go, string categoryIndex) {
		// For a component the item lacks, GetComponent gives null and that Remove finds nothing.
		// The grid and the active host table are cleared along with the lists.
		props.Remove(go);
		furnishingSystem.removeFromGrid(go);
		chairs.Remove(go.GetComponent<Chair>());
		availableChairs.Remove(go.GetComponent<Chair>());
		tables.Remove(go.GetComponent<Table>());
		hostTables.Remove(go.GetComponent<HostTable>());
		productCreators.Remove(go.GetComponent<ProductCreator>());
		productCounters.Remove(go.GetComponent<ProductCounter>());
		if (activeHostTable && activeHostTable.gameObject == go) {
			activeHostTable = null;
		}
	}

	/// <summary>
	/// Takes the placed items as they stand: records them in storeData, links chairs to the tables
	/// in front of them, then checks from the door which seats and host tables can be reached.
	/// </summary>
	public void processPropsData() {
		state = StoreState.Init;
		// Brings storeData and _parkedProps in line with the props as they are now before anything
		// else uses them.
		updateParkingItemDatas();

		foreach (Table t in tables) {
			t.init();
		}
		foreach (Chair c in chairs) {
			// Cleared before re-linking, so a chair whose table moved or was removed does not keep
			// the old link.
			c.belongTo = null;
			c.checkAndSetBelongTo();
		}

		areAllPropsGenerated = true;
		if (OnAllPropsGenerated != null) {
			OnAllPropsGenerated();
		}

		state = StoreState.InitialFacilityPathCheck;
		// Only host tables and chairs linked to a table have their paths checked. Unlinked chairs
		// can never be counted as available.
		List<Enterable> enterables = new List<Enterable>();
		foreach (HostTable h in hostTables) {
			enterables.Add(h);
		}
		foreach (Chair c in chairs) {
			if (c.belongTo) {
				enterables.Add(c);
			}
		}
		// The answer arrives through initialFacilityPathCheckCompleted.
		door.checkIsPathClearTo(enterables);
	}

	/// <summary>
	/// Door's answer to the path check: the store opens when a host table and a seat can be
	/// reached from the door.
	/// </summary>
	public void initialFacilityPathCheckCompleted(bool anyPathChecked) {
		activeHostTable = null;
		// The active host table is the first one in list order that has a reachable entrance
		// point.
		foreach (HostTable h in hostTables) {
			h.init();
			h.closestAvailableEntrancePointToDoor = closestEntrancePoint(h.availableEntrancePoints, door.transform);
			if (activeHostTable == null && h.closestAvailableEntrancePointToDoor) {
				activeHostTable = h;
			}
		}

		// Rebuilt from scratch, leaving out occupied seats and any seat isChairUsable rejects.
		availableChairs = new List<Chair>();
		foreach (Chair c in chairs) {
			c.init(door.transform);
			if (!c.isOccupied && isChairUsable(c)) {
				availableChairs.Add(c);
			}
		}
		initialNumAvailableChairs = availableChairs.Count;
		// All three conditions must hold. A reachable host table with 5 free seats still stays
		// closed if anyPathChecked is false.
		canOpenStore = anyPathChecked && activeHostTable != null && initialNumAvailableChairs > 0;

		// Listeners of InitialPathCheckCompleted see the PrepareStaffs state, and Running is set
		// only after they return.
		state = StoreState.PrepareStaffs;
		if (InitialPathCheckCompleted != null) {
			InitialPathCheckCompleted();
		}
		state = StoreState.Running;
		// Back after time away: the offline earnings, once a run of the app, when the store first opens.
		if (!_OfflineEarningRedeemed) {
			_OfflineEarningRedeemed = true;
			GameController.RedeemOfflineEarning();
		}

		if (!canOpenStore) {
			TutorSystem.ShowGameTips(TipsType.StoreIsClosed);
		}
		// Customers only start coming once every tutorial is finished.
		if (TutorSystem.FinishedAllTutor()) {
			StartGenCustomer();
		}
	}

	static EntrancePoint closestEntrancePoint(List<EntrancePoint> points, Transform t) {
		EntrancePoint closest = null;
		// Returns null for an empty list. Because the comparison is strict, the earlier point wins
		// a tie.
		float min = float.PositiveInfinity;
		foreach (EntrancePoint ep in points) {
			// The squared distance orders the points the same way as the true distance, without a
			// square root.
			float d = (ep.transform.position - t.position).sqrMagnitude;
			if (d < min) {
				min = d;
				closest = ep;
			}
		}
		return closest;
	}

	bool isChairUsable(Chair c) {
		// A seat must still be registered, be linked to a table and have a reachable entrance
		// point.
		return chairs.Contains(c) && c.belongTo && c.closestAvailableEntrancePointToDoor;
	}

	/// <summary>
	/// Grows the floor by the same number of rows (towards +z) and columns (towards +x).
	/// </summary>
	public void expandArea(int extraRows) {
		// Rows and columns grow by the same amount: a 9 by 7 floor with 2 extra becomes 11 by 9.
		storeData.numRow += extraRows;
		storeData.numCols += extraRows;
		updateSize();
		furnishingSystem.resizeGrids();
		SaveCurrentStoreData(false, false, false);
		// Outside furnishing mode, the seats and paths are rebuilt at once. In furnishing mode,
		// this method does not rebuild them.
		if (!furnishingSystem.isEnabled) {
			processPropsData();
		}
	}

	public void showGroundProps(bool b) {
		if (groundProps) {
			groundProps.SetActive(b);
		}
	}

	/// <summary>
	/// Ends the store's activity before the game's data is reset and the scene reloaded.
	/// </summary>
	public void destroy() {
		// The generator is stopped first, so no new customer arrives while the others are being
		// removed.
		customerGenerator.stopGenerateRoutine();
		removeAllCustomers();
		clearAllTables();
		state = StoreState.Closed;
	}

	public static int GetNumParkingItems(string categoryIndex, string itemIndex) {
		int n = 0;
		if (CurrentStore) {
			foreach (GameObject go in CurrentStore.props) {
				// Destroyed entries in props are skipped rather than dereferenced.
				ItemData d = go ? go.GetComponent<ItemData>() : null;
				if (d && d.categoryIndex == categoryIndex && d.itemIndex == itemIndex) {
					n++;
				}
			}
		}
		return n;
	}

	public static int GetNumActiveProductCreators() {
		return CurrentStore ? CurrentStore.productCreators.Count : 0;
	}
	#endregion

	#region customers
	/// <summary>
	/// Customers a minute: from minCustomersPerMin at no popularity up to maxCustomersPerMin at
	/// popularityForMaxCustomers.
	/// </summary>
	public float getCustomerGenerationPerMin(float popularity) {
		// Lerp clamps its factor to 0..1. With 3, 12 and 1000, popularity 500 gives 7.5 a minute,
		// and anything at or above 1000 gives 12.
		return Mathf.Lerp(minCustomersPerMin, maxCustomersPerMin, popularity / popularityForMaxCustomers);
	}

	public void StartGenCustomer() {
		customerGenerator.startGenerateRoutine();
	}

	/// <summary>
	/// The generator's call: nobody comes while the store is closed, the door is blocked or every
	/// seat and waiting place is taken.
	/// </summary>
	public void tryAddCustomer() {
		if (state != StoreState.Running) {
			return;
		}
		if (!canOpenStore) {
			TutorSystem.ShowGameTips(TipsType.StoreIsClosed);
			return;
		}
		// With 4 initial seats and 3 waiting places, no one new comes once 7 customers are inside.
		// A door check that fails also turns them away.
		if (customers.Count >= initialNumAvailableChairs + maxNumWaitingCustomers || !door.checkEnterable()) {
			return;
		}
		// The no-product tip is only shown, and the customer still comes in.
		if (nonEmptyProductCounters.Count == 0) {
			TutorSystem.ShowGameTips(TipsType.NoProduct);
		}
		addCustomer();
	}

	/// <summary>
	/// A customer walks in at the door; when the VIP system allows, it is a VIP whose effect lasts
	/// until it leaves.
	/// </summary>
	public void addCustomer() {
		// State is not checked here, so a direct call, as the debug panel makes while the store is
		// Running, skips tryAddCustomer's other limits.
		if (!canOpenStore) {
			return;
		}
		VIPData vd = null;
		if (vipSystem && vipSystem.canGenerateVIP()) {
			vd = VIPSystem.GetRandomVIPData(GameData.CurrentPlayerData.playerLevel);
		}
		// A missing VIP asset, or no VIP at all, falls back to the regular customer prefab.
		GameObject prefab = vd != null ? Resources.Load("prefabs/" + vd.assetPath) as GameObject : null;
		if (prefab == null) {
			prefab = Resources.Load(customerPrefabPath) as GameObject;
		}
		if (prefab == null) {
			return;
		}

		Transform enterPoint = door.enterPoint.transform;
		GameObject go = Instantiate(prefab, enterPoint.position, enterPoint.rotation) as GameObject;
		Customer c = go.GetComponent<Customer>();
		c.pathAgent.m_pathManager = GameController.PathManager;
		// The count is incremented before use, so the first customer is named with #1.
		go.name = prefab.name + "#" + (++_numCustomersCome);
		Debug.Log(go.name + " comes in at the door" + (vd != null ? " (VIP " + vd.vipName + ")" : ""));
		customers.Add(c);
		c.setVIPData(vd);
		c.init(this);

		// The multipliers are recomputed with the new VIP, then every current customer's use time
		// is scaled by the product multiplier.
		if (vd != null) {
			vipSystem.genVIP(go.transform, vd);
			updateVIPEffects();
			foreach (Customer other in customers) {
				other.scaleUseProductTime(customerUseProductTimeMutliplier);
			}
		}
		openAndCloseDoor();
	}

	/// <summary>
	/// Sends away the latest customer.
	/// </summary>
	public void removeCustomer() {
		if (customers.Count > 0) {
			// The latest customer is the last one in the list.
			removeCustomer(customers[customers.Count - 1]);
		}
	}

	public void removeCustomer(Customer c) {
		// Removed from the list before the null check, so a destroyed customer still leaves the
		// list.
		customers.Remove(c);
		if (c) {
			Debug.Log(c.name + " goes out through the door");
			if (c.vipData != null) {
				cancelVIPEffect(c.vipData);
			}
			c.enabled = false;
			c.destroy();
		}
	}

	public void removeAllCustomers() {
		// Loops over a copy because removeCustomer edits the list.
		foreach (Customer c in customers.ToArray()) {
			removeCustomer(c);
		}
	}

	public void cancelVIPEffect(VIPData vd) {
		// Cancelling a VIP that is no longer in effect does nothing, so a second cancel is
		// harmless.
		if (!VIPSystem.CurrentVIPDatasInEffect.Contains(vd)) {
			return;
		}
		vipSystem.removeVIP(vd);
		updateVIPEffects();
	}

	void updateVIPEffects() {
		// Each multiplier resets to 1 and then becomes the product over the active VIPs: 1.5 and 2
		// give 3.
		customerGenerationFreqMultiplier = customerUseProductTimeMutliplier = productPoolQuantityMultiplier = 1;
		foreach (VIPData d in VIPSystem.CurrentVIPDatasInEffect) {
			customerGenerationFreqMultiplier *= d.customerGenerationFreqMultiplier;
			customerUseProductTimeMutliplier *= d.customerUseProductTimeMutliplier;
			productPoolQuantityMultiplier *= d.productPoolQuantityMultiplier;
		}
	}

	void onCustomerFoundASeat(Customer c) {
		Debug.Log(c.name + " is shown to a seat");
	}

	void onCustomerPaid(Customer c) {
		// The amount logged is whatever earnProductGainFromTable computed last.
		Debug.Log(c.name + " pays " + _lastPaidCoins + " coins");
	}

	void onCustomerLeftDueToNotEnoughSeats(Customer c) {
		Debug.Log(c.name + " leaves: no free seat");
	}

	void onCustomerLeftDueToNotEnoughStaffs(Customer c) {
		Debug.Log(c.name + " leaves: no staff to serve");
	}
	#endregion

	#region seats
	public Chair getRandomAvailableChair() {
		// The integer Random.Range excludes its upper bound, so any index can be picked. The
		// result is null when no seat is free.
		return availableChairs.Count > 0 ? availableChairs[UnityEngine.Random.Range(0, availableChairs.Count)] : null;
	}

	public void setChairOccupied(Chair c, bool b) {
		if (c == null) {
			return;
		}
		c.isOccupied = b;
		// Removing before the conditional add keeps the list free of duplicates. A freed seat only
		// returns if it is still usable.
		availableChairs.Remove(c);
		if (!b && isChairUsable(c)) {
			availableChairs.Add(c);
		}
	}

	public EntrancePoint closestAvailableHostTableEntrancePoint {
		get { return activeHostTable ? activeHostTable.closestAvailableEntrancePointToDoor : null; }
	}

	public void openAndCloseDoor() {
		door.open();
		door.closeAfter(doorCloseDelay);
	}

	public void closeDoorNow() {
		door.closeAfter(0);
	}
	#endregion

	#region products
	/// <summary>
	/// Counters with something left, gathered on each read.
	/// </summary>
	public List<ProductCounter> nonEmptyProductCounters {
		get {
			// A fresh list on each read, so callers can shrink it, as consumeRandomProductsEvenly
			// does, without touching productCounters.
			List<ProductCounter> list = new List<ProductCounter>();
			foreach (ProductCounter pc in productCounters) {
				if (pc && pc.productPool != null && pc.productPool.quantity > 0) {
					list.Add(pc);
				}
			}
			return list;
		}
	}

	public void putProductOnTable(Table t, Product p) {
		t.putObjectOnTable(p);
	}

	public void removeProductFromTable(Table t) {
		t.removeObjectFromTable();
	}

	public void clearAllTables() {
		foreach (Table t in tables) {
			if (t) {
				t.removeObjectFromTable();
			}
		}
	}

	/// <summary>
	/// The dish's price plus the tips, and popularity for a served customer.
	/// </summary>
	public void earnProductGainFromTable(Table t, int tips) {
		Product p = t.objectServed as Product;
		// Nothing is paid when the table holds no Product.
		if (p == null) {
			return;
		}
		ProductGenericData pgd = ProductSystem.GetProductGenericData(p.productLifeCycleCategoryIndex, p.productLifeCycleItemIndex);
		// A dish worth 12.6 rounds to 13, and 2 tips make 15. Without product data, only the tips
		// are paid.
		int coins = (pgd != null ? Mathf.RoundToInt(pgd.coinsEarnedPerDish) : 0) + tips;
		_lastPaidCoins = coins;
		// Coins and their effect need a positive total, but popularity rises for every served
		// dish.
		if (coins > 0) {
			GameController.AddCoins(CurrencyType.BasicCoin, coins);
			RecieveAndSpendCoinEffController.CreateGainCoinsEff(t.transform.position, coins);
		}
		setPopularity(storeData.popularity + popularityPerPaidDish);
	}

	public IEnumerator earnProductExpGainFromTable(Table t, int exp, float delay) {
		// The position is taken before the wait, so the star still has a place even if the table
		// is moved or removed during the delay.
		Vector3 pos = t.transform.position;
		yield return new WaitForSeconds(delay);
		GameController.GainExp(exp);
		RewardStarCreator.CreateRewardStar(pos);
	}

	/// <summary>
	/// Takes num dishes from the counters in turn, starting at a random one (offline sales).
	/// </summary>
	public void consumeRandomProductsEvenly(int num) {
		List<ProductCounter> list = nonEmptyProductCounters;
		// Counters A with 2 dishes and B with 1, num 3, start 0: A drops to 1 and i becomes 1; B
		// empties and is removed; i wraps to 0 and A empties. The loop ends early if every counter
		// runs out.
		int i = list.Count > 0 ? UnityEngine.Random.Range(0, list.Count) : 0;
		while (num > 0 && list.Count > 0) {
			i %= list.Count;
			list[i].productPool.quantity--;
			num--;
			if (list[i].productPool.quantity <= 0) {
				list.RemoveAt(i);
			} else {
				i++;
			}
		}
		GameController.SaveProductPools();
	}

	public void setPopularity(float popularity) {
		// Popularity never goes below zero.
		storeData.popularity = Mathf.Max(0, popularity);
		GameController.UpdateGameView();
	}
	#endregion
}


[Serializable]
public class StoreData
{
	public float popularity;
	/// <summary>
	/// The defaults give the 63-cell smallest store.
	/// </summary>
	public int numRow = 9;
	public int numCols = 7;
	public List<ParkingItemData> parkingItemDatas = new List<ParkingItemData>();
	public List<ProductPoolData> productPoolDatas = new List<ProductPoolData>();
	public List<ProductLifeCycleData> productLifeCycleDatas = new List<ProductLifeCycleData>();

}

/// <summary>
/// Store gui.
/// </summary>
public class StoreGUI : MonoBehaviour
{
    private void OnGUI()
    {

    }
}
/// <summary>
/// An on-screen debug panel with buttons for customers, camera, level, currency, login and rating
/// flags, trash and a timed reward, plus FPS and customer counts.
/// </summary>
public class Store_Test : MonoBehaviour
{

	public static Store_Test Instance;
	
	public Store store;
	public bool showDebugPanels;
	
	public Camera storeCam;
	public TouchOrbit touchOrbit;
	public GUISkin guiSkin;
	
	private int _fps;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
	}

	void OnGUI()
	{
		GUI.skin = guiSkin;
		
		if(showDebugPanels)
		{
            if (GUI.Button(new Rect(Screen.width - 90, 220, 85, 50), "-Debug"))
            {
                Debug.Log("Debug Mode Off");
                showDebugPanels = false;
            }

            if (GUI.Button(new Rect(Screen.width - 90, 60, 85, 50), "+Char"))
            {
                Debug.Log("Add Character");
                addCharacter();
            }
            if (GUI.Button(new Rect(Screen.width - 90, 115, 85, 50), "-Char"))
            {
                Debug.Log("Remove Character");
                removeCharacter();
            }
            if (GUI.Button(new Rect(Screen.width - 90, 170, 85, 50), "Reset Cam"))
            {
                Debug.Log("Reset Cam");
                resetCam();
            }
            if (GUI.Button(new Rect(Screen.width - 180, 60, 85, 50), "+Level"))
            {
                Debug.Log("Level Up");
                // Adds the difference between the next level's required exp and the current exp.
                GameController.GainExp(GameController.GetLevelRequiredExp(GameData.CurrentPlayerData.playerLevel + 1) - GameData.CurrentPlayerData.playerExp);


            }
            if (GUI.Button(new Rect(Screen.width - 180, 115, 85, 50), "Gen. S.Item"))
            {
                Debug.Log("Gen. S.Item");
                InteractiveEventSystem.CreateInteractiveEvent();
            }
            if (GUI.Button(new Rect(Screen.width - 180, 160, 85, 50), "-Exp"))
            {
                GameController.GainExp(-50);
            }
            if (GUI.Button(new Rect(Screen.width - 180, 215, 85, 50), "-Level"))
            {
                // Lowers the level directly, without changing exp or saving.
                GameData.CurrentPlayerData.playerLevel = GameData.CurrentPlayerData.playerLevel - 1;
            }
            if (GUI.Button(new Rect(Screen.width - 270, 60, 85, 50), "+Coins"))
            {
                Debug.Log("Add Coins");
                GameController.AddCoins(CurrencyType.BasicCoin, 10000);
            }
            if (GUI.Button(new Rect(Screen.width - 270, 115, 85, 50), "+Gems"))
            {
                Debug.Log("Add Gems");
                GameController.AddCoins(CurrencyType.PremiumCoin, 6000);
            }
            if (GUI.Button(new Rect(Screen.width - 270, 165, 85, 50), "finish login"))
            {
                GameData.GameStatisticsDatas.getLoginFBGetReward = true;
                GameData.GameStatisticsDatas.isOpendLoginFBDialog = true;
                GameData.SaveGameStatisticsData();

            }
            if (GUI.Button(new Rect(Screen.width - 270, 210, 85, 50), "remove login"))
            {
                GameData.GameStatisticsDatas.getLoginFBGetReward = false;
                GameData.GameStatisticsDatas.isOpendLoginFBDialog = false;

                GameData.SaveGameStatisticsData();
            }
            if (GUI.Button(new Rect(Screen.width - 270, 265, 85, 50), "remove rate"))
            {
                // Clears the rate prompt for the current version and resets the review timer and
                // login count.
                GameData.GameStatisticsDatas.isAskedForRate[CurrentPlatformSetting.version] = false;
                GameData.GameStatisticsDatas.nextDisplayAskForReviewTime = System.DateTime.Now;
                GameData.GameStatisticsDatas.loginTimes = 0;
                GameData.SaveGameStatisticsData();
                Prime31.EtceteraAndroid.resetAskForReview();
            }
            if (GUI.Button(new Rect(Screen.width - 270, 315, 85, 50), "reset review time"))
            {
                GameData.GameStatisticsDatas.nextDisplayAskForReviewTime = System.DateTime.Now;
                GameData.GameStatisticsDatas.loginTimes = 0;
                GameData.SaveGameStatisticsData();
            }          
            if (GUI.Button(new Rect(Screen.width - 360, 60, 85, 50), "+Trash"))
            {
                Debug.Log("Add Trash");
                // The integer Random.Range excludes its upper bound, so on a 7-column floor x is 1
                // to 6, never the first or last column.
                int x = UnityEngine.Random.Range(1, Store.CurrentStore.storeData.numCols);
                int z = UnityEngine.Random.Range(1, Store.CurrentStore.storeData.numRow);

                Vector3 pos = new Vector3(x, 0, z);
                CoinsRewardCreator.CreateRewardCoin(pos, RewardType.Offline, transform);
            }

            if (GUI.Button(new Rect(Screen.width - 360, 110, 85, 50), "set get gift date"))
            {
                GameData.TimedRewardDatas = new List<TimedReward>();

                TimedReward timedReward = new TimedReward();
                timedReward.rewardStartTime = System.DateTime.Now;
                timedReward.index = "1";
                // Replaces every timed reward with one that ends 24.5 hours from now and gives 200
                // premium coins. Its expiry ratio is 0.5.
                timedReward.rewardEndTime = TimeManager.GetTargetDateTime(24 * 3600 + 30 * 60);
                timedReward.currencyType = CurrencyType.PremiumCoin;
                timedReward.amount = 200;
                timedReward.expiryRewardRatio = 0.5f;
                timedReward.msg_expiry = Language.Get("STORE_DAILY_REWARD_MSG1A");
                timedReward.msg = Language.Get("STORE_DAILY_REWARD_MSG1A");
                GameData.TimedRewardDatas.Add(timedReward);

                GameData.GameStatisticsDatas.receivedOneTimeRewardIndex = 0;
                GameData.SaveGameStatisticsData();

                GameData.SaveTimedRewardData();

            }

            GUI.Label(new Rect(5, 60, 95, 30), "FPS: " + _fps);
            GUI.Label(new Rect(5, 85, 95, 30), "No. Chars: " + store.customers.Count);

        }
		else
		{
			if(GUI.Button(new Rect(Screen.width - 90, 220, 85, 50), "+Debug"))
			{
				Debug.Log("Debug Mode On");
				showDebugPanels = true;
			}
		}
	}
	
	void Update()
	{
		// Takes the rate from the last frame only: a deltaTime of 0.02 shows 50.
		_fps = (int)Mathf.Round(1 / Time.deltaTime);
	}
	
	public void addCharacter()
	{
		// Customers are added or removed only while the store is Running.
		if(store.state == StoreState.Running)
		  store.addCustomer();
	}
	
	public void removeCharacter()
	{
		if(store.state == StoreState.Running)
			store.removeCustomer();
	}

   
	
	public void resetCam()
	{
		touchOrbit.reset();
	}
	
	public void reloadStore()
	{
		enabled = false;
		GameController.ForceSyncWithServer();
	}

    public void resetGame()
    {
        enabled = false;
        GameController.ResetGame();
    }
	
	public void changeCamMode()
	{
		storeCam.orthographic = !storeCam.orthographic;
	}
	
	public static void Enable(bool b)
	{
		// Uses the Instance that Awake set.
		Instance.enabled = b;
	}
}

/// <summary>
/// Editor helper: the context menu gives each direct child a GroundDecoration and a
/// SimpleSelectableItem, with a note point 0.8 above it, and then links the two.
/// </summary>
public class Temp_attachGroundDecoration : MonoBehaviour
{
    [ContextMenu("attach scripts")]
    void attach()
    {
        Transform[] childTrans = GetComponentsInChildren<Transform>();

        foreach (Transform t in childTrans)
        {

            // GetComponentsInChildren also returns this transform, and the parent test keeps only
            // direct children.
            if (t.parent == transform)
            {
                t.gameObject.AddComponent<GroundDecoration>();

                SimpleSelectableItem item = t.gameObject.AddComponent<SimpleSelectableItem>();
                item.renderer = t.GetComponent<Renderer>();
                GameObject pt = new GameObject();
                pt.name = "pt_normalNote";
                pt.transform.parent = t;
                pt.transform.localPosition = new Vector3(0, 0.8f, 0);
                pt.transform.localEulerAngles = Vector3.zero;
                item.pt_normalNote = pt.transform;
            }
        }

        // Linking is a second pass, after every child already has both components.
        foreach (Transform t in childTrans)
        {
            if (t.parent == transform)
            {
                t.gameObject.GetComponent<GroundDecoration>().simpleSelectableItem = t.GetComponentInChildren<SimpleSelectableItem>();
            }
        }

    }
}

/// <summary>
/// Editor helper for walls. Direct children get a WallDecoration. Deeper descendants get a
/// SimpleSelectableItem and a note point, and each decoration is then linked to the first item
/// found under it.
/// </summary>
public class Temp_attachWallDecoration : MonoBehaviour
{
    [ContextMenu("attach scripts")]
    void attach()
    {
        Transform[] childTrans = GetComponentsInChildren<Transform>();

        foreach (Transform t in childTrans)
        {
            if (t.parent == transform)
            {

                t.gameObject.AddComponent<WallDecoration>();
            }
            else if (t.parent != transform && t != transform)
            {
                SimpleSelectableItem item = t.gameObject.AddComponent<SimpleSelectableItem>();
                item.renderer = t.GetComponent<Renderer>();
               
                GameObject pt = new GameObject();
                  pt.name = "pt_normalNote";
                  pt.transform.parent = t;
                  pt.transform.localPosition = new Vector3(0, 0.8f, 0);
                  pt.transform.localEulerAngles = Vector3.zero;
                  // Setting parent keeps the world position, so the note point stays 0.8 above t
                  // but becomes its sibling.
                  pt.transform.parent = t.parent;
                  item.pt_normalNote = pt.transform;
            }
        }

        foreach (Transform t in childTrans)
        {
            if (t.parent == transform)
            {
                t.gameObject.GetComponent<WallDecoration>().simpleSelectableItem = t.GetComponentInChildren<SimpleSelectableItem>();
            }
        }
    }

    /// <summary>
    /// Repeats only the linking pass of attach.
    /// </summary>
    [ContextMenu("temp")]
    void temp()
    {
        Transform[] childTrans = GetComponentsInChildren<Transform>();

        foreach (Transform t in childTrans)
        {
            if (t.parent == transform)
            {
                t.gameObject.GetComponent<WallDecoration>().simpleSelectableItem = t.GetComponentInChildren<SimpleSelectableItem>();
            }
        }
    }
}
