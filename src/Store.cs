using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

using SimpleAI;
using SimpleAI.Behaviours;
using SimpleAI.Configs;
using SimpleAI.Navigation;


/// <summary>
/// Grid size defaults to 9 rows by 7 columns; the "+Trash" button below picks its random cells from
/// these two fields.
/// </summary>
[Serializable]
public class StoreData
{
	public float popularity;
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
/// Debug overlay for the store. The static Instance is set in Awake, so Enable must only be called
/// after one has run.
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
		// Each new instance overwrites Instance, so the one whose Awake ran last is the one Enable
		// toggles.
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
            // Buttons sit in 90-pixel columns measured from the right edge (width - 90, - 180, -
            // 270, - 360). This one uses the same rect as "+Debug" so the toggle never moves.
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
                // Grants exactly the gap between GetLevelRequiredExp(level + 1) and current exp.
                // For example, 1000 required with 700 held gives 300.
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
                // Writes the level field directly rather than going through GameController, and
                // leaves playerExp as it is.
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
                // The flag is keyed by CurrentPlatformSetting.version, so only the current
                // version's rate prompt is cleared.
                GameData.GameStatisticsDatas.isAskedForRate[CurrentPlatformSetting.version] = false;
                GameData.GameStatisticsDatas.nextDisplayAskForReviewTime = System.DateTime.Now;
                GameData.GameStatisticsDatas.loginTimes = 0;
                GameData.SaveGameStatisticsData();
                // Also clears the review-prompt state kept on the Android side by EtceteraAndroid.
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
                // The integer Random.Range excludes its maximum, so x falls in 1..numCols-1 and z
                // in 1..numRow-1. With the defaults that is 1–6 and 1–8, and row and column 0 are
                // never picked.
                int x = UnityEngine.Random.Range(1, Store.CurrentStore.storeData.numCols);
                int z = UnityEngine.Random.Range(1, Store.CurrentStore.storeData.numRow);

                Vector3 pos = new Vector3(x, 0, z);
                CoinsRewardCreator.CreateRewardCoin(pos, RewardType.Offline, transform);
            }

            if (GUI.Button(new Rect(Screen.width - 360, 110, 85, 50), "set get gift date"))
            {
                // Replaces every existing timed reward with this single one.
                GameData.TimedRewardDatas = new List<TimedReward>();

                TimedReward timedReward = new TimedReward();
                timedReward.rewardStartTime = System.DateTime.Now;
                timedReward.index = "1";
                // 24 * 3600 + 30 * 60 = 88200, which is 24 hours 30 minutes after now.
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
		// Frame rate from the last frame only. A deltaTime of 0.02 gives 50.
		_fps = (int)Mathf.Round(1 / Time.deltaTime);
	}
	
	/// <summary>
	/// Ignored unless the store is Running; removeCharacter follows the same rule.
	/// </summary>
	public void addCharacter()
	{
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
		// A disabled MonoBehaviour gets no OnGUI calls, so the debug panel disappears before the
		// sync or reset starts.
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
		Instance.enabled = b;
	}
}

public class Temp_attachGroundDecoration : MonoBehaviour
{
    /// <summary>
    /// Editor tool. The first pass adds components to direct children and the second links them, so
    /// the second pass depends on the first. Each run adds another set of components and another
    /// marker.
    /// </summary>
    [ContextMenu("attach scripts")]
    void attach()
    {
        // The result includes this transform and all deeper descendants; the parent checks below
        // keep only direct children.
        Transform[] childTrans = GetComponentsInChildren<Transform>();

        foreach (Transform t in childTrans)
        {

            if (t.parent == transform)
            {
                t.gameObject.AddComponent<GroundDecoration>();

                SimpleSelectableItem item = t.gameObject.AddComponent<SimpleSelectableItem>();
                item.renderer = t.GetComponent<Renderer>();
                GameObject pt = new GameObject();
                pt.name = "pt_normalNote";
                pt.transform.parent = t;
                // The marker sits 0.8 units above the child's origin in the child's local space.
                pt.transform.localPosition = new Vector3(0, 0.8f, 0);
                pt.transform.localEulerAngles = Vector3.zero;
                item.pt_normalNote = pt.transform;
            }
        }

        foreach (Transform t in childTrans)
        {
            if (t.parent == transform)
            {
                // GetComponentInChildren also searches the object itself, so it finds the item
                // added in the first pass.
                t.gameObject.GetComponent<GroundDecoration>().simpleSelectableItem = t.GetComponentInChildren<SimpleSelectableItem>();
            }
        }

    }
}

public class Temp_attachWallDecoration : MonoBehaviour
{
    /// <summary>
    /// Direct children get WallDecoration. Every deeper descendant gets a SimpleSelectableItem and
    /// a marker.
    /// </summary>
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
                  // Setting Transform.parent keeps the world pose, so the marker keeps its
                  // 0.8-unit offset but becomes a sibling of t.
                  pt.transform.parent = t.parent;
                  item.pt_normalNote = pt.transform;
            }
        }

        foreach (Transform t in childTrans)
        {
            if (t.parent == transform)
            {
                // Only the first SimpleSelectableItem found below each child is linked.
                t.gameObject.GetComponent<WallDecoration>().simpleSelectableItem = t.GetComponentInChildren<SimpleSelectableItem>();
            }
        }
    }

    /// <summary>
    /// Re-runs only the linking pass, for when the components already exist.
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
