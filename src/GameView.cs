/*
 * Runs the in-game HUD as one static instance. It fills the coin, level, experience and popularity
 * readouts and slides panels in and out through a TweenElement array with fixed indices. Every HUD
 * button press from GameViewBtn goes through one switch, and buttons are greyed out during the
 * early tutorial. Start either polls createTutor once a second until the staff-hiring steps are
 * past, or removes the tutorial marker. Static events drive the sleeping-staff icon and the
 * sister-game bonus button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameView : MonoBehaviour {
	/// <summary>
	/// Set by the Awake that survives; the static methods dereference it, so they need a live
	/// GameView.
	/// </summary>
	private static GameView _Instance;

	/// <summary>
	/// Indices used: 0 top panel, 1 bottom panel, 2 VIP OK, 3 VIP name, 4 VIP alert, 5 photo panel,
	/// 6 and 7 photo frames, 8 home button, 9 neighbour sandclock, 10 neighbour button, so at least
	/// 11 entries are needed.
	/// </summary>
	public TweenElement[] tweenElement;

	public TextMesh tm_basicCoins;
	public TextMesh tm_premiumCoins;
	public TextMesh tm_exp;
	public TextMesh tm_lv;
	public TextMesh tm_popularity;

	public RotateAuto gui3d_neighbourSandclock;

	public GameObject expBar_percentage;
	public GameObject statsDisplay;
	public GameObject photoTopFrame;
	public GameObject photoBotFrame;

	public GameObject notificationIcon;

	public FunctionalItemPanel functionalItemPanel;

	/// <summary>
	/// for control tween
	/// </summary>
	public GameObject bottomBtnDisplay;
	public GameObject staffBtn;
	public GameObject createBtn;
	public GameObject functionalPanelBtn;
	public GameObject neighbourBtn;
	public GameObject newsBtn;
	public GameObject photoBtn;
	public GameObject questBtn;
	public GameObject homeBtn;

	public GameObject PetCafeBonusBtn;

	//Design&News:material
	public Renderer btn_design;
	public Renderer btn_news;

	//notification time check
	private bool _isNotificationing = false;

	/// <summary>
	/// Set only by the conversion-availability event; while it is false, showPetCafeBonusBtn hides
	/// the button whatever it is asked to do.
	/// </summary>
	private bool _shouldShowSisterGameCoinConvertButton = false;

	#region TUTOR
	public GameObject tutorBtnA;
	public GameObject tutorBtnSlot;
	public GameObject tutorBtnB;
	public GameObject tutorBtnC;
	public GameObject tutorBtnD;
	public float tutorStepWait = 3;
	/// <summary>
	/// createTutor runs every second, so this flag stops it from starting a second tutorStep
	/// coroutine while one is still waiting.
	/// </summary>
	private bool _isInTutorStep = false;
	#endregion

	/// <summary>
	/// The Design and News buttons act only while the bottom flag is true.
	/// </summary>
	public bool isTopNormalPanelOn = true;
	public bool isBottomNormalPanelOn = true;
	
	#region Singleton:GameView
	
	private void Awake(){
		
		// A GameView that wakes while another exists destroys its own object and skips
		// registration, so a single instance remains.
		if(FindObjectsOfType(typeof(GameView)).Length>1){
			Debug.LogWarning("More than 1 GameView");
			DestroyImmediate(gameObject);
			return;
		}
		
		_Instance = this;

		addListener();
		}

	
	private void Start(){
		
		checkNeedCreateTutor();
		checkDisableCam();
	}

	private void OnDestroy()
	{
		removeListeners();
	}

	#endregion


	#region Events listeners

	private void addListener(){
		StaffManager.OnHaveStaffSleeping += onHaveStaffSleeping;
		PetCafeSaveMarketValueConverter.OnHandledMarketValueConverted += onHandleMarketValueConverted;
		ConvertPetCafeSaveToDinerCity.OnPetCafeSaveConvertionAvailable += onPetCafeSaveConvertionAvailable;
	}

	private void removeListeners(){
		StaffManager.OnHaveStaffSleeping -= onHaveStaffSleeping;
		PetCafeSaveMarketValueConverter.OnHandledMarketValueConverted -= onHandleMarketValueConverted;
		ConvertPetCafeSaveToDinerCity.OnPetCafeSaveConvertionAvailable -= onPetCafeSaveConvertionAvailable;
	}

	private void onHaveStaffSleeping( int sleepingStaff ){

		// Sleeping-staff notifications apply only to the host; the flag is kept so that
		// showBottomGamePanel can restore the icon later.
		if( !GameData.IsHostPlayer ){
			return;
		}

		enableNotification (sleepingStaff > 0);
		_isNotificationing = sleepingStaff > 0;
	}

	private void onHandleMarketValueConverted(bool succeeded){
		if(succeeded){
			showPetCafeBonusBtn(false);
		}
	}

	private void onPetCafeSaveConvertionAvailable(bool isAvailable){

		// Once the save has been converted, neither the button nor the alert comes back, whatever
		// the event reports.
		if(GameData.GameStatisticsDatas.isSisterGameSaveConverted){
			return;
		}

		_shouldShowSisterGameCoinConvertButton = isAvailable;

		if(isAvailable){
			showPetCafeBonusBtn(isAvailable);
			// The flag is saved right after the notice is shown, so the notice appears at most
			// once per save.
			if( !GameData.GameStatisticsDatas.didSisterGameSaveConvertAlertAppear ){
				GameController.ShowManagePanel(GameDialogPanelType.NoticeBoard, Language.Get("STORE_PETCAFE_BONUS"));
				GameData.GameStatisticsDatas.didSisterGameSaveConvertAlertAppear = true;
				GameData.SaveGameStatisticsData();
			}
		}
	}


	#endregion	


	public void checkDisableCam()
	{
		//禁用启动相机动画
		if(!TutorSystem.FinishedAllTutor()){
			// While the tutorial is unfinished, the navigation buttons are hidden and the orbit
			// camera offset is set to zero.
			ShowNavigationPanel(false);
			GameController.GetInstance().touchOrbit.setOffset(Vector2.zero);
		}
	}

	public void checkNeedCreateTutor(){
		int checkTutor = TutorSystem.checkCurrentTutorStep();
		
		//修复存档
		if( checkTutor == 8 || checkTutor == 16){
			// A save stopped at step 8 or 16 is moved back one step (16 becomes 15), and the step
			// is re-read so the checks below use the repaired value.
			TutorSystem.BackToTutorStep( checkTutor - 1 );
			checkTutor = TutorSystem.checkCurrentTutorStep();
		}
		else if(TutorSystem.CheckTutorFinish(11)){
			// Once step 11 is finished, a save resumed mid staff tutorial is moved on after one
			// second: the staff-move step advances to the next tutorial, and the staffbook open
			// and choose steps pan the camera to the staff.
			if(checkTutor==ConstantsTutorial.TUTOR_STAFF_MOVE){
				GameController.GetInstance().StartCoroutine("toNextTutor",1);
			}
			else if(checkTutor==ConstantsTutorial.TUTOR_STAFFBOOK_OPEN){
				StartCoroutine("moveCamToStaff",1);
			}
			else if(checkTutor==ConstantsTutorial.TUTOR_STAFFBOOK_CHOOSE){
				StartCoroutine("moveCamToStaff",1);
			}
		}
		
		//建立引导
		if(checkTutor<=ConstantsTutorial.TUTOR_STAFFBOOK_HIRE)
		{
			// createTutor first runs after one second and then every second, until a later step
			// makes it call CancelInvoke.
			InvokeRepeating("createTutor",1.0f,1.0f);
		}
		else
		{
			if(tutorBtnSlot!=null)
				Destroy(tutorBtnSlot);
		}
	}
	
	/// <summary>
	/// Polled once a second. It sets button availability for the current step, puts the marker on
	/// the staff button during the four staffbook steps and blocks touch input there, and stops
	/// polling once the hire step is passed.
	/// </summary>
	public void createTutor()
	{
		int tutorStep = TutorSystem.checkCurrentTutorStep();
		
		if(tutorStep>ConstantsTutorial.TUTOR_STAFFBOOK_HIRE)
		{
			// Past the hire step all six HUD buttons become usable and CancelInvoke ends the
			// polling; the neighbour and home buttons are not touched here.
			enableBtn(staffBtn,true);			
			enableBtn(createBtn,true);
			enableBtn(newsBtn,true);
			enableBtn(functionalPanelBtn,true);
			enableBtn(questBtn,true);
            enableBtn(photoBtn,true);
			CancelInvoke();
		}
		else if(tutorStep==ConstantsTutorial.TUTOR_STAFF_TOUCH||tutorStep==ConstantsTutorial.TUTOR_STAFFBOOK_HIRE)
		{
			enableBtn(staffBtn,true);	
			enableBtn(createBtn,false);
		}
		else if(tutorStep<ConstantsTutorial.TUTOR_STAFFBOOK_HIRE)
		{
			// Steps below hire, other than staff touch (handled above), grey out and disable all
			// six buttons, the staff button included.
			enableBtn(staffBtn,false);
			enableBtn(createBtn,false);
			enableBtn(newsBtn,false);
			enableBtn(functionalPanelBtn,false);
			enableBtn(questBtn,false);
			enableBtn(photoBtn,false);
		}
		
		// Any step above 17 removes the marker and restores touch input, whatever button states
		// were set above.
		if(tutorStep>17)
		{
			if(tutorBtnSlot!=null)
				Destroy(tutorBtnSlot);
			
			GameController.EnableTouchInteraction(true);
		}
		else if(tutorStep==ConstantsTutorial.TUTOR_STAFF_TOUCH||tutorStep==ConstantsTutorial.TUTOR_STAFFBOOK_OPEN||tutorStep==ConstantsTutorial.TUTOR_STAFFBOOK_CHOOSE||tutorStep==ConstantsTutorial.TUTOR_STAFFBOOK_HIRE)
		{
			createTutorBtn(staffBtn);
			
			if(tutorStep==ConstantsTutorial.TUTOR_STAFFBOOK_OPEN)
			{
				if(!_isInTutorStep)
				{
					StartCoroutine("tutorStep",ConstantsTutorial.TUTOR_STAFFBOOK_OPEN);
					_isInTutorStep = true;
				}
				
				
			}
			else if(tutorStep==ConstantsTutorial.TUTOR_STAFFBOOK_CHOOSE)
			{
				
			// During the choose step, waiter0 is marked as done working now and resting until its
			// recoverNeedSec have passed; this is redone on every poll.
			StaffManager.StaffSaveDatas["waiter0"].workFinishTime = DateTime.Now;
			StaffManager.StaffSaveDatas["waiter0"].restFinishTime = TimeManager.GetTargetDateTime(StaffManager.StaffDatasMap["waiter0"].recoverNeedSec );
			
				if(!_isInTutorStep)
				{
					StartCoroutine("tutorStep",ConstantsTutorial.TUTOR_STAFFBOOK_CHOOSE);
					_isInTutorStep = true;
				}
				
				
			}
			// Scene touch interaction stays off through all four staffbook steps; the branches on
			// either side turn it back on.
			GameController.EnableTouchInteraction(false);
		}
		else
		{
			if(tutorBtnSlot!=null)
				Destroy(tutorBtnSlot);
			GameController.EnableTouchInteraction(true);
		}
	}
	
	/// <summary>
	/// Creates the marker only when the slot is empty. The prefab is chosen by the current step,
	/// its TutorIcon gets that step, and the marker is parented to and placed on the given button.
	/// </summary>
	public void createTutorBtn(GameObject go)
	{
		if(tutorBtnSlot==null)
		{
			GameObject tutorPrefab=null;
			int tempStep = TutorSystem.checkCurrentTutorStep();
			if(tempStep==ConstantsTutorial.TUTOR_STAFF_TOUCH)
			{
				tutorPrefab = tutorBtnA;
			}
			else if(tempStep==ConstantsTutorial.TUTOR_STAFFBOOK_OPEN)
			{
				tutorPrefab = tutorBtnB;
			}
			else if(tempStep==ConstantsTutorial.TUTOR_STAFFBOOK_CHOOSE)
			{
				tutorPrefab = tutorBtnC;
			}
			else if(tempStep==ConstantsTutorial.TUTOR_STAFFBOOK_HIRE)
			{
				tutorPrefab = tutorBtnD;
			}
			
			tutorBtnSlot = Instantiate(tutorPrefab) as GameObject;
			
			TutorIcon ti = tutorBtnSlot.GetComponentInChildren<TutorIcon>();
			ti.step = TutorSystem.checkCurrentTutorStep();
			
			tutorBtnSlot.transform.parent = go.transform;
			tutorBtnSlot.transform.position = go.transform.position;
			
		}
	}
	
	public IEnumerator moveCamToStaff(int waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		GameController.moveCamToTutorStaff();
	}
	
	/// <summary>
	/// Needs a Renderer and a BoxCollider on the object. Enabled means alpha 1 and clickable;
	/// disabled means alpha 0.4 and no collider. The grey tint is the same either way.
	/// </summary>
	public void enableBtn(GameObject go, bool isEnabled)
	{
		Renderer tr = go.GetComponent<Renderer>();
		BoxCollider bc = go.GetComponent<BoxCollider>();
		
		if(isEnabled)
		{
			tr.material.color = new Color(0.5f,0.5f,0.5f,1);
			bc.enabled = true;
		}
		else
		{
			tr.material.color = new Color(0.5f,0.5f,0.5f,0.4f);
			bc.enabled = false;
		}
		
	}
	
	/// <summary>
	/// Waits tutorStepWait seconds (3 by default), completes the step, then clears _isInTutorStep
	/// so a later step can start its own wait.
	/// </summary>
	public IEnumerator tutorStep(int step)
	{
		yield return new WaitForSeconds(tutorStepWait);
		
		finishTutor(step);
		_isInTutorStep = false;
	}
	
	public void finishTutor(int step)
	{
		// Destroyed at once, so the next createTutor poll finds an empty slot and builds the
		// marker for the new step.
		if(tutorBtnSlot!=null)
			DestroyImmediate(tutorBtnSlot);
		
		TutorSystem.FinishedTutorStep(step);
	}

	public static void UpdateExpandAreaBtn(){
        // The expand-area button exists only while the current store has fewer rows than
        // InventorySystem.MaxmiumRows.
        if (Store.CurrentStore.storeData.numRow < InventorySystem.MaxmiumRows)
        {
            ExpendAreaIcon_Controller.createBtn();
        }
        else {
			ExpendAreaIcon_Controller.deleteBtn();
		}
	}
	
	#region update stats at runtime
	
	/// <summary>
	/// Refreshes all readouts from GameData. Popularity is floored to an int (42.9 shows as 42) and
	/// is left as it was when the store has no data.
	/// </summary>
	public void updateStats(){

		tm_basicCoins.text = GameData.CurrentPlayerData.basicCoins.ToString();
		tm_premiumCoins.text = GameData.CurrentPlayerData.premiumCoins.ToString();
        tm_lv.text = updateLvText();
        tm_exp.text = updateExpText();

		if(Store.CurrentStore.storeData!=null)
			tm_popularity.text = ((int)Mathf.Floor(Store.CurrentStore.storeData.popularity)).ToString();

		updateLvExpBar();
	}

	public string updateLvText(){

		string tempStr = string.Empty;
		// A level below the size of the level table shows its number; a level at or past it shows
		// Max.
		if( GameData.CurrentPlayerData.playerLevel < GameData.LevelExpRequestDatas.Count ){
			tempStr = GameData.CurrentPlayerData.playerLevel.ToString();
		}
		else{
			tempStr = "Max";
		}

		return tempStr;
	}
	
	public string updateExpText(){

		string tempStr = string.Empty;
		int nextLevel  = GameData.CurrentPlayerData.playerLevel + 1;
		if(nextLevel > GameData.LevelExpRequestDatas.Count){ 
			nextLevel = GameData.LevelExpRequestDatas.Count;
		}

		// Shows the raw experience total, not the progress within the current level.
		tempStr = GameData.CurrentPlayerData.playerExp.ToString();

		return tempStr;
	}

	public void updateLvExpBar(){

		int currentLevel   = GameData.CurrentPlayerData.playerLevel;
		int currentExp     = GameData.CurrentPlayerData.playerExp;
		int currentLevelExp= GameData.LevelExpRequestDatas[currentLevel].expNeed;
		int nextLevel      = currentLevel+1;
		
		bool isMax         = false;
		
		// Past the last table entry, the next level is capped and the bar is drawn full.
		if(nextLevel > GameData.LevelExpRequestDatas.Count){ 
			nextLevel = GameData.LevelExpRequestDatas.Count;
			isMax = true;
		}
		
		int nextLevelExp   = GameData.LevelExpRequestDatas[nextLevel].expNeed;
		int deltaLevelExp  = nextLevelExp - currentLevelExp;

		if(!isMax)
		{
			// Worked example: expNeed 100 at this level and 250 at the next, with 160 exp, gives
			// delta 150 and 1 - (150 - 60) / 150 = 0.4; the result is clamped to 0..1.
			float percentage   = Mathf.Clamp(1.0f - (float)(deltaLevelExp - (currentExp - currentLevelExp))/ deltaLevelExp , 0,1);
			expBar_percentage.transform.localScale = new Vector3( percentage,1,1);
		}
		else
		{
			expBar_percentage.transform.localScale = new Vector3( 1,1,1);
		}
	}
	
#endregion

	/// <summary>
	/// Tints the Design and News renderers together (alpha 1 for on, 0.4 for off); unlike
	/// enableBtn, it leaves the colliders as they are.
	/// </summary>
	public void substantiateDesignButton( bool isOn ){

		if(btn_design == null){
			Debug.Log("Null Design Button");
		}
		if(btn_news == null){
			Debug.Log("Null News Button");
		}

		if(isOn){
			btn_design.material.color = new Color(0.5f,0.5f,0.5f,1);
			btn_news.material.color = new Color(0.5f,0.5f,0.5f,1);
		}
		else
		{
			btn_design.material.color = new Color(0.5f,0.5f,0.5f,0.4f);
			btn_news.material.color = new Color(0.5f,0.5f,0.5f,0.4f);
		}
	}

	public static void substantiateNewsButton( bool isOn ){
		
		if(isOn){
			_Instance.btn_news.material.color = new Color(0.5f,0.5f,0.5f,1);
		}
		else
		{
			_Instance.btn_news.material.color = new Color(0.5f,0.5f,0.5f,0.4f);
		}
	}
	
	#region BtnClick

	
	/// <summary>
	/// Each press is logged through FlurryController first, so presses are counted even when the
	/// case below ignores them.
	/// </summary>
	public void onGameViewBtnClicked(GameViewBtnType gvbt){

		FlurryController.LogEvent("Clicked Button", "Button Type", gvbt.ToString());

		switch(gvbt){

			case GameViewBtnType.DesignMenu:

				AudioController.PlayOneShot(AudioType.Button);

				// Design mode opens only after all props are generated and while the bottom panel
				// is shown. With VIP staff in effect, a yes/no panel comes first, and its yes
				// action opens the inventory.
				if(GameController.GetInstance().store.areAllPropsGenerated && isBottomNormalPanelOn){
					
					/*
                    *  进入装修状态有如下特殊情况，需要给予提示：
					*  当前店内存在VIP员工：
					*  进入装修状态将会让店内的全部VIP员工离店
					*/
					if( VIPSystem.CurrentVIPDatasInEffect.Count > 0){
						
						//当前店内存在VIP员工,进入装修将会有VIP被赶
						GameController.ShowManagePanel(GameDialogPanelType.YesNoPanel, Language.Get("STORE_KICK_VIP_ALERT"),string.Empty,InventorySystem.OpenMarketInventory, null);//inventory
					
					}
					else {
						//一切顺利,可以进入装修
						InventorySystem.OpenMarketInventory(); // inventory
					}
				
				}
					
			break;

			case GameViewBtnType.MainMenu:
				
				AudioController.PlayOneShot(AudioType.Button);
				AudioController.PlayOneShot(2);

				MainMenuController.InitMainMenuPage();
			
			break;
			
			case GameViewBtnType.VIP_OK:
				
				AudioController.PlayOneShot(AudioType.Button);
				
				Store.CurrentStore.vipSystem.disableVIPSetting();
				
			break;
			
			case GameViewBtnType.StaffMenu:
				
				AudioController.PlayOneShot(AudioType.Button);
				AudioController.PlayOneShot(2);
				
				StaffBookController.initStaffBook();
				
			break;

			case GameViewBtnType.ToTakePhotoMode:

				AudioController.PlayOneShot(AudioType.Button);
				
				// Photo mode, and the neighbour, home and item-panel buttons, do nothing until the
				// whole tutorial is finished.
				if( TutorSystem.FinishedAllTutor() ){
					toPhotoMode(true);
				}

				break;

			case GameViewBtnType.News:

				AudioController.PlayOneShot(AudioType.Button);

				if( GameController.GetInstance().store.areAllPropsGenerated && isBottomNormalPanelOn)
				{
					if( TutorSystem.FinishedAllTutor()){
						GameController.ShowManagePanel(GameDialogPanelType.NewsDialog);

						NewsSystem.initNewsPage();
					}
					else {
						// During the tutorial, a News press only greys the button again.
						btn_news.material.color = new Color(0.5f,0.5f,0.5f,0.4f);
					}
				}
			
			break;
			
			case GameViewBtnType.VisitNeighbour:
				if( TutorSystem.FinishedAllTutor()){
					GameController.VisitNeighbourStore();
				}
			
			break;
			
			case GameViewBtnType.BackHome:
				if( TutorSystem.FinishedAllTutor()){
					GameController.ReloadStore();
				}

				break;
			
			case GameViewBtnType.ToggleFunctionalItemPanel:
				if( TutorSystem.FinishedAllTutor()){
					functionalItemPanel.togglePanel();
				}
				break;
				
			case GameViewBtnType.Quest:
				
				QuestDialogViewController.OpenQuest();
				
				break;

			case GameViewBtnType.GetPetCafeCoin:

				// Runs the conversion check only for one specific bundle ID and only while no
				// conversion has been recorded, then shows the purchase loading dialog.
				if(CurrentPlatformSetting.bundleID == "com.pelmevel.google.dinerCity" &&
					!GameData.GameStatisticsDatas.isSisterGameSaveConverted ){
					ConvertPetCafeSaveToDinerCity.CheckToConvert();
					GameController.ShowManagePanel( GameDialogPanelType.PurchaseLoadingDialog);
					FlurryController.LogEvent("PetCafe Bonus: clicked bonus button");
				}

				break;
		}
	}

	// 在normal mode 和 photo model 之间做切换，启动相机切换
	private void toPhotoMode(bool isToPhotoMode)
	{
		GameController.ToPhotoMode(isToPhotoMode);

        // The normal panels are left alone while the VIP view is on; the home button and sandclock
        // are hidden in both directions.
        if (!VIPSystem.IsVIPViewOn)
        {
            showNormalGamePanels(!isToPhotoMode);
        }
		showPhotoModePanel(isToPhotoMode);

		showPhotoFrame(isToPhotoMode);

		showHomeBtn(false);
		showNeighbourSandclock(false);
	}

	/// <summary>
	/// 关闭拍照模式
	/// </summary>
	public static void ClosePhotoMode()
	{
		
		_Instance.toPhotoMode(false);
	}

	/// <summary>
	/// 显示或关闭默认状态的UI面板
	/// </summary>
	/// <param name="isOn">显示或关闭</param>
	public static void ShowHostPlayerGamePanel(bool isOn)
	{
		// showNormalGamePanels hides the home button, so this call has to come after it; the home
		// button ends up shown exactly when the normal panels are hidden.
		_Instance.showNormalGamePanels(isOn,true);
		_Instance.showHomeBtn(!isOn);
		_Instance.showNeighbourSandclock(false);
	}

	/// <summary>
	/// 启用或禁用Home按钮的点击
	/// </summary>
	/// <param name="isEnabled">启用或禁用</param>
	public static void EnableHomeBtn(bool isEnabled){
		_Instance.homeBtn.GetComponent<Collider>().enabled = isEnabled;
	}

	/// <summary>
	/// 打开或关闭导航条和相关面板
	/// </summary>
	/// <param name="isOn">打开或关闭</param>
	public static void ShowNavigationPanel(bool isOn)
	{
		NavigationPanelController.ShowNavigationBtns(isOn,true);
		// Opening the navigation buttons also closes the free-camera group; closing them leaves
		// that group as it is.
		if(isOn){
			ShowNavigationFreeCam(false);
		}
	}

	/// <summary>
	/// 打开或关闭自由视野相关面板
	/// </summary>
	/// <param name="isOn">打开或关闭</param> 
	public static void ShowNavigationFreeCam(bool isOn)
	{
		NavigationPanelController.ShowFreeCamBtnsGroup(isOn);
	}


	/// <summary>
	/// 关闭游戏中所有无关UI
	/// </summary>
	public void showNormalGamePanels(bool isOn){

		showNormalGamePanels(isOn, false);

		showHomeBtn(false);
	}

	public void showNormalGamePanels(bool isOn, bool isImmediately){
		
		showTopNormalPanel(isOn, isImmediately);
		
		showBottomGamePanel(isOn, isImmediately);

		showHomeBtn(false);
		showNeighbourSandclock(false);
	}
	
	/// <summary>
	/// 打开或关闭拍照模式下专属的按钮、bar
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public static void TakePhotoHidePanel(bool isOn)
	{
		if(isOn)
        {
            if( TutorSystem.FinishedAllTutor() ){
                ShowNavigationPanel(true);
            }

			// Restores the free-camera group to the state recorded before the photo, and shows the
			// photo panel (index 5) without animation.
			ShowNavigationFreeCam(PhotoTakingAndUploadSystem.GetInstance().isFreeCamPanelActiveBeforePhotoShot);

            TweenController.NoTweenMovementDispaly(_Instance.tweenElement[5], TweenType.ActiveDisplay);
        }
		else
        {
            ShowNavigationPanel(false);
            TweenController.NoTweenMovementDispaly(_Instance.tweenElement[5], TweenType.DeactiveDisplay);
        }
	}
	
	private void showPhotoFrame(bool isOn)
	{
		// The frames switch on or off at once, while their tweens at indices 6 and 7 slide them in
		// or out.
		photoTopFrame.SetActive(isOn);
		photoBotFrame.SetActive(isOn);

		if(isOn)
        {
            TweenController.TweenMovement(tweenElement[6], TweenType.MoveDisplay);
            TweenController.TweenMovement(tweenElement[7], TweenType.MoveDisplay);
        }
		else{
            TweenController.TweenMovement(tweenElement[6], TweenType.MoveHide);
            TweenController.TweenMovement(tweenElement[7], TweenType.MoveHide);
		}
	}
	
	private void showPhotoModePanel(bool isOn)
	{
		if(isOn)
        {
            TweenController.TweenMovement(tweenElement[5], TweenType.MoveDisplay);
        }
		else
        {
            TweenController.TweenMovement(tweenElement[5], TweenType.MoveHide);
        }
	}
	
	private void showTopNormalPanel(bool isOn, bool isImmediately){
		
		// The flag is set before any tween, so button checks see the new state during the
		// animation.
		isTopNormalPanelOn = isOn;
		
		if(isOn)
        {
			if(isImmediately){
				TweenController.NoTweenMovementDispaly(tweenElement[0], TweenType.ActiveDisplay);
			}
            else{
				TweenController.TweenMovement(tweenElement[0], TweenType.MoveDisplay);
			}
		}
		else
        {
			if(isImmediately){
				TweenController.NoTweenMovementDispaly(tweenElement[0], TweenType.DeactiveDisplay);
			}
            else{
				TweenController.TweenMovement(tweenElement[0], TweenType.MoveHide);
			}
		}
	}

	private void showBottomGamePanel(bool isOn, bool isImmediately)
	{
		isBottomNormalPanelOn = isOn;
		
		if(isOn)
        {
			if(isImmediately){
				TweenController.NoTweenMovementDispaly(tweenElement[1], TweenType.ActiveDisplay);
			}
            else{
				TweenController.TweenMovement(tweenElement[1], TweenType.MoveDisplay);

				// Only the animated show restores the notification icon from _isNotificationing;
				// the immediate show leaves it as it was.
				enableNotification(_isNotificationing);
			}
		}
		else
        {
			if(isImmediately){
				TweenController.NoTweenMovementDispaly(tweenElement[1], TweenType.DeactiveDisplay);
			}
            else{
				TweenController.TweenMovement(tweenElement[1], TweenType.MoveHide);
			}
		}

		// Runs on every show and hide. The bonus button is asked for only for a host whose save is
		// unconverted, and showPetCafeBonusBtn still hides it unless availability was reported.
		showPetCafeBonusBtn( ( !(GameData.GameStatisticsDatas.isSisterGameSaveConverted) ) && (GameData.IsHostPlayer) );

		functionalItemPanel.enable(false);

	}

	public void showPetCafeBonusBtn( bool isOn ){
		if(!_shouldShowSisterGameCoinConvertButton){
			PetCafeBonusBtn.SetActive(false);
		}
		else {
			PetCafeBonusBtn.SetActive(isOn);
		}

	}
	
	public void showVIPName(bool isOn)
	{
		if(isOn)
        {
            TweenController.TweenMovement(tweenElement[3], TweenType.ScaleDisplay);
		}
		else
        {
            TweenController.TweenMovement(tweenElement[3], TweenType.ScaleHide);
		}
	}
	
	public void showVIPOKBtn(bool isOn)
	{
		if(isOn)
        {
            TweenController.TweenMovement(tweenElement[2], TweenType.ScaleDisplay);
		}
		else
        {
            TweenController.TweenMovement(tweenElement[2], TweenType.ScaleHide);
		}
	}
	
	public void showVIPTAlert(bool isOn)
	{
		if(isOn)
        {
            TweenController.TweenMovement(tweenElement[4], TweenType.ScaleDisplay);
		}
		else
        {
            TweenController.TweenMovement(tweenElement[4], TweenType.ScaleHide);
		}
	}

	public void showNeigbourBtn(bool isOn){
		if(isOn){
			TweenController.NoTweenMovementDispaly(tweenElement[10], TweenType.ActiveDisplay);
		}
		else{
			TweenController.NoTweenMovementDispaly(tweenElement[10], TweenType.DeactiveDisplay);
		}
	}
	
	public void showHomeBtn(bool isOn){
		if(isOn){
			TweenController.NoTweenMovementDispaly(tweenElement[8], TweenType.ActiveDisplay);
		}
		else{
			TweenController.NoTweenMovementDispaly(tweenElement[8], TweenType.DeactiveDisplay);
		}
	}
	
	public void showNeighbourSandclock(bool isOn){
		if(isOn){
			TweenController.NoTweenMovementDispaly(tweenElement[9], TweenType.ActiveDisplay);
		}
		else{
			TweenController.NoTweenMovementDispaly(tweenElement[9], TweenType.DeactiveDisplay);
		}
	}
	
	public void showNeighbourBtnSandclock(bool isOn)
	{
		showNeighbourSandclock(isOn);
			
		gui3d_neighbourSandclock.enable( isOn );
	}

	public void enableNotification( bool isOn )
	{
		if(isOn)
		{
			notificationIcon.SetActive(true);
		}
		else{
			notificationIcon.SetActive(false);
		}
	}

	#endregion
}




/// <summary>
/// Forwards a finger-down on this 3D button to the shared GameView, together with its configured
/// button type.
/// </summary>
public class GameViewBtn : GUI3D {

	public GameView gameView;
	public GameViewBtnType gameViewBtnType;

	private void FingerBegin (FingerTouch fingerTouch){
		gameView.onGameViewBtnClicked(gameViewBtnType);
	}	
}
