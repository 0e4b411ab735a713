/*
 * Boot component that flags a first run when no saved data file exists and shows the version.
 * Entering the game initialises GameData, hands both path managers to GameController and keeps
 * them across scene loads, cancels local notifications and loads the store scene. A first run on
 * Android also starts an internet-alert watcher.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Initialization : MonoBehaviour {
	
	public PathManagerComponent pathManager;
    public PathManagerComponent pathManager_facilityCheck;
	public ServerSyncController gameSerializer;
	
	public GameObject internetConnectionAlert;
	public TextMesh tm_version;
	public TextMesh tm_tips;

	private bool _isShowingConnectionAlert = false;
    private bool _isInitialCheckDone = false;

	private float _showInternetAlertTime = 0;

	#region Unity MonoBehaviour Methods

    public static bool IsFirstTimePlayer = false;

	private void Awake(){

        IsFirstTimePlayer = !System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "RDataOP.xml");//是否第一次进行当前游戏

        tm_version.text = "v" + CurrentPlatformSetting.version;
	}
	
	private void Start( ){

		if( CurrentPlatformSetting.currentPlatform == Platform.Android ){

            if (Initialization.IsFirstTimePlayer)
            {
				StartCoroutine("initialCheck");
				StartCoroutine("checkToShowInternetConnectionAlert");
				return;
            }
		}
		else{
			StartCoroutine("initialCheck");
			return;
		}

		// Reached only by returning Android players: initialCheck never started, so the flag is
		// still false and the game is entered directly.
		if(!_isInitialCheckDone){
			Debug.Log("- Initial check timeout ");
			StopCoroutine("initialCheck");
			enterGame();
		}
	}

	#endregion

	#region Initialzaton 
	private IEnumerator initialCheck(){

		Debug.Log("Start Initial Checking");
		enterGame();
		_isInitialCheckDone = true;
		yield return null;
	}


	private void onCheckToStartSyncCompleted() {
		disableInternetAlert ();
	}

	private void enterGame(){

		tm_tips.text = LocalizedTextUtils.WordWrap(Language.Get("INIT_DINER_READY_SOON"), 45);

		disableInternetAlert();

		GameData.Init(true);
		
		GameController.PathManager = pathManager;
		
		GameController.PathManager_Facility = pathManager_facilityCheck;
		
		DontDestroyOnLoad(pathManager.gameObject);
		
		DontDestroyOnLoad(pathManager_facilityCheck.gameObject);
		
		NotificationController.CancelAllLocalNotifications();
		
		LoadScene.LoadLevel("store");
	}

	#endregion

	#region Internet Alert
	public void resetInternetConnectionAlertTime(){
		// Moves the alert deadline to 10 seconds from now; the close button calls this, so a
		// closed alert stays away that long.
		_showInternetAlertTime = Time.time + 10;
	}

	private IEnumerator checkToShowInternetConnectionAlert(){
		
		_isShowingConnectionAlert = true;
		resetInternetConnectionAlertTime();
		
		// Checks every frame and turns the alert back on once it is inactive and the deadline has
		// passed; disableInternetAlert stops the loop.
		while( true){
			
			//second time not able to connect
			if( !internetConnectionAlert.activeInHierarchy &&
			    Time.time > _showInternetAlertTime){
				
				internetConnectionAlert.SetActive(true);
				
			}
			
			yield return null;
		}
	}

	private void disableInternetAlert(){

		// StopCoroutine is called only if the watcher was started.
		if(_isShowingConnectionAlert){
			StopCoroutine("checkToShowInternetConnectionAlert");
		}
		
		if(internetConnectionAlert != null){
			internetConnectionAlert.SetActive(false);
		}
	}
	
	#endregion
	
}
