using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The staff roster: the staff from XML/StaffData, their ability limits from
/// XML/StaffAbilityLimitData and the hired staff's saves (StaffSaveDatas_versioned.xml). A staff
/// member's power is its work time: the base working time plus health × workSecPerHealth. On duty it
/// works until that runs out, sleeps for recoverNeedSec and then waits to be woken; off duty it
/// rests back to full power in recoverNeedSec. Recovering pays for the power missing. The times are
/// DateTimes, so they run on while the app is away. Staff on duty are in the store once the store's
/// path check is done.
/// </summary>
public class StaffManager : MonoBehaviour {

	public static event Action<string> OnFinishHireStaff;
	public static event Action<string> OnWakeUpStaff;
	public static event Action<string> OnRecoveredStaff;
	public static event Action<string> OnIndividualStaffPathCheckStarted;
	public static event Action<int> OnHaveStaffSleeping;
	public static event Action OnXMLInited;

	public static List<StaffData> StaffDatas;
	public static Dictionary<string, StaffData> StaffDatasMap;
	public static SerializableDictionary<string, StaffSaveData> StaffSaveDatas;
	public static Dictionary<StaffAbilityType, StaffAbilityLimitData> StaffAbilityLimitDatas;

	public static int MaxNumStaffsOnDuty = 3;

	/// <summary>
	/// A staff member's model is staffPrefabPath + its staffID.
	/// </summary>
	public string staffPrefabPath = "prefabs/staff/";

	private static StaffManager _Instance;
	private static bool _IsInited = false;
	private static int _BaseWorkingTime = 1800;
	private static int _NumSleepingStaffs = -1;
	private static string _SaveFileName = "StaffSaveDatas_versioned.xml";

	private Dictionary<string, Staff> _staffs = new Dictionary<string, Staff>();

	void Awake() {
		_Instance = this;
		_NumSleepingStaffs = -1;
		InitXML();
		Store.InitialPathCheckCompleted += onStoreInitialPathCheckCompleted;
		StaffServiceManager.AddListeners();
	}

	/// <summary>
	/// Raised here rather than in Awake, so listeners set up in their own Awake hear it.
	/// </summary>
	void Start() {
		if (OnXMLInited != null) {
			OnXMLInited();
		}
	}

	void OnDestroy() {
		Store.InitialPathCheckCompleted -= onStoreInitialPathCheckCompleted;
		if (_Instance == this) {
			_Instance = null;
			StaffServiceManager.RemoveListeners();
		}
	}

	void Update() {
		checkStaffTimers();
		StaffServiceManager.AssignTasks();
	}

	#region data
	static void InitXML() {
		if (_IsInited) {
			return;
		}

		StaffDatas = new List<StaffData>(GameSerializer.DeserializeObject2<StaffData[]>(((TextAsset)Resources.Load("XML/StaffData")).text));
		StaffDatasMap = new Dictionary<string, StaffData>();
		foreach (StaffData sd in StaffDatas) {
			if (!StaffDatasMap.ContainsKey(sd.staffID)) {
				StaffDatasMap[sd.staffID] = sd;
			}
		}

		StaffAbilityLimitDatas = new Dictionary<StaffAbilityType, StaffAbilityLimitData>();
		TextAsset limits = Resources.Load("XML/StaffAbilityLimitData") as TextAsset;
		if (limits != null) {
			foreach (StaffAbilityLimitData d in GameSerializer.DeserializeObject2<StaffAbilityLimitData[]>(limits.text)) {
				StaffAbilityLimitDatas[d.abilityType] = d;
			}
		}

		loadStaffSaveDatas();
		_IsInited = true;
	}

	/// <summary>
	/// The versioned save, else the legacy file; a first run starts with nobody hired, a damaged save
	/// is started again and marked dirty.
	/// </summary>
	static void loadStaffSaveDatas() {
		string root = CrossPlatformManager.DocumentRoot();
		if (System.IO.File.Exists(root + _SaveFileName)) {
			StaffSaveDatas = ServerSyncController.GetInstanceFromVersionedSave<SerializableDictionary<string, StaffSaveData>>(_SaveFileName);
		}
		else if (!System.IO.File.Exists(root + "StaffSaveDatas.xml")) {
			StaffSaveDatas = new SerializableDictionary<string, StaffSaveData>();
			saveStaffDatas();
		}
		else {
			StaffSaveDatas = GameSerializer.DeserializeObject<SerializableDictionary<string, StaffSaveData>>(root + "StaffSaveDatas.xml", true);
		}

		if (StaffSaveDatas == null) {
			ServerSyncController.MarkVersionedSaveAsDirty(_SaveFileName);
			StaffSaveDatas = new SerializableDictionary<string, StaffSaveData>();
			saveStaffDatas();
			FlurryController.LogEvent("Data Recovery", "Data Type", "Staff Save Data");
			Debug.LogWarning("Data Recovery: Staff Save Data");
		}
	}

	static void saveStaffDatas() {
		GameSerializer.SerializeObject<SerializableDictionary<string, StaffSaveData>>(StaffSaveDatas, CrossPlatformManager.DocumentRoot() + _SaveFileName, true);
	}

	public static void DeleteData() {
		XMLCleaner.DeleteXMLData("StaffSaveDatas", "Staff Save");
	}

	/// <summary>
	/// The data is read again by the next StaffManager.
	/// </summary>
	public static void Reset() {
		_IsInited = false;
		_NumSleepingStaffs = -1;
	}

	static StaffSaveData getSaveData(StaffData sd) {
		StaffSaveData ssd = null;
		if (sd != null && StaffSaveDatas != null) {
			StaffSaveDatas.TryGetValue(sd.staffID, out ssd);
		}
		return ssd;
	}
	#endregion

	#region power
	public static int staffBaseWorkingTime() {
		return _BaseWorkingTime;
	}

	static int getWorkSum(StaffData sd, StaffSaveData ssd) {
		return staffBaseWorkingTime() + sd.staffLvData[Mathf.Clamp(ssd.currentLv, 0, sd.staffLvData.Length - 1)].health * sd.workSecPerHealth;
	}

	/// <summary>
	/// Seconds of work left now: counting down while working, filling up while resting.
	/// </summary>
	static float getWorkRemaining(StaffData sd, StaffSaveData ssd) {
		int workSum = getWorkSum(sd, ssd);
		switch (ssd.staffDutyState) {
		case StaffDutyState.Working:
			return Mathf.Clamp(TimeManager.GetRemainingTime(ssd.workFinishTime), 0, workSum);
		case StaffDutyState.Resting:
			return Mathf.Clamp(workSum - TimeManager.GetRemainingTime(ssd.restFinishTime) * workSum / Mathf.Max(1, sd.recoverNeedSec), 0, workSum);
		case StaffDutyState.FullPowerAndOffDuty:
			return workSum;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Sets the state with workRemaining seconds of work left and the finish times that follow.
	/// </summary>
	static void applyState(StaffData sd, StaffSaveData ssd, StaffDutyState sds, float workRemaining) {
		int workSum = getWorkSum(sd, ssd);
		ssd.workRemainingTime = Mathf.RoundToInt(workRemaining);
		switch (sds) {
		case StaffDutyState.Working:
			ssd.workFinishTime = TimeManager.GetTargetDateTime(ssd.workRemainingTime);
			break;
		case StaffDutyState.Resting:
			ssd.restFinishTime = TimeManager.GetTargetDateTime(Mathf.CeilToInt((workSum - workRemaining) * sd.recoverNeedSec / (float)workSum));
			break;
		case StaffDutyState.Sleeping:
			ssd.workRemainingTime = 0;
			ssd.restFinishTime = TimeManager.GetTargetDateTime(sd.recoverNeedSec);
			break;
		case StaffDutyState.WaitWakeUp:
			ssd.workRemainingTime = 0;
			break;
		case StaffDutyState.FullPowerAndOffDuty:
			ssd.workRemainingTime = workSum;
			break;
		}
		ssd.staffDutyState = sds;

		Staff s = GetActiveOrInactiveStaff(sd.staffID);
		if (s) {
			s.onDutyStateChanged(sds);
		}
	}

	/// <summary>
	/// Moves a staff member to another duty state, keeping the work it has left (a tired one going to
	/// work starts with full power).
	/// </summary>
	public static void ChangeStaffDutyStats(StaffData sd, StaffDutyState sds, bool save) {
		StaffSaveData ssd = getSaveData(sd);
		if (ssd == null || ssd.staffDutyState == sds) {
			return;
		}
		float workRemaining = getWorkRemaining(sd, ssd);
		if (sds == StaffDutyState.Working && workRemaining <= 0) {
			workRemaining = getWorkSum(sd, ssd);
		}
		applyState(sd, ssd, sds, workRemaining);
		if (save) {
			saveStaffDatas();
		}
		checkSleepingStaffs();
	}

	public static void FinishResting(StaffData sd, bool save) {
		StaffSaveData ssd = getSaveData(sd);
		if (ssd != null && ssd.staffDutyState == StaffDutyState.Resting) {
			ChangeStaffDutyStats(sd, StaffDutyState.FullPowerAndOffDuty, save);
		}
	}

	/// <summary>
	/// Work runs out into sleep; sleep runs out into waiting to be woken (on duty) or full power
	/// (off duty); rest runs out into full power.
	/// </summary>
	void checkStaffTimers() {
		if (StaffSaveDatas == null) {
			return;
		}
		foreach (StaffSaveData ssd in StaffSaveDatas.Values) {
			StaffData sd;
			if (!StaffDatasMap.TryGetValue(ssd.staffID, out sd)) {
				continue;
			}
			switch (ssd.staffDutyState) {
			case StaffDutyState.Working:
				if (TimeManager.GetRemainingTime(ssd.workFinishTime) < 0) {
					ChangeStaffDutyStats(sd, StaffDutyState.Sleeping, true);
				}
				break;
			case StaffDutyState.Sleeping:
				if (TimeManager.GetRemainingTime(ssd.restFinishTime) < 0) {
					ChangeStaffDutyStats(sd, ssd.isOnDuty ? StaffDutyState.WaitWakeUp : StaffDutyState.FullPowerAndOffDuty, true);
				}
				break;
			case StaffDutyState.WaitWakeUp:
				if (!ssd.isOnDuty) {
					ChangeStaffDutyStats(sd, StaffDutyState.FullPowerAndOffDuty, true);
				}
				break;
			case StaffDutyState.Resting:
				if (TimeManager.GetRemainingTime(ssd.restFinishTime) < 0) {
					FinishResting(sd, true);
				}
				break;
			}
		}
		checkSleepingStaffs();
	}

	/// <summary>
	/// Tells how many staff on duty sleep or wait to be woken, whenever that number changes.
	/// </summary>
	static void checkSleepingStaffs() {
		int n = 0;
		foreach (StaffSaveData ssd in StaffSaveDatas.Values) {
			if (ssd.isOnDuty && (ssd.staffDutyState == StaffDutyState.Sleeping || ssd.staffDutyState == StaffDutyState.WaitWakeUp)) {
				n++;
			}
		}
		if (n != _NumSleepingStaffs) {
			_NumSleepingStaffs = n;
			if (OnHaveStaffSleeping != null) {
				OnHaveStaffSleeping(n);
			}
		}
	}

	/// <summary>
	/// Keeps the work time left of the staff at work, for the offline earnings.
	/// </summary>
	public static void LeaveAppStaffRemainingTimeChecking() {
		if (StaffSaveDatas == null) {
			return;
		}
		foreach (StaffSaveData ssd in StaffSaveDatas.Values) {
			if (ssd.staffDutyState == StaffDutyState.Working) {
				ssd.workRemainingTime = Mathf.Max(0, Mathf.RoundToInt(TimeManager.GetRemainingTime(ssd.workFinishTime)));
			}
		}
		saveStaffDatas();
	}
	#endregion

	#region staff book
	/// <summary>
	/// Spends the price, or shows the not-enough-coins dialog.
	/// </summary>
	static bool spend(CurrencyType ct, int amount) {
		if (GameController.SpendCoins(ct, amount)) {
			return true;
		}
		if (ct == CurrencyType.BasicCoin) {
			GameController.ShowManagePanel(GameDialogPanelType.NotEnoughCoinsDialog, amount - GameData.CurrentPlayerData.basicCoins);
		}
		else {
			GameController.ShowManagePanel(GameDialogPanelType.NotEnoughPremiumCoinsDialog);
		}
		return false;
	}

	/// <summary>
	/// A new staff member starts at full power, on duty while there is room.
	/// </summary>
	public static void HireStaff(StaffData sd) {
		if (getSaveData(sd) != null || !spend(sd.currencyType, sd.hirePrice)) {
			return;
		}
		StaffSaveData ssd = new StaffSaveData();
		ssd.staffID = sd.staffID;
		ssd.currentLv = 0;
		ssd.isFirstTimeOnDuty = true;
		ssd.workFinishTime = ssd.restFinishTime = TimeManager.GetCurrentDateTime();
		StaffSaveDatas[sd.staffID] = ssd;
		applyState(sd, ssd, StaffDutyState.FullPowerAndOffDuty, getWorkSum(sd, ssd));

		if (CheckCanOnDuty()) {
			SwitchDuty(sd);
		}
		else {
			saveStaffDatas();
		}

		if (OnFinishHireStaff != null) {
			OnFinishHireStaff(sd.staffID);
		}
		TutorSystem.ShowGameTips(TipsType.HireStaffTips);
	}

	public static bool CheckCanOnDuty() {
		int n = 0;
		foreach (StaffSaveData ssd in StaffSaveDatas.Values) {
			if (ssd.isOnDuty) {
				n++;
			}
		}
		return n < MaxNumStaffsOnDuty;
	}

	/// <summary>
	/// Off duty a working staff member rests and leaves the store; on duty a rested one works with the
	/// power it has and comes into the store. A sleeping one keeps sleeping either way.
	/// </summary>
	public static void SwitchDuty(StaffData sd) {
		StaffSaveData ssd = getSaveData(sd);
		if (ssd == null) {
			return;
		}
		if (ssd.isOnDuty) {
			ssd.isOnDuty = false;
			if (ssd.staffDutyState == StaffDutyState.Working) {
				ChangeStaffDutyStats(sd, StaffDutyState.Resting, false);
			}
			else if (ssd.staffDutyState == StaffDutyState.WaitWakeUp) {
				ChangeStaffDutyStats(sd, StaffDutyState.FullPowerAndOffDuty, false);
			}
			Staff s = GetActiveOrInactiveStaff(sd.staffID);
			if (s) {
				s.dropTask(true);
				s.stop();
				s.cancelPathCheck();
				s.gameObject.SetActive(false);
			}
		}
		else {
			ssd.isOnDuty = true;
			if (ssd.staffDutyState == StaffDutyState.Resting || ssd.staffDutyState == StaffDutyState.FullPowerAndOffDuty) {
				ChangeStaffDutyStats(sd, StaffDutyState.Working, false);
			}
			Store store = Store.CurrentStore;
			if (_Instance && store && (store.state == StoreState.Running || store.state == StoreState.PrepareStaffs)) {
				Staff s = _Instance.bringInStaff(sd);
				if (OnIndividualStaffPathCheckStarted != null) {
					OnIndividualStaffPathCheckStarted(sd.staffID);
				}
				s.checkPaths();
			}
		}
		saveStaffDatas();
		checkSleepingStaffs();
	}

	/// <summary>
	/// Pays for the power missing: a staff member on duty is back at work at full power, one off duty
	/// is at full power.
	/// </summary>
	public static void RecoverStaff(StaffData sd) {
		StaffSaveData ssd = getSaveData(sd);
		if (ssd == null) {
			return;
		}
		int price = RecoverPrice(sd);
		if (price > 0 && !spend(sd.recoverCurrenyType, price)) {
			return;
		}
		applyState(sd, ssd, ssd.isOnDuty ? StaffDutyState.Working : StaffDutyState.FullPowerAndOffDuty, getWorkSum(sd, ssd));
		saveStaffDatas();
		checkSleepingStaffs();

		if (OnRecoveredStaff != null) {
			OnRecoveredStaff(sd.staffID);
		}
	}

	/// <summary>
	/// recoverPrice for the whole power, in proportion to the power missing (for a sleeping staff
	/// member, to the sleep left), at least 1 while any is missing.
	/// </summary>
	public static int RecoverPrice(StaffData sd) {
		StaffSaveData ssd = getSaveData(sd);
		if (ssd == null) {
			return 0;
		}
		float missing;
		if (ssd.staffDutyState == StaffDutyState.Sleeping) {
			missing = Mathf.Clamp01(TimeManager.GetRemainingTime(ssd.restFinishTime) / Mathf.Max(1, sd.recoverNeedSec));
		}
		else if (ssd.staffDutyState == StaffDutyState.WaitWakeUp) {
			missing = 0;
		}
		else {
			missing = 1 - getWorkRemaining(sd, ssd) / getWorkSum(sd, ssd);
		}
		return missing > 0 ? Mathf.Max(1, Mathf.CeilToInt(sd.recoverPrice * missing)) : 0;
	}

	/// <summary>
	/// A staff member on duty whose sleep is over starts work again at full power.
	/// </summary>
	public static void WakeUpStaff(StaffData sd) {
		StaffSaveData ssd = getSaveData(sd);
		if (ssd == null || ssd.staffDutyState != StaffDutyState.WaitWakeUp) {
			return;
		}
		applyState(sd, ssd, StaffDutyState.Working, getWorkSum(sd, ssd));
		saveStaffDatas();
		checkSleepingStaffs();

		if (OnWakeUpStaff != null) {
			OnWakeUpStaff(sd.staffID);
		}
	}

	/// <summary>
	/// Pays the current level's upgradePrice for the next level; the extra health adds to the power.
	/// </summary>
	public static void TrainStaff(StaffData sd) {
		StaffSaveData ssd = getSaveData(sd);
		if (ssd == null || ssd.currentLv >= sd.staffLvData.Length - 1) {
			return;
		}
		StaffLvData lv = sd.staffLvData[ssd.currentLv];
		if (!spend(lv.currencyType, lv.upgradePrice)) {
			return;
		}
		int extraWork = (sd.staffLvData[ssd.currentLv + 1].health - lv.health) * sd.workSecPerHealth;
		float workRemaining = getWorkRemaining(sd, ssd);
		ssd.currentLv++;
		if (ssd.staffDutyState == StaffDutyState.Working || ssd.staffDutyState == StaffDutyState.Resting || ssd.staffDutyState == StaffDutyState.FullPowerAndOffDuty) {
			applyState(sd, ssd, ssd.staffDutyState, Mathf.Clamp(workRemaining + extraWork, 0, getWorkSum(sd, ssd)));
		}

		Staff s = GetActiveOrInactiveStaff(sd.staffID);
		if (s) {
			s.updateAbilities();
		}
		saveStaffDatas();
	}

	/// <summary>
	/// Duty states changed from the book's cards are saved when the book closes.
	/// </summary>
	public static void SwitchStaffBook(bool isOpened) {
		if (!isOpened && StaffSaveDatas != null) {
			saveStaffDatas();
		}
	}
	#endregion

	#region staff in the store
	public static Staff GetActiveOrInactiveStaff(string staffID) {
		Staff s = null;
		if (_Instance) {
			_Instance._staffs.TryGetValue(staffID, out s);
		}
		return s ? s : null;
	}

	/// <summary>
	/// The staff members on duty in the store.
	/// </summary>
	public static List<Staff> GetStaffsOnDuty() {
		List<Staff> list = new List<Staff>();
		if (_Instance) {
			foreach (Staff s in _Instance._staffs.Values) {
				if (s && s.gameObject.activeInHierarchy) {
					list.Add(s);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// The staff member comes in at the door, made the first time from its model.
	/// </summary>
	Staff bringInStaff(StaffData sd) {
		Staff s = GetActiveOrInactiveStaff(sd.staffID);
		if (s == null) {
			GameObject prefab = Resources.Load(staffPrefabPath + sd.staffID) as GameObject;
			GameObject go = prefab != null ? Instantiate(prefab) as GameObject : new GameObject();
			go.name = sd.staffID;
			s = go.GetComponent<Staff>();
			if (s == null) {
				s = go.AddComponent<Staff>();
			}
			s.init(sd);
			_staffs[sd.staffID] = s;
			StaffSaveDatas[sd.staffID].isFirstTimeOnDuty = false;
		}
		else {
			s.gameObject.SetActive(true);
			s.onDutyStateChanged(StaffSaveDatas[sd.staffID].staffDutyState);
		}
		Store store = Store.CurrentStore;
		if (store && store.door && store.door.enterPoint) {
			s.transform.position = store.door.enterPoint.transform.position;
		}
		return s;
	}

	/// <summary>
	/// Each time the store has checked its paths (opening, after design mode), the staff on duty come
	/// in or check again which stations they can reach.
	/// </summary>
	void onStoreInitialPathCheckCompleted() {
		foreach (StaffSaveData ssd in StaffSaveDatas.Values) {
			StaffData sd;
			if (!ssd.isOnDuty || !StaffDatasMap.TryGetValue(ssd.staffID, out sd)) {
				continue;
			}
			Staff s = GetActiveOrInactiveStaff(ssd.staffID);
			if (s == null || !s.gameObject.activeSelf) {
				s = bringInStaff(sd);
			}
			s.checkPaths();
		}
	}

	/// <summary>
	/// Design mode: staff stop where they stand.
	/// </summary>
	public static void IntegrateStaffsIntoFurnishSys() {
		foreach (Staff s in GetStaffsOnDuty()) {
			s.stop();
		}
	}

	/// <summary>
	/// Out of design mode staff wait for the store's new path check to go back to work.
	/// </summary>
	public static void RemoveStaffsFromFurnishSys() {
		foreach (Staff s in GetStaffsOnDuty()) {
			s.stop();
			s.state = StaffState.Init;
		}
	}

	public static void CancelAllPathChecking() {
		foreach (Staff s in GetStaffsOnDuty()) {
			s.cancelPathCheck();
		}
	}
	#endregion
}
