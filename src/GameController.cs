/*
 * Central MonoBehaviour of the store scene. It starts the session, keeps the player's coins,
 * experience and level in GameData in step with CurrencyController, and turns quest, customer,
 * inventory, options and native-dialog events into rewards, statistics and saves. Awake checks
 * that GameData is ready and stores the single instance that the many static helpers depend on, so
 * those helpers only work after that point; Start then runs the session's entry steps in a fixed
 * order. Dialog panels are registered by type in ManagePanelMaps and opened through
 * ShowManagePanel. A separate list of active dialogs, kept by AddDialog and DeductDialog, switches
 * store touch and camera input off while any dialog is up. Pausing, quitting and resuming save
 * state, schedule or cancel local notifications and pay offline earnings, and ResetGameData tears
 * the subsystems down before a scene reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using Prime31;


public class GameController : MonoBehaviour {

	public static PathManagerComponent PathManager;
	public static PathManagerComponent PathManager_Facility;
	public static GameState State;
	
	/*for managing panels*/
	public static Dictionary<GameDialogPanelType, GameDialogPanel> ManagePanelMaps = new Dictionary<GameDialogPanelType, GameDialogPanel>();
	/// <summary>
	/// Counts the interstitial loads requested by loadFeaturedAD. It is static and Reset does not
	/// clear it, so the count lasts for the whole process; with _MaxNumInterstitials at 1, only the
	/// first offline-earning payout loads an ad.
	/// </summary>
	static int _NumInterstitialsLoaded = 0;
	static int _MaxNumInterstitials = 1;
	/// <summary>
	/// Flips each time an options-type panel opens in ShowManagePanel, so an interstitial is
	/// requested on the first, third, fifth open and so on.
	/// </summary>
	static bool _showInterstitialAdOptionsMenu = true;
	
	/// <summary>
	/// While true, CheckLevelUp does nothing. Leaving photo mode through ToPhotoMode runs the check
	/// once, so experience gained in the meantime still levels the player up.
	/// </summary>
	public static bool IsInPhotoMode = false;
	
	public static int DoubleBonusTimes = 200;
	public static int OneFiveBonusTimes = 400;
	
	/// <summary>
	/// Set when ResetGameData starts tearing down and by LateUpdate on corrupted data, and cleared
	/// again in Awake of the next controller. LateUpdate tests it so the corruption event is logged
	/// once rather than on every frame.
	/// </summary>
	private static bool _IsFetchingDataFromServer = false;
	
	public GameView gameView;
	public InventorySystem inventorySystem;
	public Store store;
	
	public FingerManager fingerManager_UIs;
	public FingerManager fingerManager_facility;
	
	public TouchOrbit touchOrbit;
	public Transform container_coins;
	/// <summary>
	/// Number of online bonus coins counted as lying out. It rises when CoinsRewardCreator reports
	/// a created online coin, falls (never below zero) when one is collected, and is compared with
	/// limitOfBonusCoin in genBonusCoin.
	/// </summary>
	public int currentBonusCoin = 0;
	/// <summary>
	/// A bonus coin is considered each time the total of served customers is a multiple of this
	/// value.
	/// </summary>
	public int numOfCustomerForBonusCoin = 5;
	public int limitOfBonusCoin = 40;
	
	/// <summary>
	/// Delay in seconds before toNextTutor moves the tutorial on after the interactive-event step.
	/// </summary>
	float _tutorWaitingTime = 3.0f;
	//for audio controller position init
	int _ASMinDisAddValue = 6;
	/// <summary>
	/// Together with _ASMinDisAddValue, this is added to half the larger store dimension to give
	/// the music source's max and min distances in updateAudioControllerPos.
	/// </summary>
	int _ASMaxDisAddValue = 12;
	
	/// <summary>
	/// LateUpdate forces a garbage collection whenever the frame count is a multiple of this value,
	/// that is every 30 frames.
	/// </summary>
	float _forceGCInterval = 30.0f;
	
	/// <summary>
	/// Dialog objects that currently count as open; store touch and camera input stay off while
	/// this list is non-empty. IsPanelOpened reads this list, not whether the panel is visible.
	/// </summary>
	private static List<GameObject> _ActiveDialogs = new List<GameObject>();
	
	/// <summary>
	/// Without initialized GameData the controller disables itself, which also stops Unity from
	/// calling Start. It then restores the remind scene state and loads the initialization scene,
	/// returning before _Instance is set.
	/// </summary>
	void Awake(){
		if ( !GameData.IsInited ) {
			enabled = false;
			
			RemindSystem.restoreScene();
			
			UnityEngine.SceneManagement.SceneManager.LoadScene("initialization");
			
			return;
		}
		
		// Static helpers reach the scene's views, store and camera through this reference, so it
		// has to be set before any listener can fire or Start runs.
		_Instance = this;
		_IsFetchingDataFromServer = false;
		
		addListeners();
		
		GameView.ShowHostPlayerGamePanel(GameData.IsHostPlayer);
		
		AudioController.PlayMusic(0);
	}
	
	// Use this for initialization
	void Start () {
		
		// Start's order matters. Option choices use touchOrbit through _Instance, and currency is
		// seeded from saved player data before anything can add coins. checkFinishPPA reads the
		// login count before increasePlayerLogin raises it, and neighbour records are resolved
		// only after the currency controller is initialised.
		gameView.updateStats();
		
		ApplyOptionChoicesToGame();
		
		initCurrencyController();
		initEnvSystem();
		
		checkFinishPPA();
		increasePlayerLogin();
		updateAudioControllerPos();		
		askForRanking();
		showParentalNotice();
		
		checkAndGiveSecondDayReward();
		
		resolveNeighbourPickupRecord();
		resolveLikedNeighbourUDIDs();
		
		FlurryController.LogEvent("Game Start");
		
		// Loops until RewardAsyncController reports no rewards left, so each ShowLatestReward call
		// has to consume one reward for the loop to end.
		while ( RewardAsyncController.DoWeHaveAsyncRewards() ) {
			RewardAsyncController.ShowLatestReward();
		}
	}
	
	/// <summary>
	/// Shown only to a player still at tutorial step 0 on the Vendor platform. The notice is built
	/// from localized pieces, with the premium currency name inserted twice.
	/// </summary>
	void showParentalNotice() {
		if ( 
			TutorSystem.checkCurrentTutorStep() == 0 &&
			CurrentPlatformSetting.currentPlatform == Platform.Vendor ) {
			ShowManagePanel(
				GameDialogPanelType.NoticeBoard, 
				Language.Get(CurrentPlatformSetting.appTitleID) + " " + 
				Language.Get("STORE_DECLAIMER_1A") + 
				" " + Language.Get(CurrentPlatformSetting.premiumPointNameID) + " " + 
				Language.Get("STORE_DECLAIMER_1B") + 
				" " + Language.Get(CurrentPlatformSetting.premiumPointNameID) + " " + 
				Language.Get("STORE_DECLAIMER_1C")
			);
		}
	}
	
	/// <summary>
	/// The cap is checked before the wait, and the counter is raised only after the load call.
	/// </summary>
	IEnumerator loadFeaturedAD(float delay) {
		if ( _NumInterstitialsLoaded < _MaxNumInterstitials ) {
			yield return new WaitForSeconds(delay);
			MunerisController.LoadInterstitialAd();
			++_NumInterstitialsLoaded;
		}
	}
	
	void checkAndGiveSecondDayReward() {
		OneTimeRewardController.GiveTimedRewards();
	}

	/// <summary>
	/// Subscribes to static events of other systems, and each line has a counterpart in
	/// removeListeners. Because the events are static, a subscription left behind would keep
	/// calling this controller after ResetGameData destroys the store.
	/// </summary>
	void addListeners() {
		ServerSyncController.OnNeighbourUDIDFetchCompleted += onNeighbourUDIDFetchCompleted;
		
		QuestSystem.OnQuestCompleted += onQuestCompleted;
		
		ProductProgressCompleteRewardStar.OnExperienceRewardStarInited += onProductProgressCompleteRewardInited;
		
		InventorySystem.OnInventoryBookOpen += onInventoryOpened;
		
		InventorySystem.OnInventoryBookClose += onInventoryClosed;
		
		Store.OnAllPropsGenerated += onAllStorePropsGenerated;
		
		InteractiveEventSystem.OnFinishInteractiveEvent += onFinishInteractiveEvent;
		
		OptionsController.OnChangeOptionsState += onChangeOptionsState;
		
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
		
		Prime31.EtceteraAndroidManager.askForReviewDontAskAgainEvent += androidAskForReviewDontAskAgain;
		Prime31.EtceteraAndroidManager.askForReviewRemindMeLaterEvent += androidAskForReviewRemindLater;
		Prime31.EtceteraAndroidManager.askForReviewWillOpenMarketEvent += androidAskForReviewOpenMarket;
		
		CoinsReward.OnCollectCoins += onCollectCoins;
		
		CoinsRewardCreator.OnCreateOnlineCoins += onCreateOnlineCoins;
		
		Customer.OnCustomerPaid += onCustomerPaid;
		Customer.OnCustomerLeftDueToNotEnoughSeats += onCustomerLeftDueToNotEnoughSeats;
		Customer.OnCustomerLeftDueToNotEnoughStaffs += onCustomerLeftDueToNotEnoughStaffs;
		Customer.OnCustomerFoundASeat += onCustomerFoundASeat;
		Customer.OnCustomerHostedByStaffs += onCustomerHostedByStaffs;
		
		CurrencyController.OnFinishConvertCurrency += onFinishConvertCurrency;
	}

	/// <summary>
	/// Called only from ResetGameData before a reload, so the next scene's controller can subscribe
	/// again without handlers being doubled.
	/// </summary>
	void removeListeners() {
		ServerSyncController.OnNeighbourUDIDFetchCompleted -= onNeighbourUDIDFetchCompleted;
		
		QuestSystem.OnQuestCompleted -= onQuestCompleted;
		
		ProductProgressCompleteRewardStar.OnExperienceRewardStarInited -= onProductProgressCompleteRewardInited;
		
		InventorySystem.OnInventoryBookOpen -= onInventoryOpened;
		
		InventorySystem.OnInventoryBookClose -= onInventoryClosed;
		
		Store.OnAllPropsGenerated -= onAllStorePropsGenerated;
		
		InteractiveEventSystem.OnFinishInteractiveEvent -= onFinishInteractiveEvent;
		
		OptionsController.OnChangeOptionsState -= onChangeOptionsState;
		
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
		
		Prime31.EtceteraAndroidManager.askForReviewDontAskAgainEvent -= androidAskForReviewDontAskAgain;
		Prime31.EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= androidAskForReviewRemindLater;
		Prime31.EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= androidAskForReviewOpenMarket;
		
		CoinsReward.OnCollectCoins -= onCollectCoins;
		
		CoinsRewardCreator.OnCreateOnlineCoins -= onCreateOnlineCoins;
		
		Customer.OnCustomerPaid -= onCustomerPaid;
		Customer.OnCustomerLeftDueToNotEnoughSeats -= onCustomerLeftDueToNotEnoughSeats;
		Customer.OnCustomerLeftDueToNotEnoughStaffs -= onCustomerLeftDueToNotEnoughStaffs;
		Customer.OnCustomerFoundASeat -= onCustomerFoundASeat;
		Customer.OnCustomerHostedByStaffs -= onCustomerHostedByStaffs;
		
		CurrencyController.OnFinishConvertCurrency -= onFinishConvertCurrency;
	}
	
	/// <summary>
	/// Applies every reward of a completed quest without saving on each one, then saves player data
	/// once at the end. Item rewards save the inventory right away, and reward types other than the
	/// four listed are ignored.
	/// </summary>
	void onQuestCompleted(Quest quest) {
		foreach ( RewardData rd in quest.questInfo.rewards ) {
			switch ( rd.rewardType ) {
			case "coins":
				AddCoins(CurrencyType.BasicCoin, (int)rd.amount, false);
				break;
			case "pCoins":
				AddCoins(CurrencyType.PremiumCoin, (int)rd.amount, false);
				break;
			case "exp":
				GainExp((int)rd.amount, false);
				break;
			case "item":
				InventorySystem.GiftItem(rd.additionalInfo, (int)rd.amount);
				InventorySystem.SaveInventoryItemStoreDatas();
				break;
			}
		}
		
		SavePlayerData();
	}
	
	void onMunerisMsgReceived() {
		UnityEngine.Debug.Log("onMunerisMsgReceived");
	}
	
	/// <summary>
	/// The design button is revealed only after all tutorial steps are finished.
	/// </summary>
	void onAllStorePropsGenerated() {
		if ( TutorSystem.FinishedAllTutor() ) {
			gameView.substantiateDesignButton(true);
		}
	}

	/// <summary>
	/// Splits a product's experience across its interactive steps. Each earlier step pays a fifth
	/// of expGained divided by the remaining steps, at least 1, and the Prepared state pays what is
	/// left. Example: expGained 50 and 3 interactive steps give 2 remaining steps, so each step
	/// pays 0.2*50/2 = 5, and the Prepared state pays 50 - 5*2 = 40.
	/// </summary>
	void onProductProgressCompleteRewardInited(ProductLifeCycle plc) {
		ItemData itemData = plc.getItemData();
		
		int numRemainingStep = plc.getNumInteractiveProgress() - 1;
		
		int expForEachIP = (int)(Mathf.Max(1, Mathf.Round(0.2f * ProductSystem.GetProductGenericData(itemData.categoryIndex, itemData.itemIndex).expGained / numRemainingStep)));
		
		// The remainder is clamped at zero for the case where the minimum of 1 per step already
		// exceeds the product's total.
		if ( plc.state == ProductLifeCycleState.Prepared ) {
			expForEachIP = Mathf.Max(0, ProductSystem.GetProductGenericData(itemData.categoryIndex, itemData.itemIndex).expGained - expForEachIP * numRemainingStep);
		}
		
		GainExp(expForEachIP);
		UpdateGameView();
	}
	
	/// <summary>
	/// Opening and closing the inventory book drive the switch between InInventory and InProgress
	/// in ChangeState.
	/// </summary>
	void onInventoryOpened() {
		ChangeState(GameState.InInventory);
	}
	
	void onInventoryClosed() {
		ChangeState(GameState.InProgress);
	}
	
	/// <summary>
	/// Audio is toggled only when the wanted state differs from the current one, because
	/// ToggleSound and ToggleMusic invert rather than set. High resolution selects quality level 2
	/// and otherwise level 0; other button types are ignored.
	/// </summary>
	void onChangeOptionsState(OptionsBtnType obt, bool isOn){
		switch (obt) {
		case OptionsBtnType.SFX:
			if ( isOn != AudioController.GetAudioController().isSoundOn ) {
				AudioController.ToggleSound();
			}
			break;
		case OptionsBtnType.BGM:
			if ( isOn != AudioController.GetAudioController().isMusicOn ) {
				AudioController.ToggleMusic();
			}
			break;
		case OptionsBtnType.HighResolution:
			if  ( isOn ) {
				QualitySettings.SetQualityLevel(2);
			}
			else {
				QualitySettings.SetQualityLevel(0);
			}
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// As host, the premium points are credited and saved at once, and the purchase-loading dialog
	/// is replaced by a message. While visiting a neighbour, they are only recorded through
	/// PickUpNeighbourCoin and credited once back home.
	/// </summary>
	public void getVenderPoints(int amount){
		if ( GameData.IsHostPlayer ) {
			AddCoins(CurrencyType.PremiumCoin, amount);
		   CloseManagePanel(GameDialogPanelType.PurchaseLoadingDialog);
			ShowManagePanel(GameDialogPanelType.MsgDialog, Language.Get("STORE_EARNED_SOME_MONEY") + ":\n " + amount + " " + Language.Get(CurrentPlatformSetting.premiumPointNameID) );	
		}
		else {
			PickUpNeighbourCoin(CurrencyType.PremiumCoin, amount);
		}
	}

	void onPurchaseLoading() {
		ShowManagePanel(GameDialogPanelType.PurchaseLoadingDialog);
	}
	
	/// <summary>
	/// Online coins lower currentBonusCoin, clamped at zero so a collect without a matching create
	/// cannot push it negative. Every other reward type counts as an offline pickup. Statistics are
	/// saved only when saveStats is set.
	/// </summary>
	void onCollectCoins(RewardType rt, bool saveStats, CurrencyType ct, int amount) {
		if ( rt == RewardType.Online ) {
			currentBonusCoin--;
			if ( currentBonusCoin < 0 ) {
				currentBonusCoin = 0;	
			}
			
			GameData.GameStatisticsDatas.numOfPickBonus++;
			FlurryController.LogEvent("Pick Online Bonus Coins");
		}
		else {
			GameData.GameStatisticsDatas.numOfPickOfflineBonus++;
			FlurryController.LogEvent("Pick Offline Bonus Coins");
		}
		
		if ( saveStats ) {
			GameData.SaveGameStatisticsData();
		}
	}
	
	void onCreateOnlineCoins() {
		++currentBonusCoin;
	}
	
	/// <summary>
	/// Counts the customer and saves statistics before genBonusCoin reads the new total.
	/// </summary>
	void onCustomerPaid(Customer c) {
		++GameData.GameStatisticsDatas.numCustomersServed;
		
		GameData.SaveGameStatisticsData();
		
		genBonusCoin(c);
	}
	
	/// <summary>
	/// A bonus coin appears at the paying customer only for the host, only on every
	/// numOfCustomerForBonusCoin-th customer, and only while currentBonusCoin is at most
	/// limitOfBonusCoin. With the defaults, customers 5, 10, 15 and so on each spawn one; because
	/// the test is &lt;=, one is still created when 40 are already out.
	/// </summary>
	void genBonusCoin(Customer c) {
		if ( 
			GameData.IsHostPlayer &&
			GameData.GameStatisticsDatas.numCustomersServed % numOfCustomerForBonusCoin == 0 &&
			currentBonusCoin <= limitOfBonusCoin
		) {
			CoinsRewardCreator.CreateRewardCoin(c.transform.position, RewardType.Online, container_coins);
			FlurryController.LogEvent("Bonus Coins Data", "Gen From", "Open App Playing from Customers");
		}
	}
	
	/// <summary>
	/// Counts consecutive leaves for lack of seats. From the second such leave onward, each one
	/// shows the tip again until onCustomerFoundASeat resets the streak.
	/// </summary>
	void onCustomerLeftDueToNotEnoughSeats(Customer c) {
		++GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughSeatsInThisSession;
		
		if ( GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughSeatsInThisSession >= 2 ) {
			TutorSystem.ShowGameTips(TipsType.NotEnoughSeats);
		}
	}
	
	/// <summary>
	/// Same streak rule for lack of staff; onCustomerHostedByStaffs resets this one.
	/// </summary>
	void onCustomerLeftDueToNotEnoughStaffs(Customer c) {
		++GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughStaffsInThisSession;
		
		if ( GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughStaffsInThisSession >= 2 ) {
			TutorSystem.ShowGameTips(TipsType.NotEnoughStaffs);
		}
	}
	
	void onCustomerHostedByStaffs(Customer c) {
		GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughStaffsInThisSession = 0;
	}
	
	void onCustomerFoundASeat(Customer c) {
		GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughSeatsInThisSession = 0;
	}
	
	/// <summary>
	/// Copies both balances out of CurrencyController after a conversion so the saved player data
	/// matches.
	/// </summary>
	void onFinishConvertCurrency() {
		GameData.CurrentPlayerData.basicCoins = CurrencyController.PlayerOwnedCurrency[CurrencyType.BasicCoin];
		GameData.CurrentPlayerData.premiumCoins = CurrencyController.PlayerOwnedCurrency[CurrencyType.PremiumCoin];
	}
	
	/// <summary>
	/// Identifies the pressed button by comparing its text with the localized labels, so these
	/// labels must match the ones the alert was built with.
	/// </summary>
	void onAlertButtonClicked(string buttonText){
		if(buttonText == Language.Get("NO")){
			neverRemind();
			FlurryController.LogEvent("Ask For Review", "IOS", "NO");
		}else if(buttonText == Language.Get("STORE_RATE")){
			reviewed();
			FlurryController.LogEvent("Ask For Review", "IOS", "Rated");
		}else if(buttonText == Language.Get("ASK_FOR_LATER")){
			remindLater();
			FlurryController.LogEvent("Ask For Review", "IOS", "Remind Later");
		}
	}
	/// <summary>
	/// The Android review-prompt outcomes map onto the same three handlers as the alert buttons.
	/// </summary>
	void androidAskForReviewDontAskAgain(){
		neverRemind();
		FlurryController.LogEvent("Ask For Review", "IOS", "NO");
	}
	void androidAskForReviewRemindLater(){
		remindLater();
		FlurryController.LogEvent("Ask For Review", "IOS", "Remind Later");
	}
	void androidAskForReviewOpenMarket(){
		reviewed();
		FlurryController.LogEvent("Ask For Review", "IOS", "Rated");
	}
	
	/// <summary>
	/// Marks the rating prompt as answered for the current version only, so askForRanking can ask
	/// again once the version changes.
	/// </summary>
	void neverRemind(){
		GameData.GameStatisticsDatas.isAskedForRate[CurrentPlatformSetting.version] = true;
		GameData.SaveGameStatisticsData();
	}
	
	/// <summary>
	/// Besides marking the version as asked, iOS opens the store page, while Android grants 30
	/// premium coins, saves and shows a thank-you message.
	/// </summary>
	void reviewed(){
		GameData.GameStatisticsDatas.isAskedForRate[CurrentPlatformSetting.version] = true;
		GameData.SaveGameStatisticsData();
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL(CurrentPlatformSetting.itunesURL+CurrentPlatformSetting.ituneID);
		}
		else if ( Application.platform == RuntimePlatform.Android ) { 
			AddCoins(CurrencyType.PremiumCoin, 30);
			SavePlayerData();
			ShowManagePanel(GameDialogPanelType.MsgDialog, Language.Get("THANKYOU") + " !" + Language.Get("STORE_REWARDED") + " 30 " + Language.Get(CurrentPlatformSetting.premiumPointNameID) + "! " );
		}
	}
	
	/// <summary>
	/// Pushes the next allowed prompt eight hours ahead (8*60*60 = 28800 s); askForRanking waits
	/// until that time has passed.
	/// </summary>
	void remindLater(){
		GameData.GameStatisticsDatas.nextDisplayAskForReviewTime = TimeManager.GetTargetDateTime(8 * 60 * 60);
		GameData.SaveGameStatisticsData();
	}
	
	/// <summary>
	/// Only the Quit button of the back-button alert acts here; Cancel does nothing.
	/// </summary>
	void alertButtonClickedEvent( string buttonText ) {
		if ( buttonText == Language.Get("QUIT") ) {
			StartCoroutine(quitGame());
		}
	}	
	
	/// <summary>
	/// Runs the same save path as a real quit, waits one frame, then kills the process outright.
	/// </summary>
	IEnumerator quitGame ( ) {
		UnityEngine.Debug.Log("- Quit Game -");
		
		OnApplicationQuit();
		
		yield return null;
		
		Process.GetCurrentProcess().Kill();
		
		UnityEngine.Debug.Log("Should not show this log");
	}
	
	/// <summary>
	/// The flag makes the corrupted-data log and analytics event fire once instead of on every
	/// frame.
	/// </summary>
	public void LateUpdate() {
		if ( GameData.IsCriticalDataCorrupted && (!_IsFetchingDataFromServer) ) {
			_IsFetchingDataFromServer = true;
			UnityEngine.Debug.Log("## Found corrupted data ##");
			FlurryController.LogEvent("Sync: Found local corrupted data, sync from server");
		}
		
		// frameCount % 30 == 0 holds on frames 30, 60, 90 and so on, so a full collection runs
		// about twice a second at 60 fps.
		if ( (Time.frameCount % _forceGCInterval) == 0 ) {
			System.GC.Collect();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		//pressed the back button
		//If the tutorial is finished and there are no panel is showing
		//show the quit dialog
		if ( Input.GetKeyUp(KeyCode.Escape) 
			&& TutorSystem.FinishedAllTutor()
			&& !IsPanelOpened(GameDialogPanelType.MsgDialog2)
			&& !IsPanelOpened(GameDialogPanelType.MsgDialog)
			&& !IsPanelOpened(GameDialogPanelType.NotificationPanel)
			&& !IsPanelOpened(GameDialogPanelType.OfflineEarning)
			&& !IsPanelOpened(GameDialogPanelType.QuestCompleteDialog)
			&& !IsPanelOpened(GameDialogPanelType.MainMenuDialog)
			&& !IsPanelOpened(GameDialogPanelType.YesNoPanel)
			&& !IsPanelOpened(GameDialogPanelType.LevelUpDialog)
			&& !IsPanelOpened(GameDialogPanelType.NotEnoughCoinsDialog)
			&& !IsPanelOpened(GameDialogPanelType.ProductLevelUpDialog)
			&& !IsPanelOpened(GameDialogPanelType.QuestDialog)
			&& !IsPanelOpened(GameDialogPanelType.NewsDialog)
			&& !IsPanelOpened(GameDialogPanelType.OptionsDialog)
			&& !IsPanelOpened(GameDialogPanelType.ProductLevelUpDialog)
			&& !IsPanelOpened(GameDialogPanelType.PurchaseDialog)
			&& !IsPanelOpened(GameDialogPanelType.NewsDialog)
			&& !IsPanelOpened(GameDialogPanelType.ConventCoinsDialog)
			&& !IsPanelOpened(GameDialogPanelType.NewsDialog)
			&& !IsPanelOpened(GameDialogPanelType.NoticeBoard)
			&& !IsPanelOpened(GameDialogPanelType.SalesTutor)
			&& !IsPanelOpened(GameDialogPanelType.SellingDialog)
			&& !IsPanelOpened(GameDialogPanelType.StaffPreparingDialog)
			&& !IsPanelOpened(GameDialogPanelType.TookPhotoPanel)
			&& !IsPanelOpened(GameDialogPanelType.VIPInfoDialog)
			&& !IsPanelOpened(GameDialogPanelType.VIPSelectionDialog)
			) {
			// Store settings are saved before the alert opens, in case the player quits from it;
			// the safe save skips writing while the inventory is open. First-time players see a
			// different message.
			SaveAllStoreSettings(true);
			if( Initialization.IsFirstTimePlayer ){
				EtceteraAndroid.showAlert(Language.Get("QUIT"), Language.Get("STORE_QUIT_MSG1"), Language.Get("QUIT"), Language.Get("CANCEL"));
			}else{
				EtceteraAndroid.showAlert(Language.Get("QUIT"), Language.Get("STORE_QUIT_MSG2"), Language.Get("QUIT"), Language.Get("CANCEL"));
			}
		}
	} // end of update 

	/// <summary>
	/// The scene's single controller, set in Awake. Static members that touch views, the store or
	/// the camera fail with a null reference until it is set.
	/// </summary>
	static GameController _Instance;
	public static GameController GetInstance(){ 
		return _Instance; 
	}
	
	/// <summary>
	/// Hides the remind icon while in photo mode. Leaving photo mode re-runs the level check that
	/// was skipped while it was on.
	/// </summary>
	public  static void ToPhotoMode( bool isOn ){
		RemindSystem.ShowRemindIcon(!isOn);
		
		IsInPhotoMode = isOn;
		
		if ( !IsInPhotoMode ) {
			CheckLevelUp();
		}
	}
	
	/// <summary>
	/// Returns the static state to defaults at the end of ResetGameData. The state becomes
	/// InProgress, the panel map is emptied for the new scene to refill, and the dialog list is
	/// emptied. Store input is re-enabled through the current _Instance.
	/// </summary>
	static void Reset() {
		State = GameState.InProgress;
		
		ManagePanelMaps = new Dictionary<GameDialogPanelType, GameDialogPanel>();
		
		IsInPhotoMode = false;
		ItemNote.MasterEnabled = true;
		ActionSelectableItem.MasterLockAction = false;
		SelectionSystem.DragToCancelSelection = true;
		
		EnableStoreInteraction(true);
		
		_ActiveDialogs = new List<GameObject>();
	}
	
	/// <summary>
	/// Switching to the current state does nothing. Entering InProgress always restores the
	/// selection flags, disables furnishing and re-enables input. Only when it comes from
	/// InInventory does it also put staff back, rebuild props, swap panels and music, and save
	/// everything. Entering InInventory does its setup only when coming from InProgress; from any
	/// other state, only State changes.
	/// </summary>
	public static void ChangeState(GameState gs){
		if ( gs == State ) {
			return;
		}
		
		switch(gs){
		case GameState.InProgress:
			ItemNote.MasterEnabled = true;
			ActionSelectableItem.MasterLockAction = false;
			SelectionSystem.DragToCancelSelection = true;
			
			Store.CurrentStore.furnishingSystem.enable(false);
			Store.CurrentStore.customerGenerator.setLockState(false);
			CameraManager.EnableCam(CameraType.FaceCamUIs_NonScaled, true);
			EnableStoreInteraction(true);
			
			if ( State == GameState.InInventory ) {
				StaffServiceManager.IsEnabled = true;
				StaffManager.RemoveStaffsFromFurnishSys();
				
				Store.CurrentStore.showGroundProps(true);
				Store.CurrentStore.processPropsData();
				NavigationPanelController.ShowFreeRotationBtn(true, true);
				NavigationPanelController.ShowFreeCamBtnsGroup(false);
				InventorySystem.ShowInventoryStatsPanel(false);
				InventorySystem.ShowSelectedItemPanel(false);
				InventorySystem.ShowExternalItemPanel(false);
				_Instance.gameView.showNormalGamePanels(true);
				AudioController.PlayMusic(0);
				
				// A full, not safe, save, because the inventory is closed by now and the furnished
				// layout has to be written.
				SaveAll(false);
			}
			break;
		case GameState.InInventory:
			if ( State == GameState.InProgress ) {
				// If a neighbour fetch is under way, the store is saved before it is taken apart
				// for furnishing.
				if ( ServerSyncController.GetNeighbourUDIDStatus() == ServerSyncController.ServerCheckStatus.InProgress ) {
					SaveAllStoreSettings(true);
				}
				
				// Selection, staff path checks and all staff tasks are stopped first. Tables and
				// customers are then cleared and the customer generator is stopped and locked
				// before staff are integrated into the furnishing system.
				ItemNote.MasterEnabled = false;
				ActionSelectableItem.MasterLockAction = true;
				SelectionSystem.DragToCancelSelection = false;
				SelectionSystem.SetSelectedItem(null);
				StaffManager.CancelAllPathChecking();
				StaffServiceManager.IsEnabled = false;
				StaffServiceManager.RemoveTasksAssignedFromAllStaffs();
				StaffServiceManager.RemoveAllPendingTasks();
				
				Store.CurrentStore.furnishingSystem.enable(true);
				Store.CurrentStore.closeDoorNow();
				Store.CurrentStore.clearAllTables();
				Store.CurrentStore.removeAllCustomers();
				StaffManager.IntegrateStaffsIntoFurnishSys();
				Store.CurrentStore.customerGenerator.stopGenerateRoutine();
				Store.CurrentStore.customerGenerator.setLockState(true);
				CameraManager.EnableCam(CameraType.FaceCamUIs_NonScaled, false);
				
				InventorySystem.ShowInventoryStatsPanel(true);
				_Instance.gameView.showNormalGamePanels(false);
				
				FreeCamController.EnableFreeCamMode(false);
				
				NavigationPanelController.ShowFreeRotationBtn(false, true);
				
				AudioController.PlayMusic(1);
			}
			break;
		}
		// Set last so the branches above can still compare against the previous state.
		State = gs;
	}
	
	/// <summary>
	/// Reference-counts open dialogs: the first registration turns store touch and camera input
	/// off. Registering the same object twice is refused with a log, so one DeductDialog is enough
	/// to remove it.
	/// </summary>
	public static void AddDialog(GameObject dialog) {
		if ( !_ActiveDialogs.Contains(dialog) ) {
			_ActiveDialogs.Add (dialog);
			
			if ( _ActiveDialogs.Count == 1 ) {
				EnableStoreInteraction(false);
			}
		} else {
			UnityEngine.Debug.Log("Dialog already registered");
		}
	}
	
	/// <summary>
	/// True only if gdpanel is the panel registered for gdpt and that panel's object is in the
	/// active dialog list.
	/// </summary>
	public static bool IsThisPanelThisTypeAndOpened(GameDialogPanel gdpanel, GameDialogPanelType gdpt) {
		if ( GameController.ManagePanelMaps.ContainsKey(gdpt) ) {
			return ManagePanelMaps[gdpt].Equals(gdpanel) && IsPanelOpened(gdpt);
		} 
		return false;
	}
	
	public static bool IsThisPanelThisType(GameDialogPanel gdpanel, GameDialogPanelType gdpt) {
		if ( GameController.ManagePanelMaps.ContainsKey(gdpt) ) {
			GameDialogPanel panel = GameController.ManagePanelMaps[gdpt];
			return panel.Equals(gdpanel);
		} 
		return false;
	}
	
	/// <summary>
	/// An unregistered type counts as not open.
	/// </summary>
	public static bool IsPanelOpened(GameDialogPanelType gdpt) {
		if ( GameController.ManagePanelMaps.ContainsKey(gdpt) ) {
			return IsPanelOpened(GameController.ManagePanelMaps[gdpt].gameObject);	
		}
		
		return false;
	}
	
	public static bool IsPanelOpened(GameObject dialog) {
		return _ActiveDialogs.Contains(dialog);
	}
	
	/// <summary>
	/// Input comes back only when the last active dialog is removed; removing an unregistered
	/// object just logs.
	/// </summary>
	public static void DeductDialog(GameObject dialog) {
		if ( _ActiveDialogs.Contains(dialog) ) {
			_ActiveDialogs.Remove (dialog);
			
			if ( _ActiveDialogs.Count <= 0 ) {
				EnableStoreInteraction(true);
			}
		} else {
			UnityEngine.Debug.Log("Dialog not registered?");
		}
	}
	
	public void initCurrencyController() {
		CurrencyController.InitAmount(GameData.CurrentPlayerData.basicCoins, GameData.CurrentPlayerData.premiumCoins);
	}
	
	public void initEnvSystem() {
		EnviromentSystem.InitEnvSystem(GameData.CurrentPlayerData.playerLevel);
	}

	/// <summary>
	/// Refreshes the HUD, inventory and product stats. It needs _Instance, so it must not run
	/// before Awake.
	/// </summary>
	public static void UpdateGameView() {
		_Instance.gameView.updateStats();
		_Instance.inventorySystem.updateStats();
		ProductSystem.UpdateStats();
	}

	/// <summary>
	/// Store settings are saved before player data. With safeSave set, the store part is skipped
	/// while the inventory is open.
	/// </summary>
	public static void SaveAll(bool safeSave) {
		
		SaveAllStoreSettings(safeSave);
		SavePlayerData();
	}
	
	/// <summary>
	/// An unsafe save always writes all store data. A safe save passes areAllPropsGenerated as the
	/// first flag and writes only while the inventory is closed.
	/// </summary>
	public static void SaveAllStoreSettings(bool safeSave) {
		if ( safeSave ) {
			if ( InventorySystem.CurrentInventoryDisplayMode == InventoryDisplayMode.Close ) {
				Store.SaveCurrentStoreData(Store.CurrentStore.areAllPropsGenerated, true, true);
			} else {
				//	Keep last saved data to prevent this being a naked tycoon when reloaded.
				//	The save will be done when inventory is closed
			}
		} else {
			Store.SaveCurrentStoreData(true, true, true);
		}
	}
	
	public static void SaveProductLifeCycles() {
		Store.SaveCurrentStoreData(false, true, false);
	}
	
	public static void SaveProductPools() {
		Store.SaveCurrentStoreData(false, false, true);
	}
	
	public static void SavePlayerData() {
		GameData.SavePlayerData();
	}

	/// <summary>
	/// Deletes the saved files of store, player, VIP, inventory, staff, quests, products and
	/// tutorial. It then marks the player as first-time, rewinds the tutorial to step 0 and reloads
	/// the store scene through ReloadStore, which rebuilds GameData.
	/// </summary>
	public static void ResetGame() {
		//reset all the saved files:
		Store.DeleteStoreData();
		
		Store.DeleteVersionedStoreData();
		
		GameData.DeletePlayerData();
		VIPSystem.DeleteVIPData();
		InventorySystem.DeleteData();
		
		StaffManager.DeleteData();
		QuestSystem.DeleteData();
		ProductSystem.DeleteData();
		
		TutorSystem.DeleteData();
		Initialization.IsFirstTimePlayer = true;
		
		TutorSystem.CleanAllTutorSteps();
		TutorSystem.BackToTutorStep(0);
		TutorSystem.isProductCreatorShowingTutorial = false;
		ReloadStore();
	}
	
	/// <summary>
	/// Brings audio in line with the saved options by toggling only on a mismatch, then restores
	/// the saved camera angles.
	/// </summary>
	public static void ApplyOptionChoicesToGame(){
		if ( GameData.OptionsDatas.canSFX != AudioController.IsSoundOn() ) {
			AudioController.ToggleSound();
		}
		if ( GameData.OptionsDatas.canBGM != AudioController.IsMusicOn() ) {
			AudioController.ToggleMusic();
		}
		_Instance.touchOrbit.x = GameData.OptionsDatas.camAngleX;
		_Instance.touchOrbit.y = GameData.OptionsDatas.camAngleY;
	}
	
	/// <summary>
	/// From level 5 on, and only once the login-dialog flag is set, each call may show the native
	/// review prompt. The version key is added as not-asked the first time a version is seen. It is
	/// called from Start, on resume from pause, and after each level-up.
	/// </summary>
	void askForRanking() {
		if ( GameData.CurrentPlayerData.playerLevel >= 5 ) {			
			if ( !GameData.GameStatisticsDatas.isOpendLoginFBDialog ) {
				return;
			}
			if(!GameData.GameStatisticsDatas.isAskedForRate.ContainsKey(CurrentPlatformSetting.version)){
				GameData.GameStatisticsDatas.isAskedForRate.Add(CurrentPlatformSetting.version, false);
			}
			// Asks only on every third login count; loginTimes rises on every check, shown or not.
			// The cooldown also has to have expired.
			if(GameData.GameStatisticsDatas.isAskedForRate[CurrentPlatformSetting.version] == false && GameData.GameStatisticsDatas.loginTimes %3 == 0 && TimeManager.GetRemainingTime(GameData.GameStatisticsDatas.nextDisplayAskForReviewTime) <= 0 ){
				EtceteraAndroid.askForReviewNow(Language.Get("STORE_RATE"), Language.Get("STORE_RATE") + Language.Get(CurrentPlatformSetting.appTitleID) +"! "+ Language.Get("THANKYOU") + "!", CurrentPlatformSetting.currentPlatform == Platform.Vendor);
			}
			GameData.GameStatisticsDatas.loginTimes++;
			GameData.SaveGameStatisticsData();
		}
	}
	
	/// <summary>
	/// Android only. While no login has been counted, it stamps the first login time, then reports
	/// according to which day band since then the current time falls in. Example: 36 hours is
	/// 129600 s, inside 86400..172800, so the first band is reported; exactly 172800 s also lands
	/// in the first band because that band is tested first. Past four days, nothing is reported.
	/// </summary>
	void checkFinishPPA() {
		if( Application.platform == RuntimePlatform.Android ){
			if ( GameData.GameStatisticsDatas.numOfLoggedIn < 1 ) {
				GameData.CurrentPlayerData.FirstLoginTime = DateTime.Now;
			}
			
			DateTime dt = GameData.CurrentPlayerData.FirstLoginTime;
			
			int timeSpent = (int)(DateTime.Now - dt).TotalSeconds;
			
			int oneDayInSec = 86400;
			
			if ( ( timeSpent >= oneDayInSec ) && ( timeSpent <= oneDayInSec * 2 ) ) {
				 MunerisController.Report("4");
			}
			else if ( ( timeSpent >= oneDayInSec * 2 ) && ( timeSpent <= oneDayInSec * 3 ) ) {
				MunerisController.Report("5");
			}
			else if ( ( timeSpent >= oneDayInSec * 3 ) && ( timeSpent <= oneDayInSec * 4 ) ) {
				MunerisController.Report("6");
			}
		}
	}
	
	void increasePlayerLogin() {
		
		++GameData.GameStatisticsDatas.numOfLoggedIn;
		GameData.SaveGameStatisticsData();
	}
	
	/// <summary>
	/// Also called directly by quitGame, so the end-game save runs before the process is killed.
	/// </summary>
	void OnApplicationQuit () {
		if ( Application.isPlaying ) {
			UnityEngine.Debug.Log("! quit app !");
			enterEndGameRoutine();
			
		}
	}
	
	/// <summary>
	/// On Android, the GL state is invalidated on every pause and resume. With a store loaded,
	/// pausing saves and records the logout time, and resuming a running store pays offline
	/// earnings for the time away. Notifications are scheduled on pause and cancelled on resume,
	/// where the rating prompt is also checked.
	/// </summary>
	void OnApplicationPause (bool paused) {
		if( Application.platform == RuntimePlatform.Android ){
			 GL.InvalidateState();
		}
		if ( Store.CurrentStore ) {
			if ( paused ) {
				enterPauseGameRoutine();
			}
			else if ( Store.CurrentStore.state == StoreState.Running ) {
				RedeemOfflineEarning();
			}
		}

		if(paused){ 
			checkNotification(); 
		}
		else{ 
			stopNotification();
			askForRanking();
		}
	}
	
	/// <summary>
	/// Host-only shutdown. It records the logout time that RedeemOfflineEarning later measures
	/// from, schedules notifications, saves pickable and statistics data, and gives a first-time
	/// player one timed premium reward if none exists. It ends with a safe full save.
	/// </summary>
	void enterEndGameRoutine() {
		if ( GameData.IsHostPlayer ) {
			GameData.CurrentPlayerData.lastLogoutTime = TimeManager.GetCurrentDateTime();
			
			StaffManager.LeaveAppStaffRemainingTimeChecking();
			checkFinishPPA();
			checkNotification();
			GameData.PickableDatas.lastTimeGenPickableItem = DateTime.Now;
			GameData.SavePickableData();
			GameData.SaveGameStatisticsData();
			if ( Initialization.IsFirstTimePlayer ) {
				// The Count < 1 test keeps repeated pauses and quits from adding the reward more
				// than once. The reward carries 200 premium coins and two target times, 24 and 48
				// hours ahead.
				if ( GameData.TimedRewardDatas.Count < 1 ) {
					UnityEngine.Debug.Log("*************************game controller add time reward***********************");
					OneTimeRewardController.AddTimedReward(
						new TimedReward(
							"1", 
							CurrencyType.PremiumCoin, 
							200, 
							Language.Get("STORE_DAILY_REWARD_MSG1A"), 
							Language.Get("STORE_DAILY_REWARD_MSG1A"), 
							TimeManager.GetTargetDateTime(24 * 60 * 60), 
							TimeManager.GetTargetDateTime(48 * 60 * 60),
							0.5f
						)
					);				
				}
			}
			SaveAll(true);
		}
	}
	
	/// <summary>
	/// Same as enterEndGameRoutine, except that notifications are scheduled by OnApplicationPause
	/// and unused assets are unloaded for every player, host or not.
	/// </summary>
	void enterPauseGameRoutine() {
		if ( GameData.IsHostPlayer ) {
			GameData.CurrentPlayerData.lastLogoutTime = TimeManager.GetCurrentDateTime();
			
			StaffManager.LeaveAppStaffRemainingTimeChecking();
			
			checkFinishPPA();
			GameData.PickableDatas.lastTimeGenPickableItem = DateTime.Now;
			GameData.SavePickableData();
			GameData.SaveGameStatisticsData();
			
			if ( Initialization.IsFirstTimePlayer ) {
				if ( GameData.TimedRewardDatas.Count < 1 ) {
					UnityEngine.Debug.Log("*************************game controller add time reward***********************");
					OneTimeRewardController.AddTimedReward(
						new TimedReward(
							"1", 
							CurrencyType.PremiumCoin, 
							200, 
							Language.Get("STORE_DAILY_REWARD_MSG1A"), 
							Language.Get("STORE_DAILY_REWARD_MSG1A"), 
							TimeManager.GetTargetDateTime(24 * 60 * 60), 
							TimeManager.GetTargetDateTime(48 * 60 * 60),
							0.5f
						)
					);				
				}
			}
			SaveAll(true);
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// This overload saves; GainExp(amount, false) leaves saving to the caller, as onQuestCompleted
	/// does.
	/// </summary>
	public static void GainExp ( int amount ) {
		GainExp(amount, true);
	}
	
	/// <summary>
	/// The sound always plays, but experience is added only while the level is below the number of
	/// level entries, so at the top level it is dropped.
	/// </summary>
	public static void GainExp ( int amount, bool save ) {
		AudioController.PlayOneShot(17);

		if ( GameData.CurrentPlayerData.playerLevel < GameData.LevelExpRequestDatas.Count ) {
			GameData.CurrentPlayerData.playerExp += amount;
			CheckLevelUp();
			UpdateGameView();
			if ( save ) {
				SavePlayerData();
			}
		}
	}
	
	/// <summary>
	/// Walks up the levels from the current one and stops at the first whose expNeed is not met, so
	/// several levels can be gained at once with their gifts summed. Example: level 2 with 500 exp
	/// and needs of 300, 450 and 600 for levels 3 to 5 ends at level 4, paying the gifts of levels
	/// 3 and 4. Experience is not consumed.
	/// </summary>
	private static void CheckLevelUp() {
		if ( !IsInPhotoMode ) {
			int exp = GameData.CurrentPlayerData.playerExp;
			int lv = GameData.CurrentPlayerData.playerLevel;
			int limit = GameData.LevelExpRequestDatas.Count;
			
			int basicCoinGift = 0, premiumCoinGift = 0;
			
			bool levelUpHappened = false;
			
			if ( lv == GameData.LevelExpRequestDatas.Count ) {
				return;
			}
			
			for ( int i = lv + 1; i <= limit; i++ ) {
				if(  exp >= GameData.LevelExpRequestDatas[i].expNeed ) {
					levelUpHappened = true;
					lv++;
					
					if ( GameData.LevelExpRequestDatas[i].giftInfo.giftType == GiftType.Coins ) {
						basicCoinGift += GameData.LevelExpRequestDatas[i].giftInfo.valueOfGift;
					}
					else {
						premiumCoinGift += GameData.LevelExpRequestDatas[i].giftInfo.valueOfGift;
					}
					
					// The extra 20 premium coins come only when level 3 is reached during this
					// walk.
					if ( lv == 3 ) {
						GenOfflineRewardSystem.GenPremiumCoin(20);
					}
				}else {
					break;
				}
			}
			
			// Gifts are added before the new level is stored, and each AddCoins call saves player
			// data.
			if ( levelUpHappened ) {
				
				AddCoins(CurrencyType.BasicCoin, basicCoinGift);
				AddCoins(CurrencyType.PremiumCoin, premiumCoinGift);
				
				GameData.CurrentPlayerData.playerLevel = lv;
				
				// The product-creator slot count only grows to the new level's unlock value; it is
				// never lowered.
				if(GameData.CurrentPlayerData.ownProductCreatorSlot < MarketSystem.UnlockSlotReqDatas[lv].UnlockProductCreator){
					GameData.CurrentPlayerData.ownProductCreatorSlot = MarketSystem.UnlockSlotReqDatas[lv].UnlockProductCreator;
				}
				
				// Every other panel is closed, except a product level-up dialog, before the
				// level-up dialog opens.
				CloseAllPanelExcept(GameDialogPanelType.ProductLevelUpDialog);
				
				// The gift totals travel as strings because this overload takes text;
				// ShowManagePanel parses them back with int.Parse.
				ShowManagePanel(GameDialogPanelType.LevelUpDialog, lv, basicCoinGift.ToString(), premiumCoinGift.ToString(), TweeningType.Scale);	
				
				EnviromentSystem.updateEnvByLv(lv);
				AudioController.PlayOneShot(13);
				FlurryController.LogEvent("Cafe Level", "Level", GameData.CurrentPlayerData.playerLevel.ToString());
				// Gives the rating prompt another chance after each level-up.
				_Instance.askForRanking();
				
				if ( OnFinishLevelUp != null ) {
					OnFinishLevelUp(GameData.CurrentPlayerData.playerLevel);
				}
			}
			// This report runs on every call from level 3 up, whether or not a level was gained.
			if(GameData.CurrentPlayerData.playerLevel>=3){
				MunerisController.Report("2");
			}
		}
	}
	
	/// <summary>
	/// Returns -1 for levels above the table's entry count; other levels are looked up by index
	/// directly.
	/// </summary>
	public static int GetLevelRequiredExp(int lv)
	{
		if( lv > GameData.LevelExpRequestDatas.Count )
			return -1;
		
		return GameData.LevelExpRequestDatas[lv].expNeed;
	}
	
	// To show the panel when the product level up
	public static void ProductLevelUp(string categoryIndex, string itemIndex) {
		
		// Opens the dialog first and then fills it for the product. The panel type must be
		// registered, because the map is indexed directly.
		ShowManagePanel( GameDialogPanelType.ProductLevelUpDialog, TweeningType.Scale);
		ProductLevelUpDialog plvDialog = GameController.ManagePanelMaps[GameDialogPanelType.ProductLevelUpDialog].GetComponent<ProductLevelUpDialog>();
		plvDialog.initProductLevel(categoryIndex, itemIndex);
	}
	
	/// <summary>
	/// Affordability is checked against the GameData balances. Only then does CurrencyController
	/// deduct, after which the new balances are copied back and saved. Returns whether the spend
	/// happened.
	/// </summary>
	public static bool SpendCoins(CurrencyType ct, int amount) {
		bool b = CanSpendCoins(ct, amount);
		
		if ( b ) {
			CurrencyController.SpendCoins(ct, amount);
			SetCoinsFromCurrencyController(true);
		}
		return b;
	}
	
	/// <summary>
	/// Unknown currency types always return false; spending an amount equal to the balance is
	/// allowed.
	/// </summary>
	public static bool CanSpendCoins(CurrencyType gc, int amount) {
	
		bool b = false;
		switch(gc){
		case CurrencyType.BasicCoin:
			if ( GameData.CurrentPlayerData.basicCoins >= amount ) {
				b = true;
			} break;
		case CurrencyType.PremiumCoin:
			if ( GameData.CurrentPlayerData.premiumCoins >= amount ) {
				b = true;
			} break;
		}
		
		return b;
	}
	public static void AddCoins(CurrencyType ct, int amount) {
		AddCoins(ct, amount, true);
	}
	
	/// <summary>
	/// CurrencyController holds the count and the result is mirrored into player data. With save
	/// false, as for quest rewards, nothing is written.
	/// </summary>
	public static void AddCoins(CurrencyType ct, int amount, bool save) {
		CurrencyController.AddCoins(ct, amount);
		SetCoinsFromCurrencyController(save);
	}
	
	/// <summary>
	/// Writes the basic balance without saving and the premium balance with the given flag, so at
	/// most one save covers both. It then plays the coin sound and refreshes the views.
	/// </summary>
	private static void SetCoinsFromCurrencyController(bool save) {
		SetCoin(CurrencyType.BasicCoin, CurrencyController.PlayerOwnedCurrency[CurrencyType.BasicCoin], false);
		SetCoin(CurrencyType.PremiumCoin, CurrencyController.PlayerOwnedCurrency[CurrencyType.PremiumCoin], save);
		AudioController.PlayOneShot(5);
		UpdateGameView();
	}
	
	private static void SetCoin(CurrencyType ct, int amount) {
		SetCoin(ct, amount, true);
	}
	
	/// <summary>
	/// Negative amounts are ignored and the stored balance stays unchanged; other currency types
	/// only trigger the optional save.
	/// </summary>
	private static void SetCoin(CurrencyType ct, int amount, bool save) {
		if ( amount < 0 ) {
			return;	
		}
		
		switch(ct){
		case CurrencyType.BasicCoin:
			GameData.CurrentPlayerData.basicCoins = amount;
			break;
		case CurrencyType.PremiumCoin:
			GameData.CurrentPlayerData.premiumCoins = amount;
			break;
		}
		
		if ( save ) {
			SavePlayerData();
		}
	}
	
	/// <summary>
	/// Checks the premium balance first. The conversion result reaches player data through
	/// onFinishConvertCurrency when CurrencyController raises its completion event.
	/// </summary>
	public static void ConvertCoins(int amount) {
		if ( CanSpendCoins(CurrencyType.PremiumCoin, amount) ) {
			CurrencyController.ConvertCoins(amount);
		} else {					
			ShowManagePanel(GameDialogPanelType.NotEnoughPremiumCoinsDialog);
		}
		UpdateGameView();
	}
	
	/// <summary>
	/// Tutorial step 11 is completed here, and the next step follows after _tutorWaitingTime
	/// through the coroutine started by name. Rewards are exclusive: a successful premium roll pays
	/// only the premium gifts, otherwise only the coin and experience gifts are paid, each with its
	/// own effect at position v.
	/// </summary>
	void onFinishInteractiveEvent(InteractiveEventData ied, Vector3 v ){
		
		if ( checkNeedTutor(11) ){
			finishTutor(11);
			StartCoroutine("toNextTutor",_tutorWaitingTime);
		}
		
		if ( InteractiveEventSystem.CanGetPremiumCoins(ied.chanceToGetPremiumCoins) ) {
			for ( int i = 0; i < ied.interactiveEventGift.Length; i++ ) {
				if ( ied.interactiveEventGift[i].giftType == GiftType.PremiumCoins ) {
					AddCoins(CurrencyType.PremiumCoin, ied.interactiveEventGift[i].valueOfGift);
					RecieveAndSpendCoinEffController.CreateGainPremiumCoinsEff(v, ied.interactiveEventGift[i].valueOfGift);
				}
			}
		}
		else {
			for ( int i = 0; i < ied.interactiveEventGift.Length; i++ ) {
				if ( ied.interactiveEventGift[i].giftType == GiftType.Coins ) {
					AddCoins(CurrencyType.BasicCoin, ied.interactiveEventGift[i].valueOfGift);
					RecieveAndSpendCoinEffController.CreateGainCoinsEff(v, ied.interactiveEventGift[i].valueOfGift);
				} else if ( ied.interactiveEventGift[i].giftType == GiftType.Exp ) {
					GainExp(ied.interactiveEventGift[i].valueOfGift);
					RewardStarCreator.CreateRewardStar(v);
				}
			}
		}
		
		FlurryController.LogEvent("Special Event");
	}

	/// <summary>
	/// Registers the panel for a type or replaces the existing one. Reset empties ManagePanelMaps,
	/// so panels register again after each reload.
	/// </summary>
	public static void RegisterManagePanel(GameDialogPanelType gdpt, GameDialogPanel gdp){
		ManagePanelMaps[gdpt] = gdp;
	}

	/// <summary>
	/// The short overloads fill in amount 0, empty messages and TweeningType.Hide where not given,
	/// and all end in the five-argument version.
	/// </summary>
	public static void ShowManagePanel(GameDialogPanelType gdpt){
		ShowManagePanel(gdpt,0,"","",TweeningType.Hide);
	}
	
	public static void ShowManagePanel(GameDialogPanelType gdpt, TweeningType tt){
		ShowManagePanel(gdpt,0,"","",tt);
	}

	public static void ShowManagePanel(GameDialogPanelType gdpt, int amount){
		ShowManagePanel(gdpt,amount,"","",TweeningType.Hide);
	}

	public static void ShowManagePanel(GameDialogPanelType gdpt, string msg, TweeningType tt){
		ShowManagePanel(gdpt,0,msg,"",tt);
	}
	
	public static void ShowManagePanel(GameDialogPanelType gdpt, string msg){
		ShowManagePanel(gdpt,0,msg,"",TweeningType.Hide);
	}
	
	public static void ShowManagePanel(GameDialogPanelType gdpt, string msg, string msg2){
		ShowManagePanel(gdpt,0,msg,msg2,TweeningType.Hide);
	}

	public static void ShowManagePanel(
		GameDialogPanelType gdpt, 
		string msg, 
		string msg2, 
		DialogInfo.EmptyDelegate yesAction, 
		DialogInfo.EmptyDelegate noAction
	) {
		if ( !ManagePanelMaps.ContainsKey(gdpt) ) {
			UnityEngine.Debug.LogWarning("Do not have the specified panel");
			
			return;
		}
		
		// Each delegate goes to its own button: yesAction for Yes, noAction for No. They replace
		// the actions of an earlier call, so a dialog closed without an answer leaves none behind.
		ManagePanelMaps[gdpt].dialogInfo.yesAction = yesAction;
		ManagePanelMaps[gdpt].dialogInfo.noAction = noAction;
		
		ShowManagePanel(gdpt, 0, msg, msg2, TweeningType.Hide);
	}
	
	/// <summary>
	/// Unregistered types only log a warning. Otherwise the panel is enabled first, then its
	/// background material and contents are set by type; types not listed are shown with nothing
	/// else changed.
	/// </summary>
	public static void ShowManagePanel(GameDialogPanelType gdpt, int amount, string msg, string msg2, TweeningType tt ){
		if(!ManagePanelMaps.ContainsKey(gdpt)){
			UnityEngine.Debug.LogWarning("Do not have the specified panel");
			return;
		}

		ManagePanelMaps[gdpt].enable(true, tt);
		GameDialogInfo info = ManagePanelMaps[gdpt].GetComponentInChildren<GameDialogInfo>();
		switch(gdpt){
		case GameDialogPanelType.NotEnoughPremiumCoinsDialog:
			LoadBG(true, gdpt, _NormalDialogPath);
			break;
		case GameDialogPanelType.QuestDialog:
			LoadBG(true, gdpt, _PurchaseDialogPath);
			break;
		case GameDialogPanelType.QuestCompleteDialog:
			//for the BIG size
			LoadBG(true, gdpt, _BigDialogPath);
			break;
		case GameDialogPanelType.NotEnoughCoinsDialog:
			LoadBG(true, gdpt, _NormalDialogPath);
			ConvertGameCoinsBtn convBtn = ManagePanelMaps[gdpt].GetComponentInChildren<ConvertGameCoinsBtn>();
			
			// Rounds the missing amount up to whole conversion units and works out the premium
			// cost. Example with atLeastConvert 100 and changeRatio 10: an amount of 130 becomes
			// 200 coins costing ceil(200/10) = 20, and buyAmount is 20 / ceil(100/10) = 2 units.
			int convertAmount = ((int)Mathf.Ceil((float)amount / CurrencyController.atLeastConvert)) * CurrencyController.atLeastConvert;
			int buyCoin = (int)Mathf.Ceil(convertAmount / (float)CurrencyController.changeRatio);
			
			/*
			 * Convert btn uses atLeastConvert as the unit amount of buy hence, set
			 * back.
			 * */
			convBtn.buyAmount = buyCoin / (int) Mathf.Ceil(CurrencyController.atLeastConvert / (float) CurrencyController.changeRatio);
			
			if(info.description1 != null)
				info.description1.text = convertAmount.ToString();
			if(info.description2 != null)
				info.description2.text = (convertAmount / CurrencyController.changeRatio) + " <sprite=2>";
			break;
		case GameDialogPanelType.SalesTutor:
			break;
		case GameDialogPanelType.MsgDialog:
		case GameDialogPanelType.OfflineEarning:
		case GameDialogPanelType.YesNoPanel:
		case GameDialogPanelType.BonusNotice:
		case GameDialogPanelType.MsgDialog2:			
		case GameDialogPanelType.PetCafeBonusDialog:		
		case GameDialogPanelType.AskForLoginFacebook:
			// Message texts are wrapped at 28 characters here, at 45 for the big notice board and
			// at 25 for the selling dialog.
			LoadBG(true, gdpt, _NormalDialogPath);
			if(info.description1 != null)
				info.description1.text = LocalizedTextUtils.WordWrap(msg, 28 );
			if(info.description2 != null)
				info.description2.text = LocalizedTextUtils.WordWrap(msg2, 28 ); 
			break;
		case GameDialogPanelType.NoticeBoard:
			LoadBG(true, gdpt, _BigDialogPath);
			if(info.description1 != null)
				info.description1.text = LocalizedTextUtils.WordWrap(msg, 45 );
			if(info.description2 != null)
				info.description2.text = LocalizedTextUtils.WordWrap(msg2, 45 );
			break;
		case GameDialogPanelType.SellingDialog:
			LoadBG(true, gdpt, _NormalDialogPath);
			if(info.description1 != null)
				info.description1.text = LocalizedTextUtils.WordWrap(msg, 25 );
			if(info.description2 != null)
				info.description2.text = LocalizedTextUtils.WordWrap(msg2, 25 );
			break;
		case GameDialogPanelType.ConventCoinsDialog:
		case GameDialogPanelType.ConvertCoinsDialog_Kindle:
			LoadBG(true, gdpt, _PurchaseDialogPath);
			break;
		case GameDialogPanelType.PurchaseDialog:
			LoadBG(true, gdpt, _PurchaseDialogPath);
			PurchaseBtn[] btns = ManagePanelMaps[gdpt].GetComponentsInChildren<PurchaseBtn>(true);
			for ( int i = 0; i < btns.Length; ++i ) {
				btns[i].init();
			}
			break;
		case GameDialogPanelType.AndroidOfferWall:
			LoadBG(true, gdpt, _PurchaseDialogPath);
			break;
		case GameDialogPanelType.ExpendAreaDialog:
			ExpandAreaDialogController dialogController = ManagePanelMaps[gdpt].GetComponentInChildren<ExpandAreaDialogController>();
			dialogController.init();
			break;
		case GameDialogPanelType.LevelUpDialog:
			LoadBG(true, gdpt, _LevelUpDialogPath);
			LevelUpDialogController lvupController = ManagePanelMaps[gdpt].GetComponent<LevelUpDialogController>();
			// msg and msg2 must be integer strings here (the basic and premium gift totals from
			// CheckLevelUp), or int.Parse throws.
			lvupController.initLevelUpDialog(amount, int.Parse(msg), int.Parse(msg2));
			break;
		case GameDialogPanelType.OptionsDialog:
		case GameDialogPanelType.MainMenuDialog:
		case GameDialogPanelType.NotificationPanel:	
		case GameDialogPanelType.FacebookOptionsPanel:
			// The interstitial is requested on alternate opens of any of these four panels, which
			// share one flag.
			if ( _showInterstitialAdOptionsMenu ) {
				MunerisController.LoadInterstitialAd();
			}
			
			_showInterstitialAdOptionsMenu = !_showInterstitialAdOptionsMenu;
			
			LoadBG(true, gdpt, _OptionsDialogPath);
			break;
		case GameDialogPanelType.ProductLevelUpDialog:
			LoadBG(true, gdpt, _ProductLevelUpPath);
			break;
		case GameDialogPanelType.VIPInfoDialog:
			LoadBG(true, gdpt, _VipInfoPath);
			break;
		case GameDialogPanelType.VIPSelectionDialog:
			LoadBG(true, gdpt, _VipDialogPath);
			break;
		case GameDialogPanelType.NewsDialog:
			LoadBG(true, gdpt, _NewsDialogPath);
			break;
		default:
			break;
		}
	}

	public static void CloseManagePanel(GameDialogPanelType gdpt){
		CloseManagePanel(gdpt, TweeningType.Hide);
	}
	
	/// <summary>
	/// Clears the background material, then hides the panel. The type must be registered, because
	/// the map is indexed without a check.
	/// </summary>
	public static void CloseManagePanel(GameDialogPanelType gdpt, TweeningType tt){
		LoadBG(false, gdpt);
		ManagePanelMaps[gdpt].enable(false, tt);
	}
	
	/// <summary>
	/// Closes every registered panel, whether or not it is open.
	/// </summary>
	public static void CloseALlPanel(){
		foreach(KeyValuePair<GameDialogPanelType, GameDialogPanel> pair in ManagePanelMaps){
			CloseManagePanel(pair.Key);
		}
	}
	
	public static void CloseAllPanelExcept(GameDialogPanelType gdpt){
		foreach(KeyValuePair<GameDialogPanelType, GameDialogPanel> pair in ManagePanelMaps){
			if(gdpt != pair.Key)
				CloseManagePanel(pair.Key);
		}
	}

	/// <summary>
	/// Resources paths of the background materials that LoadBG assigns for each dialog type.
	/// </summary>
	private static string _PurchaseDialogPath = "UI/Materials/btn_generics_10";
	private static string _OptionsDialogPath = "UI/Materials/ui_mm_1";
	private static string _LevelUpDialogPath = "UI/Materials/lvup_broad_e";
	private static string _NormalDialogPath = "UI/Materials/btn_generics_5";
	private static string _BigDialogPath = "UI/Materials/btn_generics_16";
	private static string _ProductLevelUpPath = "UI/Materials/lvup_broad_a";
	private static string _VipInfoPath = "UI/Materials/vipbook_ui_b";
	private static string _VipDialogPath = "UI/Materials/vipbook_ui_a";
	private static string _NewsDialogPath = "UI/Materials/np_bg";
	
	public static void LoadBG(bool isOn, GameDialogPanelType gdpt){
		LoadBG(isOn, gdpt, "");
	}
	
	/// <summary>
	/// Panels without a dialogBg are left alone. Closing sets the material to null, so the panel no
	/// longer holds the loaded asset.
	/// </summary>
	public static void LoadBG(bool isOn, GameDialogPanelType gdpt, string path){
		if(ManagePanelMaps[gdpt].dialogBg != null){
			if(isOn){
				ManagePanelMaps[gdpt].dialogBg.material = Resources.Load(path) as Material;
			}else{
				ManagePanelMaps[gdpt].dialogBg.material = null;
			}
		}
	}
	
	/* 
	 * Record for further process after home;
	 * 
	 * If I am neighbour doing pickups to hosts,
	 * we will record first, then process them after
	 * going back to host. Otherwise the 'host results'
	 * will be messedup by the net communications.
	 * */
	
	private static bool _ResolveNeighbourPickupRecordAfterHome = false;
	
	/// <summary>
	/// Coins picked up while visiting, summed per currency and paid out by
	/// resolveNeighbourPickupRecord once the host's store starts.
	/// </summary>
	private static Dictionary<CurrencyType, int> _ToBeResolvedNeighbourCoinCollected = new Dictionary<CurrencyType, int>();
	
	private static bool _ResolveLikedNeighbourUDIDsAfterHome = false;
	
	/// <summary>
	/// Latest like count per neighbour UDID; a repeated like overwrites the earlier value.
	/// </summary>
	private static Dictionary<string, int> _ToBeResolvedLikedNeighbourUDIDs = new Dictionary<string, int>();
	
	/// <summary>
	/// Runs from Start. The recorded likes are uploaded, one per UDID, only once back as the host.
	/// </summary>
	private void resolveLikedNeighbourUDIDs() {
		if ( _ResolveLikedNeighbourUDIDsAfterHome && GameData.IsHostPlayer ) {
			foreach ( KeyValuePair<string, int> pair in _ToBeResolvedLikedNeighbourUDIDs ) {
				ServerSyncController.UploadNeighbourLike(pair.Key, pair.Value);
			}
			
			_ResolveLikedNeighbourUDIDsAfterHome = false;
		}
	}
	
	/// <summary>
	/// Runs from Start as host. It pays each recorded currency with a saving AddCoins and then
	/// zeroes it, so nothing is paid twice.
	/// </summary>
	private void resolveNeighbourPickupRecord() {
		if ( _ResolveNeighbourPickupRecordAfterHome && GameData.IsHostPlayer ) {
			
			if ( _ToBeResolvedNeighbourCoinCollected.ContainsKey(CurrencyType.BasicCoin) ) {
				AddCoins(CurrencyType.BasicCoin, _ToBeResolvedNeighbourCoinCollected[CurrencyType.BasicCoin]);
				_ToBeResolvedNeighbourCoinCollected[CurrencyType.BasicCoin] = 0;
			}
			if ( _ToBeResolvedNeighbourCoinCollected.ContainsKey(CurrencyType.PremiumCoin) ) {
				AddCoins(CurrencyType.PremiumCoin, _ToBeResolvedNeighbourCoinCollected[CurrencyType.PremiumCoin]);
				_ToBeResolvedNeighbourCoinCollected[CurrencyType.PremiumCoin] = 0;
			}
			
			_ResolveNeighbourPickupRecordAfterHome = false;
		}
	}
	
	/* 
	 * 
	 * events 
	 * 
	 * */
	public static event Action<bool> OnCamEnabled;
	
	/// <summary>
	/// Raised with the paid amount after an offline payout.
	/// </summary>
	public static event Action<int> OnFinishOfflineEarning;
	
	/// <summary>
	/// Raised with the new level after a level-up.
	/// </summary>
	public static event Action<int> OnFinishLevelUp;
	
	public static event Action<string> OnFinishBuyInAppPurchase;
	
	/// <summary>
	/// Host only. The seconds since the last logout go to ComputeOfflineEarning, which also fills
	/// numOfProductsConsumed by ref, and nothing happens unless the amount is positive. Then coins
	/// are credited, products consumed and the dialog shown. Listeners are told last, and an
	/// interstitial is requested five seconds later.
	/// </summary>
	public static void RedeemOfflineEarning() {
		if ( GameData.IsHostPlayer ) {
			int numOfProductsConsumed = 0;
			
			int amount = OfflineEarningController.ComputeOfflineEarning(
				( (float)( TimeManager.GetCurrentDateTime() - GameData.CurrentPlayerData.lastLogoutTime ).TotalSeconds ), 
				ref numOfProductsConsumed
			);
			
			if ( amount > 0 ) {
				AddCoins(CurrencyType.BasicCoin, amount);
				Store.CurrentStore.consumeRandomProductsEvenly(numOfProductsConsumed);
				ShowManagePanel(GameDialogPanelType.OfflineEarning, amount.ToString());
				
				if ( OnFinishOfflineEarning != null ) {
					OnFinishOfflineEarning(amount);
				}
				
				_Instance.StartCoroutine(_Instance.loadFeaturedAD(5.0f));
			}
		}
	}
	
	public static void ForceSyncWithServer() {
		ResetGameData();
	}
	
	/// <summary>
	/// Tear-down before a reload. Listeners are removed first so no event reaches the
	/// half-destroyed scene, then the store is destroyed. Staff are detached according to the
	/// current State, which Reset sets back to InProgress only at the end, and every subsystem is
	/// reset.
	/// </summary>
	private static void ResetGameData() {
		_IsFetchingDataFromServer = true;
		
		_Instance.removeListeners();

		_Instance.store.destroy();
		
		RemindSystem.restoreScene();
		
		if ( State == GameState.InProgress ) {
			StaffServiceManager.RemoveTasksAssignedFromAllStaffs();
		} else if ( State == GameState.InInventory ) {
			StaffManager.RemoveStaffsFromFurnishSys();
		}
		
		StaffServiceManager.Reset();
		
		Store_Test.Enable(false);
		
		InventorySystem.Reset();
		ProductSystem.Reset();
		StaffBookController.GetIntance().closePanel();
		StaffManager.Reset();
		WorldPresetData.Reset();
		
		VIPSystem.Reset();
		
		FunctionalItemManager.Reset();
		
		QuestSystem.Reset();
		
		FeatureTrialController.Reset();
		
		Reset();
	}
	
	/// <summary>
	/// Switches touch on facility objects and camera rotation together; AddDialog and DeductDialog
	/// drive it for dialogs.
	/// </summary>
	public static void EnableStoreInteraction(bool isEnabled) {
		EnableTouchInteraction(isEnabled);
		EnableCamInteraction(isEnabled);
	}
	
	/// <summary>
	/// The loading dialog is shown before teardown, then GameData is reinitialised and the Store
	/// scene is loaded, whose controller runs Awake and Start again.
	/// </summary>
	public static void ReloadStore() {
		ShowManagePanel(GameDialogPanelType.PurchaseLoadingDialog);
		
		ResetGameData();
		
		GameData.Init(true);
		
		LoadScene.LoadLevel("Store");
	}
	
	/// <summary>
	/// A null UDID is ignored.
	/// </summary>
	public static void LikeNeighbourShop(string neighbourUDID, int increaseNumLikesTo) {
		if ( neighbourUDID != null ) {
			_ResolveLikedNeighbourUDIDsAfterHome = true;
			
			_ToBeResolvedLikedNeighbourUDIDs[neighbourUDID] = increaseNumLikesTo;
		}
	}
	
	/// <summary>
	/// Only records the amount and plays the coin sound; nothing is credited until Start runs in
	/// the host's store.
	/// </summary>
	public static void PickUpNeighbourCoin(CurrencyType currencyType, int amount) {
		_ResolveNeighbourPickupRecordAfterHome = true;
		
		if ( !_ToBeResolvedNeighbourCoinCollected.ContainsKey(currencyType) ) {
			_ToBeResolvedNeighbourCoinCollected[currencyType] = 0;
		}
		
		_ToBeResolvedNeighbourCoinCollected[currencyType] += amount;
		
		AudioController.PlayOneShot(5);
	}

	/// <summary>
	/// Does nothing while a neighbour fetch is running, so the button cannot start a second one.
	/// Visitors lose the home button until onNeighbourUDIDFetchCompleted gives it back.
	/// </summary>
	public static void VisitNeighbourStore() {
		if ( ServerSyncController.GetNeighbourUDIDStatus() != ServerSyncController.ServerCheckStatus.InProgress ) {
			FlurryController.LogEvent("Neighbour System - Clicked Random Neigbour Button");
			
			if ( !GameData.IsHostPlayer ) {
				GameView.EnableHomeBtn(false);
			}
			
			_Instance.gameView.showNeighbourBtnSandclock(true);
			ToastController.ShowToast(Language.Get("STORE_VISITING_NEIGHBOUR"));
			ServerSyncController.LoadRandomNeighbour();
		}
	}
	
	public static void VisitNeighbourStore(string neighbourAppID, string udid) {
	}

	/// <summary>
	/// Ends the waiting state on either result; a failure only adds a toast.
	/// </summary>
	void onNeighbourUDIDFetchCompleted(bool succeed) {
		gameView.showNeighbourBtnSandclock(false);
		
		if ( !succeed) {
			ToastController.ShowToast(Language.Get("STORE_CANT_LOAD_NEIGHBOUR"));
		}
		
		if ( !GameData.IsHostPlayer ) {
			GameView.EnableHomeBtn(true);
		}
	}

	/// <summary>
	/// OnCamEnabled listeners hear every call, including repeated calls with the same value.
	/// </summary>
	public static void EnableCamInteraction(bool isEnabled) {
		if ( isEnabled ) {
			_Instance.touchOrbit.enableCamRotate();
		} else {
			_Instance.touchOrbit.disableCamRotate();
		}
		
		if ( OnCamEnabled != null ) {
			OnCamEnabled(isEnabled);
		}
	}
	
	public static void EnableTouchInteraction(bool isEnabled) {
		_Instance.fingerManager_facility.enabled = isEnabled;
	}

	/// <summary>
	/// The basic price is used when positive; only a zero or negative basic price falls back to the
	/// premium price. An item with neither price, no ItemData or no market entry cannot be bought,
	/// and false is also returned when the spend fails.
	/// </summary>
	public static bool BuyItem(GameObject go){
		ItemData itemData = go.GetComponent<ItemData>();
		
		if( itemData ){
			string fullID = GameData.GetFullItemID(itemData.categoryIndex, itemData.itemIndex);
			
			if ( InventorySystem.MarketingItemDatas.ContainsKey(fullID) ) {
				int price = (int)InventorySystem.MarketingItemDatas[fullID].buyPrice;
				
				if ( price > 0 ) {
					if ( SpendCoins(CurrencyType.BasicCoin, price) ) {
						return true;
					} else return false;
				} else {
					int premiumPrice = (int)InventorySystem.MarketingItemDatas[fullID].buyPremiumPrice;
					if ( premiumPrice > 0 ) {
						//check if player has some vender point to purchase it
						if ( SpendCoins(CurrencyType.PremiumCoin, premiumPrice) ) {
							return true;
						} else return false;
					} else return false;
				}
				
			} else return false;
		} else return false;
	}
	
	/// <summary>
	/// Any item with market data sells for its basic-coin sellPrice; no inventory check happens
	/// here.
	/// </summary>
	public static bool SellItem(GameObject go){
		ItemData itemData = go.GetComponent<ItemData>();
		
		if( itemData ){
			string fullID = GameData.GetFullItemID(itemData.categoryIndex, itemData.itemIndex);
			
			if ( InventorySystem.MarketingItemDatas.ContainsKey(fullID) ) {
				AddCoins(CurrencyType.BasicCoin, (int)InventorySystem.MarketingItemDatas[fullID].sellPrice);
				return true;
			} else return false;
		} else return false;
	}
	
	/// <summary>
	/// Loads the prefab from prefabs/ plus the item's asset path, then attaches ItemData and, for
	/// gridded categories, a GridObject. Returns null when no generic data exists for the ids.
	/// </summary>
	public static GameObject Instantiate(string categoryIndex, string itemIndex){
		ItemGenericData itemGenericData = GameData.GetItemGenericData(categoryIndex, itemIndex);

		if(itemGenericData!=null){
			GameObject go = Instantiate(Resources.Load("prefabs/"+itemGenericData.assetPath) as GameObject) as GameObject;
			AddItemData(go, categoryIndex, itemIndex);
			AddGridObject(go, categoryIndex);
			
			return go;
		}else return null;
	}
	
	/// <summary>
	/// Unregisters the item from the store before destroying it, while its ItemData can still be
	/// read.
	/// </summary>
	public static void DestroyItem(GameObject go){
		UnregisterItem(go);
		Destroy(go);
	}
	
	public static void RegisterItem(GameObject go){
		ItemData itemData = go.GetComponent<ItemData>();
		Store.CurrentStore.registerItem(go, itemData.categoryIndex);
	}
	
	public static void UnregisterItem(GameObject go){
		ItemData itemData = go.GetComponent<ItemData>();
		Store.CurrentStore.unregisterItem(go, itemData.categoryIndex);
	}

	/// <summary>
	/// Categories with an empty gridSystemID get no grid component.
	/// </summary>
	public static void AddGridObject(GameObject go, string categoryIndex){
		CategoryData categoryData = GameData.GetCategoryData(categoryIndex);
		
		if(categoryData.gridSystemID!=string.Empty){
			GridObject gridObject = go.AddComponent<GridObject>();
			_Instance.store.furnishingSystem.initGrid(gridObject, categoryData);
		}
	}
	
	/// <summary>
	/// Reuses an existing ItemData or adds one, then initialises it with the ids.
	/// </summary>
	public static void AddItemData(GameObject go, string categoryIndex, string itemIndex){
		ItemData itemData = go.GetComponent<ItemData>();
		
		if( itemData==null ){
			itemData = go.AddComponent<ItemData>();
		}
		
		itemData.init(categoryIndex, itemIndex);
	}
	
	/// <summary>
	/// Schedules up to three local notifications, each for the soonest of its kind: the first dish
	/// to finish, the first staff to stop work, and the first staff to finish recovering. Zero
	/// marks that nothing has been found yet, so items already due are skipped. Example: remaining
	/// times of 0, 120 and 45 s pick 45.
	/// </summary>
	public void checkNotification () {
		if ( GameData.OptionsDatas.foodNotification ) {
			List<int> delaySeconList = new List<int>();
			List<string> itemIdList = new List<string>();
			
			int shortestTime = 0;
			string title = String.Empty;
			
			for( int i = 0; i < Store.CurrentStore.productCreators.Count; i++)  {
				if( Store.CurrentStore.productCreators[i].productLifeCycle != null ){
					int time = (int)Mathf.Round(TimeManager.GetRemainingTime(Store.CurrentStore.productCreators[i].productLifeCycle.completePreparationDateTime));
					delaySeconList.Add(time);
					itemIdList.Add(Store.CurrentStore.productCreators[i].productLifeCycle.getItemData().name);
				}
			}
			for( int i = 0; i < delaySeconList.Count; i++){
				if(delaySeconList[i] > 0){
					if(shortestTime == 0){
						shortestTime = delaySeconList[i];
						title = itemIdList[i];
					}else if(shortestTime > delaySeconList[i]){
						shortestTime = delaySeconList[i];
						title = itemIdList[i];
					}
				}
			}
			
			if(shortestTime > 0){
				NotificationController.ScheduleLocalNotification(shortestTime, Language.Get(CurrentPlatformSetting.appTitleID), Language.Get("NOTIFY_DISH_READY", "Notification") + ": " + Language.Get(title, "Product"), "OK", "ProductNotification");
				
			}
		}
		
		if ( GameData.OptionsDatas.staffNotification ) {
			List<int> delaySeconList = new List<int>();
			List<string> itemIdList = new List<string>();
			
			int shortestTime = 0;
			string title = String.Empty;
			
			foreach ( KeyValuePair<string, StaffSaveData> pair in StaffManager.StaffSaveDatas ) {
				if ( pair.Value.isOnDuty ) {
					int time = (int)Mathf.Round(TimeManager.GetRemainingTime(pair.Value.workFinishTime));
					if ( time > 0 ) {
						delaySeconList.Add(time);
						itemIdList.Add(StaffManager.StaffDatasMap[pair.Value.staffID].staffName);
					}
				}
			}
			
			for( int i = 0; i < delaySeconList.Count; i++){
				if ( shortestTime == 0 ) {
					shortestTime = delaySeconList[i];
					title = itemIdList[i];
				}else if ( shortestTime > delaySeconList[i] ) {
					shortestTime = delaySeconList[i];
					title = itemIdList[i];
				}
			}
			if(shortestTime > 0){
				NotificationController.ScheduleLocalNotification(shortestTime, Language.Get(CurrentPlatformSetting.appTitleID), Language.Get("NOTIFY_STAFF_SLEEP", "Notification") + ": " + Language.Get(title, "Staff"), "OK", "StaffNotification");
			}
			
			delaySeconList.Clear();
			itemIdList.Clear();
			title = string.Empty;
			shortestTime = 0;
			
			// Recovery time is the remaining work time plus the staff type's recoverNeedSec; for
			// example, 300 s of work left and 600 s of recovery schedule the notification at 900
			// s.
			foreach ( KeyValuePair<string, StaffSaveData> pair in StaffManager.StaffSaveDatas ) {
				if ( pair.Value.isOnDuty && StaffManager.StaffDatasMap.ContainsKey(pair.Key) ) {
					int time = (int)Mathf.Round(TimeManager.GetRemainingTime(pair.Value.workFinishTime) + StaffManager.StaffDatasMap[pair.Key].recoverNeedSec);
					if ( time > 0 ) {
						delaySeconList.Add(time);
						itemIdList.Add(StaffManager.StaffDatasMap[pair.Value.staffID].staffName);
					}
				}
			}
			for( int i = 0; i < delaySeconList.Count; i++){
				if ( shortestTime == 0 ) {
					shortestTime = delaySeconList[i];
					title = itemIdList[i];
				}else if ( shortestTime > delaySeconList[i] ) {
					shortestTime = delaySeconList[i];
					title = itemIdList[i];
				}
			}
			if(shortestTime > 0){
				NotificationController.ScheduleLocalNotification(shortestTime, Language.Get(CurrentPlatformSetting.appTitleID), Language.Get("NOTIFY_STAFF_READY", "Notification") + ": " + Language.Get(title, "Staff"), "OK", "StaffRechargedNotification");
			}
		}//end localNotification
	}// end check notification
	
	public void stopNotification() {
		NotificationController.CancelAllLocalNotifications();
	}
	
	// tutor job
	public bool checkNeedTutor( int step ) {
		return TutorSystem.checkNeedTutor(step);
	}
	
	public void finishTutor( int step ) {
		TutorSystem.FinishedTutorStep(step);
	}
	
	/// <summary>
	/// Started by name from onFinishInteractiveEvent. After the wait it finishes the staff-move
	/// step, clears the camera target and then points the camera at the tutorial staff.
	/// </summary>
	public IEnumerator toNextTutor(float time) {
		yield return new WaitForSeconds(time);

		finishTutor(ConstantsTutorial.TUTOR_STAFF_MOVE);
		GetInstance().touchOrbit.cameraPanAgent.setReferenceDestination(null);
		
		moveCamToTutorStaff();
	}
	
	/// <summary>
	/// Only the on-duty staff saved as waiter0 is followed; if none is found, the camera keeps the
	/// cleared target.
	/// </summary>
	public static void moveCamToTutorStaff () {
		Staff tutorStaff = null;
		
		foreach ( KeyValuePair<string, StaffSaveData> pair in StaffManager.StaffSaveDatas ) {
			if ( pair.Value.isOnDuty && pair.Key == "waiter0" ) {
				tutorStaff = StaffManager.GetActiveOrInactiveStaff(pair.Key);
			}
		}
		
		if ( tutorStaff != null ) {
			TouchLocalMovement camPanAgent = GetInstance().touchOrbit.cameraPanAgent;
			camPanAgent.setReferenceDestination(tutorStaff.transform);
		}
	}
	
	public static void StartGenCustomer()
	{
		_Instance.store.StartGenCustomer();
	}
	
	/// <summary>
	/// Ends the tutorial: stats are refreshed, customers start arriving, and the closing message
	/// and news button are shown.
	/// </summary>
	public static void FinishTutorSetting ()
	{
		UpdateGameView();        
        StartGenCustomer();
		ShowManagePanel(GameDialogPanelType.MsgDialog, Language.Get("STORE_TUTORIAL_FINISH"), Language.Get("STORE_HAVE_FUN"));
		GameView.substantiateNewsButton(true);
		
		MunerisController.Report("1");
	}
	
	/// <summary>
	/// Centres the audio object on the store grid and sets the music source's distances from the
	/// grid size. Example: 8 rows and 10 columns give add = ceil(10/2) = 5, position (4.5, 0, 3.5),
	/// minDistance 11 and maxDistance 17.
	/// </summary>
	public static void updateAudioControllerPos()
	{
		int row = Store.CurrentStore.storeData.numRow;
		int col = Store.CurrentStore.storeData.numCols;
		
		int add = (int)Mathf.Ceil(Mathf.Max(row,col)/2.0f);
		
		AudioController.GetAudioController().gameObject.transform.position = new Vector3((col-1)/2.0f, 0, (row-1)/2.0f);
		
		AudioSource bgmAudioSource = AudioController.GetBGMAudioSource();
		
		bgmAudioSource.minDistance = add + _Instance._ASMinDisAddValue;
		bgmAudioSource.maxDistance = add + _Instance._ASMaxDisAddValue;
		
	}
}
