/*
 * Loads the VIP definitions and the player's VIP save on Awake, decides when a VIP may appear,
 * records each appearance and runs a camera cutscene on a VIP's first appearance. VIPSave,
 * VIPDatas, CurrentVIPDatasInEffect and IsVIPViewOn are static and shared; Reset clears the
 * in-effect list and the view flag. Callers check canGenerateVIP and then call genVIP, which
 * counts the appearance, schedules the next VIP, starts the cutscene and records the VIP as
 * active; removeVIP undoes the view and drops it. Because the count rises before the cutscene
 * runs, a count of 1 there means a first appearance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class VIPSystem : MonoBehaviour {

	public static VIPSaveData VIPSave;

	public static string VIPDefaultSaveDataPath = "XML/DefaultVIPSaveData";
    public static string VIPDataPath = "XML/VIPData";

    public static List<VIPData> VIPDatas = new List<VIPData>();
    public static bool IsVIPViewOn = false;

    /// <summary>
    /// Interval bounds for the next VIP; the random pick is rounded to an int before it becomes a
    /// target time, so 5 to 6 gives 5 or 6.
    /// </summary>
    public float minIntervalToGenNextVIP = 5, maxIntervalToGenNextVIP = 6;
    /// <summary>
    /// Extra delay after scene start, drawn once in Awake and compared with Time.time.
    /// </summary>
    public float minAdditionalTimeToGenVIPFromStart = 15;
    public float maxAdditionalTimeToGenVIPFromStart = 60;
    private float _additionalTimeToGenVIPFromStart;

    // transitioning
    public TextMesh[] tm_vipNames;

    /// <summary>
    /// Camera orbit distance and angles saved at the start of the cutscene and restored in
    /// disableVIPSetting.
    /// </summary>
    private float _camDistBeforeVIP;
    private float _camXBeforeVIP, _camYBeforeVIP;

    public Transform focusCam;
    public float focusHeight = 0.2f;

    public static event System.Action OnVIPAppeared, OnVIPDisappeared;

	public static void Reset() {
        CurrentVIPDatasInEffect = new List<VIPData>();
        IsVIPViewOn = false;
    }

	void Awake() {
        // Drawn in Awake, so every scene load gives a fresh startup delay.
        _additionalTimeToGenVIPFromStart = Random.Range(minAdditionalTimeToGenVIPFromStart, maxAdditionalTimeToGenVIPFromStart);

        // fetch data
        VIPDatas = GameSerializer.DeserializeObject2<List<VIPData>>((Resources.Load(VIPDataPath) as TextAsset).text);

		init();

        
	}
	
    /// <summary>
    /// Keys are VIP asset paths, as written by increaseVIPAppearanceNum.
    /// </summary>
    public static bool DidVIPEverAppear(string filePath) {
		return VIPSave.numAppearances != null &&
            VIPSave.numAppearances.ContainsKey(filePath);
    }

	private void init() {
        // Load order: the versioned save first; if there is no versioned save and no legacy file,
        // the default resource is loaded and written out as the versioned save; otherwise the
        // legacy VIPSave.xml is read.
        if (File.Exists(CrossPlatformManager.DocumentRoot() + "VIPSave_versioned.xml")) {
            VIPSave = ServerSyncController.GetInstanceFromVersionedSave<VIPSaveData>("VIPSave_versioned.xml");
            if (VIPSave != null) {
                if (VIPSave.numAppearances != null) {
                    List<string> tempVPs = new List<string>();
                    foreach (KeyValuePair<string, int> kvp in VIPSave.numAppearances) {
                        // For every key containing "customers_", also records the "customer_"
                        // spelling with count 1 when that key is absent; the keys are gathered
                        // first because a dictionary cannot be modified while it is enumerated.
                        if (kvp.Key.Contains("customers_")) {
                            string otherVip = kvp.Key.Replace("customers_", "customer_");
                            
                            if (!VIPSave.numAppearances.ContainsKey(otherVip)) {
                                tempVPs.Add(otherVip);
                            }
                        }
                    }

                    foreach (string s in tempVPs) {
                        VIPSave.numAppearances[s] = 1;
                    }
                }

            } 
        } else if (!File.Exists(CrossPlatformManager.DocumentRoot() + "VIPSave.xml")) {
            VIPSave = GameSerializer.DeserializeObject2<VIPSaveData>((Resources.Load(VIPDefaultSaveDataPath) as TextAsset).text);
            GameSerializer.SerializeObject(VIPSave, CrossPlatformManager.DocumentRoot() + "VIPSave_versioned.xml", true);
        } else {
            VIPSave = GameSerializer.DeserializeObject<VIPSaveData>(CrossPlatformManager.DocumentRoot() + "VIPSave.xml", true, true);
        }

        // Any path that produced no save flags critical data as corrupted, marks the versioned
        // save dirty, falls back to the default data and logs the recovery.
        if (VIPSave == null) {
            GameData.IsCriticalDataCorrupted = true;
            ServerSyncController.MarkVersionedSaveAsDirty("VIPSave_versioned.xml");
            VIPSave = GameSerializer.DeserializeObject2<VIPSaveData>((Resources.Load(VIPDefaultSaveDataPath) as TextAsset).text);
            
            FlurryController.LogEvent("Data Recovery", "Data Type", "VIPSave");
            Debug.LogWarning("Data Recovery: VIPSave");
        }
	}

    public static void DeleteVIPData() {
        XMLCleaner.DeleteXMLData("VIPSave", "VIP");
    }

    /// <summary>
    /// Only VIPs unlocked at or below maxLevel qualify; null if none.
    /// </summary>
    public static VIPData GetRandomVIPData(int maxLevel) {
        // Random.Range with ints excludes the upper bound, so each qualifying VIP is equally
        // likely.
        List<VIPData> temp = new List<VIPData>();

        foreach (VIPData d in VIPDatas) {
            if (d.unlockedLevel <= maxLevel) {
                temp.Add(d);
            }
        }

        return temp.Count > 0 ? temp[Random.Range(0, temp.Count)] : null;
    }

	public bool canGenerateVIP(){
        // A VIP may appear only while the game is in progress, a chair is free, the saved next-VIP
        // time has passed, the startup delay is over, and fewer than MaxSimultaneousVIP VIPs are
        // active.
        return GameController.State == GameState.InProgress 
        && Store.CurrentStore.availableChairs.Count > 0 
        && TimeManager.GetRemainingTime(VIPSave.nextVIPTime) <= 0 
        && Time.time > _additionalTimeToGenVIPFromStart 
        && CurrentVIPDatasInEffect.Count < MaxSimultaneousVIP;
	}

	public void genVIP(Transform vip, VIPData vipData){
        TutorSystem.ShowGameTips(TipsType.VIPAppearance);
        // The count is raised and saved before the cutscene coroutine checks it, so a first
        // appearance reads 1 there.
        increaseVIPAppearanceNum(vipData);
		setNextVIPTime();
        StartCoroutine(enableVIPSetting(vip, vipData));
        CurrentVIPDatasInEffect.Add(vipData);

        if (OnVIPAppeared != null) {
            OnVIPAppeared();
        }
	}

    public void removeVIP(VIPData vip) {
        disableVIPSetting();
        CurrentVIPDatasInEffect.Remove(vip);
        if (OnVIPDisappeared != null) {
            OnVIPDisappeared();
        }
    }

	private void setNextVIPTime(){
		// Schedules the next allowed VIP and saves it at once, so the wait also holds across
		// restarts.
		VIPSave.nextVIPTime = TimeManager.GetTargetDateTime(Mathf.RoundToInt(Random.Range(minIntervalToGenNextVIP, maxIntervalToGenNextVIP)));
		saveVIPSave();
	}

    private void increaseVIPAppearanceNum(VIPData vip) {
        if (VIPSave.numAppearances == null) {
            VIPSave.numAppearances = new SerializableDictionary<string, int>();
        }

		// A new key starts at 0 so the increment makes a first appearance 1.
		if(!VIPSave.numAppearances.ContainsKey(vip.assetPath)){
			VIPSave.numAppearances.Add(vip.assetPath, 0);
		}
		VIPSave.numAppearances[vip.assetPath]++;
        saveVIPSave();
	}

	private void saveVIPSave(){
        GameSerializer.SerializeObject(VIPSave, CrossPlatformManager.DocumentRoot() + "VIPSave_versioned.xml", true);
	}

	public static int MaxSimultaneousVIP = 1;
    /// <summary>
    /// Active VIPs; disableVIPSetting reads element 0, relying on removeVIP calling it before the
    /// entry is removed.
    /// </summary>
    public static List<VIPData> CurrentVIPDatasInEffect = new List<VIPData>();

    IEnumerator enableVIPSetting(Transform vip, VIPData vipData) {
        // Only the host player gets the cutscene, and only on a VIP's first appearance.
        if (!GameData.IsHostPlayer) {
            yield break;
        }
        if (DidVIPEverAppear(vipData.assetPath) && VIPSave.numAppearances[vipData.assetPath] == 1) {
            IsVIPViewOn = true;
            GameController.GetInstance().gameView.showNormalGamePanels(false);
            GameController.GetInstance().gameView.showVIPTAlert(true);
            FreeCamController.SaveAfterEdit = false;
            //for 5s vip has a cutscene front of maitred
            _camDistBeforeVIP = GameController.GetInstance().touchOrbit.distance;
            _camXBeforeVIP = GameController.GetInstance().touchOrbit.x;
            _camYBeforeVIP = GameController.GetInstance().touchOrbit.y;
            
            //camera moves closer to vip's head
            
            TouchOrbit.NavigationSpeedScaler = 0.3f;// to be a cinematic speed
            // The camera is reset, brought in to distance 2 and set to pan after focusCam, which
            // is parented to the VIP at focusHeight, so it follows the VIP's head for 5 s at 0.3
            // navigation speed.
            GameController.GetInstance().touchOrbit.reset();
            GameController.GetInstance().touchOrbit.setDistanceOrthogonal(2);
            TouchLocalMovement panAgent = GameController.GetInstance().touchOrbit.cameraPanAgent;
            panAgent.setReferenceDestination(focusCam);
            focusCam.parent = vip;
            
            focusCam.localPosition = new Vector3(0, focusHeight, 0);
            // fix vip meet cam to her side

            yield return new WaitForSeconds(5);
            TouchOrbit.NavigationSpeedScaler = 1f;
            
            // After the close-up, the VIP's localized name is shown, and the OK button appears 3 s
            // later.
            foreach (TextMesh tm in tm_vipNames) {
                tm.text = Language.Get(vipData.vipName, "VIP");
            }

            GameController.GetInstance().gameView.showVIPName(true);
            yield return new WaitForSeconds(3f);
            GameController.GetInstance().gameView.showVIPOKBtn(true);
        }
    }

    public void disableVIPSetting() {
        // Acts only when the cutscene view is on, and only for a VIP whose count is still 1,
        // matching the condition that started the cutscene.
        if (IsVIPViewOn) {
            IsVIPViewOn = false;
            VIPData vipData = CurrentVIPDatasInEffect[0];
            if (DidVIPEverAppear(vipData.assetPath) && VIPSave.numAppearances[vipData.assetPath] == 1) {
                if (GameController.State == GameState.InProgress) {
                    GameController.EnableCamInteraction(true);
                }
				FreeCamController.SaveAfterEdit = true;

                // Detaches focusCam and clears the pan target, so the camera stops following the
                // departed VIP.
                focusCam.localPosition = new Vector3(0, 0, 0);
                focusCam.parent = null;
                GameController.GetInstance().touchOrbit.cameraPanAgent.setReferenceDestination(null);
                GameController.GetInstance().gameView.showVIPName(false);
                GameController.GetInstance().gameView.showVIPOKBtn(false);
                GameController.GetInstance().gameView.showVIPTAlert(false);

                // In photo mode the saved camera position and the normal panels are not restored.
                if (!GameController.IsInPhotoMode) {
                    GameController.GetInstance().touchOrbit.setDistance(_camDistBeforeVIP);
                    GameController.GetInstance().touchOrbit.x = _camXBeforeVIP;
                    GameController.GetInstance().touchOrbit.y = _camYBeforeVIP;

                    GameController.GetInstance().gameView.showNormalGamePanels(true);
                }
            }
        }
    }

    void onTimeScaleUpdate(float v) {
        // Sets Unity's global time scale, affecting every time-based system.
        Time.timeScale = v;
    }
}
