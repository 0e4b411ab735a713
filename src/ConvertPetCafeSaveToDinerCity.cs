/*
 * Fetches a sister game's cloud saves so their value can be carried into this game, for the host
 * player only. Awake keeps a single instance in _Instance, which the static CheckToConvert relies
 * on. For one bundle ID, Awake also starts an availability probe that raises
 * OnPetCafeSaveConvertionAvailable. CheckToConvert pings the save API, then
 * GetPetCafeSaveFromServer launches one download coroutine per convertData entry; each result
 * lands in PetCafeVersionedSaves and bumps a shared counter. When the counter reaches
 * convertData.Length, the status becomes Completed and OnPetCafeVersionedSavesFetchCompleted(true)
 * fires; three failed pings raise it with false instead.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class ConvertPetCafeSaveToDinerCity : MonoBehaviour
{
	/// <summary>
	/// Set by Awake to the surviving instance; the static members start coroutines through it, so
	/// CheckToConvert needs Awake to have run.
	/// </summary>
	private static ConvertPetCafeSaveToDinerCity _Instance;
	/// <summary>
	/// Counts finished downloads in the current batch, whatever their outcome; reset when a batch
	/// starts and compared with convertData.Length.
	/// </summary>
	private static int _NumPetCafeSavesFetched;
	
	public static Dictionary<string, VersionedSave> LocalSaves = new Dictionary<string, VersionedSave>();
	/// <summary>
	/// Keyed by save file name; holds the deserialized save, or null when the server errored,
	/// reported failure or sent a save that would not deserialize.
	/// </summary>
	public static Dictionary<string, VersionedSave> PetCafeVersionedSaves = new Dictionary<string, VersionedSave>();
	/// <summary>
	/// InProgress while downloads run and Completed once every file has reported; checkToConvert
	/// and GetPetCafeSaveFromServer refuse to start while it is InProgress.
	/// </summary>
	private static ServerCheckStatus _PetCafeSaveFetchStatus = ServerCheckStatus.NotStarted;
	
	public enum ServerCheckStatus
	{
		NotStarted,
		InProgress,
		Completed
	}
	
	public static event Action<bool> OnPetCafeVersionedSavesFetchCompleted;
	public static event Action<bool> OnPetCafeSaveConvertionAvailable;
	
	public string petCafeGooglePlayAppID;
	
	/// <summary>
	/// One download per entry, and the array length is the completion target, so each added file
	/// adds one coroutine and one required report.
	/// </summary>
	public string[] convertData = new string[]{
		"playerData_versioned.xml",
		"InventoryStoreDatas_versioned.xml",
		"StaffSaveDatas_versioned.xml",
		"storeData_versioned.xml",
	};

	public string serverAPI = "http://saves.example/api.php";

	private string testingUDID = string.Empty;

	void Awake()
	{
		// A later copy sees more than one instance and destroys itself before touching _Instance,
		// so the first awakened instance stays.
		if(FindObjectsOfType(typeof(ConvertPetCafeSaveToDinerCity)).Length>1)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		_Instance = this;

		// Changing from Pet Cafe to Diner City -> Player should be able to transfer over coins
		if (CurrentPlatformSetting.bundleID == "com.pelmevel.google.dinerCity") {
			StartCoroutine(startCheckIfConvertionAvailable());
		}
	}

	// Check if Pet Cafe save is available only when user has not use transfer over before
	IEnumerator startCheckIfConvertionAvailable(){

		if(GameData.GameStatisticsDatas.shouldCheckSisterGameSaveConvertion
		   &&!GameData.GameStatisticsDatas.isSisterGameSaveConverted)
		{
			// A plain GET serves as the reachability test; errors retry every second with no
			// limit, so the probe starts only once the API answers.
			while(true){
				WWW www = new WWW(serverAPI);
				yield return www;
				
				if (www.error == null)
				{
					StartCoroutine(checkPetCafeSaveAvailable());
					yield break;
				}
				else
				{
					Debug.Log("Cannot access online saving API, do not start save convertion availability");
					yield return new WaitForSeconds(1.0f);
				}
			}
		}
	}

	/// <summary>
	/// Asks only for the player data save, to learn whether a sister-game save exists for this
	/// device; once a reply arrives, outcomes other than a failure result or a save that
	/// deserializes retry by starting a fresh coroutine after a delay.
	/// </summary>
	IEnumerator checkPetCafeSaveAvailable ()
	{
		Debug.Log("- checkPetCafeSaveAvailable -");

		if(!GameData.IsHostPlayer){
			Debug.LogWarning("Not the hosting player. Ignore convertion mechanism.");
			yield break;
		}
		
		string saveFileName = "playerData_versioned.xml"; // To validate if save exists, just check playerdata

		string UDID = getUDID();
		string appID = petCafeGooglePlayAppID;
		string ver = "999"; // Old save does not have versioning yet, set it to something super high as a patch
		// The save is identified by device ID, the inspector-set app ID, a version and the file
		// name, sent as JSON in the data field alongside method getvalue.
		string jsonText = "{\"udid\":\""+UDID+"\",\"appid\":\""+appID+"\",\"ver\":\""+ver+"\",\"key\":\""+saveFileName+"\"}";
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField ("method", "getvalue");
		wwwForm.AddField ("data", jsonText);
		
		WWW www = new WWW(serverAPI, wwwForm);
		yield return www;
		
		if (www.error != null)
		{
			Debug.Log("checkPetCafeSaveAvailable: Error calling online save API - checkPetCafeSaveAvailable - " + www.error);
			FlurryController.LogEvent ("PetCafe Bonus:  checkPetCafeSaveAvailable: Error calling online save API", "error", www.error);
			yield return new WaitForSeconds(1.0f);
			StartCoroutine(checkPetCafeSaveAvailable());
			yield break;
		}
		else
		{
			Dictionary<string, string> jsonDict = JsonSerializer.ToDictionary(www.text);
			if (jsonDict != null)
			{
				// A failure result means nothing to convert: the check flag is cleared and saved,
				// so later launches skip the probe.
				if (jsonDict["result"] == "failure")
				{
					Debug.Log("checkPetCafeSaveAvailable - Pet Cafe save failed to be loaded - " + jsonDict["reason"]);
					FlurryController.LogEvent ("PetCafe Bonus: checkPetCafeSaveAvailable: Pet Cafe save failed to be loaded", "reason", jsonDict["reason"]);

					GameData.GameStatisticsDatas.shouldCheckSisterGameSaveConvertion = false;
					GameData.SaveGameStatisticsData();

					if(OnPetCafeSaveConvertionAvailable != null)
						OnPetCafeSaveConvertionAvailable(false);
					yield break;
				}
				else if (jsonDict["result"] == "success")
				{
					Debug.Log("checkPetCafeSaveAvailable - Pet Cafe save successfully loaded: " + saveFileName);
					FlurryController.LogEvent ("PetCafe Bonus: checkPetCafeSaveAvailable: Pet Cafe save successfully loaded");
					string petCafeSaveText = jsonDict["data"];
					
					VersionedSave petCafeVersionedSave = GameSerializer.DeserializeObject2<VersionedSave>(petCafeSaveText);
					if(petCafeVersionedSave!=null){
						Debug.Log("checkPetCafeSaveAvailable - Pet Cafe save convertion available");
						FlurryController.LogEvent ("PetCafe Bonus: checkPetCafeSaveAvailable: Pet Cafe save convertion available");
						if(OnPetCafeSaveConvertionAvailable != null)
							OnPetCafeSaveConvertionAvailable(true);
						yield break;

					}
					else{
						Debug.Log("checkPetCafeSaveAvailable - Pet Cafe SAVE IS IN WRONG FORMAT: " + saveFileName);
						FlurryController.LogEvent ("PetCafe Bonus: checkPetCafeSaveAvailable: Pet Cafe save in wrong format", "details", saveFileName + " : " + petCafeSaveText);
						// A malformed save waits five seconds before retrying, longer than the
						// one-second retries elsewhere.
						yield return new WaitForSeconds(5.0f);
						StartCoroutine(checkPetCafeSaveAvailable());
						yield break;
					}
				}
				else{ // jsonDict["result"] should never be neither failure or success
					Debug.Log ("checkPetCafeSaveAvailable - Should not be happening");
					FlurryController.LogEvent ("PetCafe Bonus: checkPetCafeSaveAvailable: Pet Cafe convertion response:'result' cannot be interpreted");
					yield return new WaitForSeconds(1.0f);
					StartCoroutine(checkPetCafeSaveAvailable());
					yield break;
				}
			}
			else{
				Debug.Log("checkPetCafeSaveAvailable - WWW returns wrong format data: " + www.text + " - " + saveFileName);
				FlurryController.LogEvent ("PetCafe Bonus: checkPetCafeSaveAvailable: WWW returns wrong format data", "file", saveFileName);
				yield return new WaitForSeconds(1.0f);
				StartCoroutine(checkPetCafeSaveAvailable());
				yield break;
			}
		}
	}
		
	/// <summary>
	/// Does nothing outside the one bundle ID; needs _Instance from Awake.
	/// </summary>
	public static void CheckToConvert(){
		if (CurrentPlatformSetting.bundleID == "com.pelmevel.google.dinerCity") {
			_Instance.StartCoroutine(_Instance.checkToConvert());
		}
	}
	
	IEnumerator checkToConvert()
	{
		if(!GameData.IsHostPlayer){
			Debug.LogWarning("Not the hosting player. Ignore convertion mechanism.");
			yield break;
		}

		if(_PetCafeSaveFetchStatus == ServerCheckStatus.InProgress){
			Debug.Log("Cannot check and start convertion, as it is already in progerss");
			yield break;
		}

		// Resetting a Completed status lets GetPetCafeSaveFromServer, which refuses only
		// InProgress, start a fresh batch.
		_PetCafeSaveFetchStatus = ServerCheckStatus.NotStarted;

		// Up to three pings, one second apart after each failure; the first success starts the
		// downloads, which then report through the counter.
		for(int times = 0; times < 3; times++){
			WWW www = new WWW(serverAPI);
			yield return www;
			
			if (www.error == null)
			{
				GetPetCafeSaveFromServer();
				yield break;
			}
			else
			{
				Debug.Log("Cannot access online saving API, do not start save convertion");
				yield return new WaitForSeconds(1.0f);
			}
		}
		// Status stays NotStarted here, so a later call may try again.
		FlurryController.LogEvent ("PetCafe Bonus: checkToConvert: cannot connect API 3 times, declared failure");
		
		if(OnPetCafeVersionedSavesFetchCompleted != null)
			OnPetCafeVersionedSavesFetchCompleted(false);
	}

	private static void GetPetCafeSaveFromServer(){

		if(!GameData.IsHostPlayer){
			Debug.LogWarning("Not the hosting player. Ignore convertion mechanism.");
			return;
		}

		// Only start fetching if no fetch is in progress
		if(_PetCafeSaveFetchStatus!=ServerCheckStatus.InProgress){
			// Marking InProgress before launching makes any call during this batch a no-op; the
			// downloads may finish in any order.
			_NumPetCafeSavesFetched = 0;
			_PetCafeSaveFetchStatus = ServerCheckStatus.InProgress;
			for(int i = 0; i < _Instance.convertData.Length; i++){
				_Instance.StartCoroutine(_Instance.getPetCafeSaveFromServer(_Instance.convertData[i]));
			}
		}
	}

	IEnumerator getPetCafeSaveFromServer(string saveFileName)
	{
		if(!GameData.IsHostPlayer){
			Debug.LogWarning("Not the hosting player. Ignore convertion mechanism.");
			yield break;
		}

		string UDID = getUDID();
		string appID = petCafeGooglePlayAppID;
		string ver = "999"; // Old save does not have versioning yet, set it to something super high as a patch
		string jsonText = "{\"udid\":\""+UDID+"\",\"appid\":\""+appID+"\",\"ver\":\""+ver+"\",\"key\":\""+saveFileName+"\"}";

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField ("method", "getvalue");
		wwwForm.AddField ("data", jsonText);

		WWW www = new WWW(serverAPI, wwwForm);
		yield return www;

		if (www.error != null)
		{
			Debug.Log("Error calling online save API - getPetCafeSaveFromServer - " + saveFileName + " - " + www.error);

			// Errors store null and still count, so one bad download cannot keep the batch from
			// completing.
			PetCafeVersionedSaves[saveFileName] = null;
			advanceNumPetCafeSavesChecked();

			yield break;
		}
		else
		{
			Dictionary<string, string> jsonDict = JsonSerializer.ToDictionary(www.text);
			if (jsonDict != null)
			{
				if (jsonDict["result"] == "failure")
				{
					Debug.Log("Pet Cafe save failed to be loaded- " + saveFileName + " - " + jsonDict["reason"]);
					PetCafeVersionedSaves[saveFileName] = null;
					advanceNumPetCafeSavesChecked();

					yield break;
				}
				else if (jsonDict["result"] == "success")
				{
					Debug.Log("Pet Cafe save successfully loaded: " + saveFileName);
					FlurryController.LogEvent ("PetCafe Bonus: getPetCafeSaveFromServer: Pet Cafe save successfully loaded", "file", saveFileName);
					string petCafeSaveText = jsonDict["data"];
					
					VersionedSave petCafeVersionedSave = GameSerializer.DeserializeObject2<VersionedSave>(petCafeSaveText);
					if(petCafeVersionedSave!=null){
						FlurryController.LogEvent ("PetCafe Bonus: getPetCafeSaveFromServer: Pet Cafe versioned save successfully deserialized", "file", saveFileName);
						PetCafeVersionedSaves[saveFileName] = petCafeVersionedSave;
						advanceNumPetCafeSavesChecked();
					}
					else{
						Debug.Log("Pet Cafe SAVE IS IN WRONG FORMAT: " + saveFileName);
						FlurryController.LogEvent ("PetCafe Bonus: getPetCafeSaveFromServer: Pet Cafe save in wrong format", "details", saveFileName + " : " + petCafeSaveText);
						PetCafeVersionedSaves[saveFileName] = null;
						advanceNumPetCafeSavesChecked();
						yield break;
					}
				}
				else{ // jsonDict["result"] should never be neither failure or success
					Debug.Log ("Should not be happening");
					FlurryController.LogEvent ("PetCafe Bonus: getPetCafeSaveFromServer: Pet Cafe convertion response:'result' cannot be interpreted");
					// An unknown result counts as done but writes no entry, so the key keeps any
					// value from an earlier batch or stays absent.
					advanceNumPetCafeSavesChecked();
					yield break;
				}
			}
			else{
				Debug.Log("WWW returns wrong format data: " + www.text + " - " + saveFileName);
				FlurryController.LogEvent ("PetCafe Bonus: getPetCafeSaveFromServer: WWW returns wrong format data", "file", saveFileName);
				// An unparseable reply retries without counting, so the batch completes only after
				// this file gets a parseable reply.
				yield return new WaitForSeconds(1.0f);
				StartCoroutine(getPetCafeSaveFromServer(saveFileName));
				yield break;
			}
		}
	}

	/// <summary>
	/// With the four default files, the fourth report, from whichever download finishes last, sets
	/// Completed and raises the fetch event with true.
	/// </summary>
	private void advanceNumPetCafeSavesChecked(){
		_NumPetCafeSavesFetched++;
		if(_NumPetCafeSavesFetched==convertData.Length){
			Debug.Log("**** Pet Cafe Saves fetched Completed ****");
			_PetCafeSaveFetchStatus = ServerCheckStatus.Completed;
			if(OnPetCafeVersionedSavesFetchCompleted!=null)
				OnPetCafeVersionedSavesFetchCompleted(true);
		}
	}

	private string getUDID(){
		string uniqueID = SystemInfo.deviceUniqueIdentifier;
		
		// On Android and iPhone the identifier is encrypted before sending; a non-empty
		// testingUDID then replaces it on any platform.
		if(CurrentPlatformSetting.currentPlatform == Platform.Android || CurrentPlatformSetting.currentPlatform == Platform.IPhone)
			uniqueID = SecurityUtils.Encrypt( uniqueID );
			
		if(testingUDID != string.Empty){
			uniqueID = testingUDID;
			Debug.LogWarning("!!~~~~~~~~~~~~~~~~~~~~~ Testing UDID is used ~~~~~~~~~~~~~~~~~~~~!!");
		}
		
		return uniqueID;
	}
}
