/*
 * Runs the tutorial, the sales-tutor dialog and the in-game tips for the host player, keeping
 * nearly all of its state in static fields. Awake destroys duplicates and subscribes to
 * Store.OnAllPropsGenerated. Start computes the current step from GameData.TutorFinishedDatas,
 * loads the sales data from the XML resource, and loads or creates the tip save. The store event
 * then enables the sales dialog button. Visitors (non-host) get neutral answers: step -1, every
 * step finished, no tips save, and no saves written by the host-checked methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorSystem : MonoBehaviour
{
	//Keep track of all tutor
	public static int currentTutorStep = 0;
	/// <summary>
	/// Maps each tip type to the Time.time up to which that tip stays suppressed.
	/// </summary>
	private static Dictionary<TipsType, float> _TipsShownInfo = new Dictionary<TipsType, float>();
	/// <summary>
	/// Stays null for visitors. The once-only tip cases check IsHostPlayer before they read it.
	/// </summary>
	private static TutorTipsSaveData _TutorTipsSaveData;
	public static bool isProductCreatorShowingTutorial=false; 

	/// <summary>
	/// Clears the tip cooldowns and the sales data. The current step and the tip save are left
	/// unchanged, so init must run again before DisplaySalesDialog can resolve any ids.
	/// </summary>
	public static void Reset()
	{
		_TipsShownInfo = new SerializableDictionary<TipsType, float>();
		SalesTutorDatas = new Dictionary<string, SalesTutorData>();
	}

	public class TipsSetting
	{
		public float nextShowTime;
		public bool showOnceInLife;
	}

	public void Awake()
	{
		// The array includes this instance, so a count above 1 means another one already exists.
		// This one is destroyed before addListener runs, so it never subscribes, and the removal
		// in its OnDestroy does nothing.
		if (FindObjectsOfType(typeof(TutorSystem)).Length > 1) {
			Debug.LogWarning("More than 1 Tutor System");
			DestroyImmediate(this.gameObject);
			return;
		}


		addListener();
	}

	// Use this for initialization
	public void Start()
	{
		// The step is computed first, then the sales data and the saves are loaded. The static
		// store flag is then cleared, so the sales button shows loading text until
		// OnAllPropsGenerated next fires.
		currentTutorStep = checkCurrentTutorStep();
		init();
		loadSaves();

		_IsFinishedGenStore = false;
	}

	private void OnDestroy()
	{
		removeListener();
	}

	private void addListener()
	{
		Store.OnAllPropsGenerated += onAllStorePropsGenerated;
	}

	private void removeListener()
	{
		Store.OnAllPropsGenerated -= onAllStorePropsGenerated;
	}

	private void onAllStorePropsGenerated()
	{
		// The flag is set before UpdateBtn runs, so an open sales dialog switches from the loading
		// text to its action text at full opacity.
		_IsFinishedGenStore = true;
		UpdateBtn();
	}

	/// <summary>
	/// Keyed by tutorID. Because it is static and init never clears it, the first entry loaded for
	/// an id wins and later duplicates are skipped.
	/// </summary>
	private static Dictionary<string, SalesTutorData> SalesTutorDatas = new Dictionary<string, SalesTutorData>();
	private static string emptyDisplayIconPath = "texture/transparent";

	void init()
	{
		TextAsset ta = (TextAsset)Resources.Load("XML/SalesTutorData");
		List<SalesTutorData> l_stds = new List<SalesTutorData>(GameSerializer.DeserializeObject2<List<SalesTutorData>>(ta.text));
		for (int i = 0; i < l_stds.Count; i++) {
			if (!SalesTutorDatas.ContainsKey(l_stds[i].tutorID)) {
				SalesTutorDatas.Add(l_stds[i].tutorID, l_stds[i]);
			}
		}
	}

	/// <summary>
	/// Save selection works like this: a versioned file is loaded through ServerSyncController; if
	/// neither file exists, the defaults from resources are written as the versioned file; if only
	/// the older file exists, it is read as-is and is rewritten as versioned only when a once-only
	/// tip is next shown.
	/// </summary>
	private void loadSaves()
	{
		if (!GameData.IsHostPlayer) {
			return;
		}
		
		if (System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "TutorTipsSaveData_versioned.xml")) {
			_TutorTipsSaveData = ServerSyncController.GetInstanceFromVersionedSave<TutorTipsSaveData>("TutorTipsSaveData_versioned.xml");
			return;
		}
		else if (!System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "TutorTipsSaveData.xml")) {
			_TutorTipsSaveData = GameSerializer.DeserializeObject2<TutorTipsSaveData>(((TextAsset)Resources.Load("XML/DefaultTutorTipsSaveData")).text);
			GameSerializer.SerializeObject(_TutorTipsSaveData, CrossPlatformManager.DocumentRoot() + "TutorTipsSaveData_versioned.xml", true);
			return;
		}
		else {
			_TutorTipsSaveData = GameSerializer.DeserializeObject<TutorTipsSaveData>(CrossPlatformManager.DocumentRoot() + "TutorTipsSaveData.xml", true, true);
		}
	}

	public static void DeleteData()
	{
		// delete the original data
		XMLCleaner.DeleteXMLData("TutorTipsSaveData", "Product");
	}

	/// <summary>
	/// Returns the index of the first unfinished step. For example, [true, true, false] gives 2,
	/// three finished steps give 3, and a visitor gets -1.
	/// </summary>
	public static int checkCurrentTutorStep()
	{
		if(!GameData.IsHostPlayer){
			return -1;
		}
		
		for (int i = 0; i < GameData.TutorFinishedDatas.Count; i++) {
			if (!GameData.TutorFinishedDatas[i].isFinished) {
				return i;
			}
		}

		return GameData.TutorFinishedDatas.Count;
		
	}
	
	public static bool CheckTutorFinish(int step)
	{
		if(!GameData.IsHostPlayer){
			return true;
		}
		
		//make sure it won't access the wrong step
		if(step >= GameData.TutorFinishedDatas.Count)
		{
			// Pads the list by a single entry, and this padding is not saved. For example, with
			// Count 3 and step 3, the new entry's isFinished is returned; with step 5, Count
			// becomes 4, the error is logged and false is returned.
			GameData.TutorFinishedDatas.Add(new TutorSaveData());
		}		
		
		if (GameData.TutorFinishedDatas.Count > 0 && GameData.TutorFinishedDatas.Count > step) {
			if (GameData.TutorFinishedDatas[step].isFinished == true) {
				return true; 
			}
		}
		else if(GameData.TutorFinishedDatas.Count <= step)
		{
			Debug.Log("ERROR: trying to access a wrong step:" + step + " - Maximum steps:" + GameData.TutorFinishedDatas.Count);
		}
		
		return false;
	}

	public static bool FinishedAllTutor()
	{
		if(!GameData.IsHostPlayer){
			return true;
		}
		
		// This compares against the defined steps in TutorDatas rather than TutorFinishedDatas.
		// For example, with 5 defined steps and 3 saved entries all finished, the current step is
		// 3 < 5, so the result is false.
		if(checkCurrentTutorStep() >= GameData.TutorDatas.Count)
		{
			return true;
		}
		
		return false;
	}

	public static string GetTutorSentencese(int step)
	{
		if(!GameData.IsHostPlayer){
			return string.Empty;
		}
		
		if(step < GameData.TutorDatas.Count)
		{
			return GameData.TutorDatas[step].localizedMsg;
		}
		return string.Empty;	
	}

	public static void FinishedTutorStep(int tutorStep)
	{
		if(!GameData.IsHostPlayer){
			return;
		}
		
		// Saves only when the flag actually changes. The navigation panel is still updated either
		// way, hidden while any step remains and shown once all are done. There is no padding
		// here, so tutorStep must already be a valid index.
		if (!GameData.TutorFinishedDatas[tutorStep].isFinished) {
			GameData.TutorFinishedDatas[tutorStep].isFinished = true;
			GameData.SaveTutorData();
		}

		if(!FinishedAllTutor()){
			GameView.ShowNavigationPanel(false);
		}
		else{
			GameView.ShowNavigationPanel(true);
		}
	}

	public static bool checkNeedTutor(int step)
	{
		if(!GameData.IsHostPlayer){
			return false;
		}
		
		// True only for the current step. For example, if the current step is 2, step 1 and step 3
		// both give false, and step 2 gives true.
		if (checkCurrentTutorStep() > step) {
			return false;
		}

		if (checkCurrentTutorStep() == step) {
			return true;
		}
		return false;
	
	}

	//set back to not finish for tutor step
	public static void BackToTutorStep(int step)
	{
		if(!GameData.IsHostPlayer){
			return;
		}
		
		// Saves at once but does not refresh the static currentTutorStep. Callers that need the
		// new step must call checkCurrentTutorStep.
		GameData.TutorFinishedDatas[step].isFinished = false;
		GameData.SaveTutorData();		
	}

	public static void CleanAllTutorSteps()
	{	
		// Unlike the other step methods, this has no host check, and it saves after resetting
		// every entry.
		for(int i=0; i<GameData.TutorFinishedDatas.Count; i++)
		{
			GameData.TutorFinishedDatas[i].isFinished = false;
		}
		
		GameData.SaveTutorData();		
	}
	
	
	//**********************
	//---Sales Tutor
	//**********************

	public static void DisplaySalesDialog(string id)
	{
		// The panel is shown first so that ManagePanelMaps holds it before the lookup below. The
		// id must be a key in SalesTutorDatas, or the dictionary indexer throws.
		GameController.ShowManagePanel(GameDialogPanelType.SalesTutor);
		
		CurrentSalesTutorData = SalesTutorDatas[id];
		
		SalesTutorDialogInfo sti = GameController.ManagePanelMaps[GameDialogPanelType.SalesTutor].GetComponentInChildren<SalesTutorDialogInfo>();
				
		sti.titleText.text = LocalizedTextUtils.WordWrap(CurrentSalesTutorData.localizedTitle,40);
		sti.descText.text = LocalizedTextUtils.WordWrap(CurrentSalesTutorData.localizedDesc,40);
		
		// openTargetInventory later reads the category and item from this copy on the dialog.
		sti.currentSalesTutorData = CurrentSalesTutorData;
		
		if(CurrentSalesTutorData.displayIconPath != string.Empty)
		{
			sti.displayIconRen.material.mainTexture = (Texture)Resources.Load(CurrentSalesTutorData.displayIconPath);
		}
		else
		{
			sti.displayIconRen.material.mainTexture = (Texture)Resources.Load(emptyDisplayIconPath);
		}
		
		// Must come after CurrentSalesTutorData is set, because once the store is generated
		// UpdateBtn reads its button text.
		UpdateBtn();
		
		// The button is hidden when there is no category, since openTargetInventory parses that
		// string.
		if(sti.currentSalesTutorData.categoryIndex != string.Empty)
		{
			sti.button.SetActive(true);
		}else{
			sti.button.SetActive(false);
		}
	}

	private static SalesTutorData CurrentSalesTutorData;

	public static void UpdateBtn()
	{
		// Does nothing for visitors or when the sales panel has never been created.
		if(!GameData.IsHostPlayer || !GameController.ManagePanelMaps.ContainsKey(GameDialogPanelType.SalesTutor)){
			return;
		}
		
		SalesTutorDialogInfo sti = GameController.ManagePanelMaps[GameDialogPanelType.SalesTutor].GetComponentInChildren<SalesTutorDialogInfo>();
		if(sti == null){
			return;
		}
		if(_IsFinishedGenStore)
		{
			sti.btnText.text = CurrentSalesTutorData.localizedBtnText;
			// A time of 0 applies the alpha at once: 1 when the store is ready, 0.5 while it is
			// still loading.
			iTween.ColorTo(sti.button,iTween.Hash("a",1,"time",0,"includechildren",false));
		
		}else{
			sti.btnText.text = Language.Get("INIT_LOADING");
			iTween.ColorTo(sti.button,iTween.Hash("a",0.5,"time",0,"includechildren",false));
		
		}
	}
	
	private static bool _IsFinishedGenStore=false;
	
	//buttons--
	public void clicked(TutorBtnType tbt)
	{
		// Any other value falls through the switch and does nothing.
		switch(tbt)
		{
		case TutorBtnType.ToTarget:
			openTargetInventory();
			break;
		case TutorBtnType.CloseDialog:
			closeSalesTutorDialog();
			break;
		}
	
	}
	
	
	private void closeSalesTutorDialog()
	{
		GameController.CloseManagePanel(GameDialogPanelType.SalesTutor);
	}
	
	
	private void openTargetInventory()
	{
		// Taps are ignored while the store is still generating, matching the half-transparent
		// button.
		if(!_IsFinishedGenStore)
		{
			return;
		}
	
		SalesTutorDialogInfo sti = GameController.ManagePanelMaps[GameDialogPanelType.SalesTutor].GetComponentInChildren<SalesTutorDialogInfo>();
	
		// Parsed as uint, so a minus sign or any non-digit text throws. For example, "3" becomes
		// category 3.
		InventorySystem.PresetCategoryIndex = (int)uint.Parse(sti.currentSalesTutorData.categoryIndex);
		InventorySystem.PresetItemIndex = sti.currentSalesTutorData.itemIndex;
		InventorySystem.OpenMarketInventoryWithSelectedCategory();
		
		closeSalesTutorDialog();	
	}

	//*********************************
	//Game Tips
	//*********************************

	public static void ShowGameTips(TipsType tipsType)
	{
		ShowGameTips(tipsType, false);
	}

	public static void ShowGameTips(TipsType tipsType, bool forcedShow)
	{
		//only show during tutor completed
		if (!FinishedAllTutor() && !forcedShow) {
			return;
		}

		// Uses <=, so a tip stamped at 100 + 60 is still suppressed at time 160 and shows again
		// after that. forcedShow skips this check but still restamps the cooldown.
		if (_TipsShownInfo.ContainsKey(tipsType) && Time.time <= _TipsShownInfo[tipsType] && !forcedShow) {
			return;
		}

		// The default cooldown is 300 s. NoProduct resets it to 60 s and NotEnoughSeats to 180 s
		// below.
		_TipsShownInfo[tipsType] = Time.time + 300.0f;

		List<string> tips = new List<string>();

		switch (tipsType) {
		case TipsType.NoProduct:
			_TipsShownInfo[tipsType] = Time.time + 60.0f;
			tips.Add(Language.Get("TIPS_NO_FOOD", "Tutorial"));
			break;
		case TipsType.ProductLowInStock:
			tips.Add(Language.Get("TIPS_DISH_LOW", "Tutorial"));
			break;
		case TipsType.NotEnoughSeats:
			_TipsShownInfo[tipsType] = Time.time + 180.0f;
			tips.Add(Language.Get("TIPS_TABLE_LOW", "Tutorial"));
			break;
			
		case TipsType.StoreIsClosed:
			tips.Add(Language.Get("TIPS_STORE_CLOSED", "Tutorial"));
			break;
		case TipsType.NotEnoughStaffs:
			tips.Add(Language.Get("TIPS_NEED_MORE_STAFFS", "Tutorial"));
			break;
		case TipsType.InteractiveEvent:
			tips.Add(Language.Get("TIPS_SPECIAL_EVENT", "Tutorial"));
			break;

		case TipsType.VIPAppearance:
			tips.Add(Language.Get("TIPS_VIP", "Tutorial"));
			break;
		case TipsType.DesignModeExpTips:
			// Once-only tips save their flag right away, so they stay shown across sessions. A
			// visitor has no tip save and gets none of them. The cooldown has already been stamped
			// even when this returns early.
			if (!GameData.IsHostPlayer || _TutorTipsSaveData.isDesignExpTipsShown) {
				return;
			}

			_TutorTipsSaveData.isDesignExpTipsShown = true;
			GameSerializer.SerializeObject(_TutorTipsSaveData, CrossPlatformManager.DocumentRoot() + "TutorTipsSaveData_versioned.xml", true);
			tips.Add(Language.Get("TIPS_PURCHASE_EXP", "Tutorial"));
			break;

		//ProductCreator Tips
		case TipsType.ProductCreatorTips:
			if (!GameData.IsHostPlayer || _TutorTipsSaveData.isCookerTipsShown) {
				return;
			}

			_TutorTipsSaveData.isCookerTipsShown = true;
			GameSerializer.SerializeObject(_TutorTipsSaveData, CrossPlatformManager.DocumentRoot() + "TutorTipsSaveData_versioned.xml", true);
			tips.Add(Language.Get("TIPS_DIFFERENT_RECIPE", "Tutorial"));
			break;

		case TipsType.StaffUpgradeTips:
			if (!GameData.IsHostPlayer || _TutorTipsSaveData.isStaffUpgradeTipsShown) {
				return;
			}

			_TutorTipsSaveData.isStaffUpgradeTipsShown = true;
			GameSerializer.SerializeObject(_TutorTipsSaveData, CrossPlatformManager.DocumentRoot() + "TutorTipsSaveData_versioned.xml", true);
			tips.Add(Language.Get("TIPS_LEVEL_UP_STAFF", "Tutorial"));
			break;
		
		case TipsType.HireStaffTips:
			if (!GameData.IsHostPlayer || _TutorTipsSaveData.isHireTipsShown) {
				return;
			}

			_TutorTipsSaveData.isHireTipsShown = true;
			GameSerializer.SerializeObject(_TutorTipsSaveData, CrossPlatformManager.DocumentRoot() + "TutorTipsSaveData_versioned.xml", true);
			tips.Add(Language.Get("TIPS_SCHEDULE_STAFF", "Tutorial"));
			// This is the only case that queues two toasts.
			tips.Add(Language.Get("TIPS_STAFF_DUTY", "Tutorial"));
			break;

		case TipsType.PreparingStore:
			tips.Add(Language.Get("TIPS_PREPARING_STORE", "Tutorial"));
			break;

		case TipsType.NoNetworkReachability:
			tips.Add(Language.Get("TIPS_BACKUP_DATA", "Tutorial"));
			break;

		case TipsType.CanConnectToOnlineSaveAPI:
			tips.Add(Language.Get("TIPS_SAVE_SAFE", "Tutorial"));
			break;

		case TipsType.CannotConnectToOnlineSaveAPI:
			tips.Add(Language.Get("TIPS_SERVER_DOWN", "Tutorial"));
			break;

		case TipsType.CheckingOnlineSaveConnection:
			tips.Add(Language.Get("TIPS_CHECKING_NETWORK", "Tutorial"));
			break;
		}

		// Toasts are shown in list order. A type with no case leaves the list empty, but its
		// cooldown has already been stamped.
		foreach (string tip in tips) {
			ToastController.ShowToast(tip);
		}
	}
	
	
}
