/*
 * Holds the versioned-save bookkeeping shared across scenes, plus the entry points for server
 * synchronisation. One persistent instance, kept in _Instance, runs the coroutines for the static
 * wrappers, so those wrappers need Awake to have run first. LocalSaves maps each save file name,
 * relative to the document root, to its VersionedSave. GameSerializer gets a version-stamped
 * envelope from UpdateVersionedSaveWithNewData, GetInstanceFromVersionedSave loads a file and
 * caches its envelope, and MarkVersionedSaveAsDirty forces version -100. The server-facing and
 * neighbour methods log a message, and the coroutines among them yield one frame.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class ServerSyncController : MonoBehaviour
{
    public enum ServerCheckStatus
    {
        NotStarted,
        InProgress,
        Completed
    }

    static public int AssignedNeighbourIndex;
    static ServerSyncController _Instance;
    /// <summary>
    /// Keyed by the file name relative to DocumentRoot(), such as "playerData_versioned.xml". Being
    /// static, the contents survive scene loads and replacement of the instance.
    /// </summary>
    public static Dictionary<string, VersionedSave> LocalSaves = new Dictionary<string, VersionedSave>();
    public static Dictionary<string, VersionedSave> OnlineSaves = new Dictionary<string, VersionedSave>();
    public static List<string> FilesSavedOnline = new List<string>();
    public static bool IsUDIDRegistratedToServer = false;
    private static ServerCheckStatus _GetNeighbourUDIDStatus = ServerCheckStatus.NotStarted;
    private static ServerCheckStatus _InitialSaveCheckStatus = ServerCheckStatus.NotStarted;
    private static ServerCheckStatus _NeighbourLoadSaveStatus = ServerCheckStatus.NotStarted;
    /// <summary>
    /// Counts the files finished in the current CompareVersionWithServer round. Reaching
    /// syncDatas.Length completes the round.
    /// </summary>
    private static int _NumInitialSaveChecksDone = 0;
    static public Dictionary<string, VersionedSave> NeighbourSaves = new Dictionary<string, VersionedSave>();

    public static float TotalNeighbourProgress;
    private static int _NumNeighbourSaveChecksDone = 0;

    /// <summary>
    /// Twelve file names, each one a versioned save covered by the initial check and by
    /// forceUploadAll. This count is the target for _NumInitialSaveChecksDone.
    /// </summary>
    public string[] syncDatas = new string[] 
        {"GameStatisticsData_versioned.xml", // 游戏统计数据
		"interactiveEvent_versioned.xml",  //互动事件统计数据
		"InventoryStoreDatas_versioned.xml", //仓库数据
		"OptionsData_versioned.xml",// 选项数据
		"OwnExpansionDatas_versioned.xml",//拓展数据
		"playerData_versioned.xml", //玩家数据
		"ProductDrill_versioned.xml" ,//产品钻头数据
		"StaffSaveDatas_versioned.xml",//店员数据
		"storeData_versioned.xml",//店铺数据
		"TutorSaveData_versioned.xml",  //指导数据
		"TutorTipsSaveData_versioned.xml",//指导Tips数据
		"VIPSave_versioned.xml"} ;//VIP保存数据
    public string[] neighbourDatas = new string[]
        {
		"interactiveEvent_versioned.xml",  
		"playerData_versioned.xml", //玩家数据
		"StaffSaveDatas_versioned.xml",
		"storeData_versioned.xml"} ;
    public string additionalNeighbourAPPID = "com.dratero.petCafe_android";
    /// <summary>
    /// Empty by default. A non-empty value replaces the device UDID in getUDID.
    /// </summary>
    string testingUDID = string.Empty;

    void Awake()
    {
        UnityEngine.Debug.Log(getUDID());
        // The duplicate is destroyed before DontDestroyOnLoad runs, so the first persistent
        // instance stays the one held in _Instance.
        if (FindObjectsOfType(typeof(ServerSyncController)).Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }
        
        // Calling DontDestroyOnLoad on the component keeps its GameObject alive across scene
        // loads.
        DontDestroyOnLoad(this);
        _Instance = this;
    }

    void forceUploadAll()
    {
        for (int i = 0; i < syncDatas.Length; i++)
        {
            StartCoroutine(uploadSaveData(syncDatas[i], true));
        }
    }

    public static void StopSync()
    {
        UnityEngine.Debug.Log("- Stop Sync -");
        _Instance.stopSync();
    }

    public static event Action OnOnlineSavesCheckCompleted;
    public static event Action<bool> OnNeigbourSavesFetchCompleted;
    public static event Action<bool> OnNeighbourUDIDFetchCompleted;

    void stopSync()
    {
        // Marking the check Completed first makes advanceNumInitialSavesChecked ignore any later
        // counts, so OnOnlineSavesCheckCompleted does not fire for a stopped round. The string
        // form of StopCoroutine matches the coroutines that were started by name.
        _InitialSaveCheckStatus = ServerCheckStatus.Completed;
        StopCoroutine("compareVersionWithServer");
        StopCoroutine("checkToStartSync");
    }


    /// <summary>
    /// Immediately triggers a check to start the Sync
    /// </summary>
    public static void CheckToStartSync()
    {
        _Instance.checkStartSync();
    }
    /// <summary>
    /// Immediately triggers a check to start the Sync
    /// </summary>
    void checkStartSync()
    {
        StartCoroutine("checkToStartSync");
    }

    IEnumerator checkToStartSync()
    {
		UnityEngine.Debug.Log("checkToStartSync - Disable to test not usage of server.") ;
		yield return null ;
    }

    /// <summary>
    /// Compare the version number of saved data with the one on the server.
    /// If the version number of the server data is newer, 
    /// dowload the data on the server and rewrite the local data.
    /// </summary>
    public static void CompareVersionWithServer()
    {
        // A guest player doesn't need to compare version saves.
        if (!GameData.IsHostPlayer)
        {
            Debug.LogWarning("Not the hosting player. Ignore online-saving mechanism.");
            return;
        }

        // A round already in progress is not restarted. A NotStarted or Completed round starts
        // again with the counter reset.
        if ( _InitialSaveCheckStatus != ServerCheckStatus.InProgress )
        {
            _NumInitialSaveChecksDone = 0 ;
            _InitialSaveCheckStatus = ServerCheckStatus.InProgress ;
            
            for ( int i = 0 ; i < _Instance.syncDatas.Length; i ++ )
            {
            	// The retry count is set before compareVersion runs, so isUnfetchedFileSkippable
            	// can index _SaveFileFetchRetries for each file without a missing-key exception.
            	_SaveFileFetchRetries[_Instance.syncDatas[i]] = 0;
                _Instance.compareVersion(_Instance.syncDatas[i]);
            }
		}
    }

    void compareVersion(string saveFileName)
    {
        // Started by name with one argument, the form that
        // StopCoroutine("compareVersionWithServer") in stopSync can stop.
        StartCoroutine("compareVersionWithServer", saveFileName);
    }

	static Dictionary<string, int> _SaveFileFetchRetries = new Dictionary<string, int>();
	bool isUnfetchedFileSkippable(string saveFileName)
	{
		// True only when the player is new or the file has fewer than three retries, and the local
		// copy is not a corrupted one without a positive version. If retries are 3 and the player
		// is not new, it is false. If critical data is corrupted and the local version is -1 or
		// -100, it is false; with version 5 it is true. Having no local entry passes the second
		// condition.
		return (Initialization.IsFirstTimePlayer || _SaveFileFetchRetries[saveFileName] < 3) &&
			(!GameData.IsCriticalDataCorrupted || !LocalSaves.ContainsKey(saveFileName) || LocalSaves[saveFileName].version > 0);
	}

	
    IEnumerator compareVersionWithServer(string saveFileName)
    {
		UnityEngine.Debug.Log("compareVersionWithServer - Disable to test not usage of server.saveFileName=" + saveFileName) ;
		yield return null ;
    }

    void advanceNumInitialSavesChecked()
    {
        if (_InitialSaveCheckStatus != ServerCheckStatus.Completed)
        {
            // With twelve sync files, the twelfth call completes the round and raises
            // OnOnlineSavesCheckCompleted once. Later calls do nothing until
            // CompareVersionWithServer resets the status.
            _NumInitialSaveChecksDone++;
            if (_NumInitialSaveChecksDone == syncDatas.Length )
            {
				UnityEngine.Debug.Log("**** Online Saves Checking Completed ****") ;
                _InitialSaveCheckStatus = ServerCheckStatus.Completed;
                if (OnOnlineSavesCheckCompleted != null)
                {
                    OnOnlineSavesCheckCompleted();
                }
            }
        }
    }


    void syncOnlineDataToLocalSave(string localFilePath, string onlineSaveText)
    {
        // A guest player doesn't need to do any online saving.
        if (!GameData.IsHostPlayer)
        {
            Debug.LogWarning("Not the hosting player. Ignore online-saving mechanism.");
            return;
        }

        try
        {
            // Append is false, so the file is overwritten. Encoding.UTF8 writes a byte-order mark
            // first, and WriteLine adds a line break after the text.
            using (StreamWriter writer = new StreamWriter(localFilePath, false, System.Text.Encoding.UTF8))
            {
                writer.WriteLine(onlineSaveText);
            }
        }
        catch (Exception eSyncOnlineData){
            Debug.Log("Error syncing online save to local save: " + eSyncOnlineData);
            FlurryController.LogEvent("Sync: Error syncing online save to local save", "file", localFilePath);
        }
    }


    // Uploads version info on saved data, instead of saving the whole file itself.
    public static void UploadSaveData(string saveFileName)
    {
        UploadSaveData(saveFileName, false);
    }

    public static void UploadSaveData(string saveFileName, bool forceSend)
    {
        // Run on the instance, because coroutines need a MonoBehaviour to start them.
        _Instance.StartCoroutine(_Instance.uploadSaveData(saveFileName, forceSend));
    }

    IEnumerator uploadSaveData(string saveFileName, bool forceSend)
    {
        Debug.Log("uploadSaveData - commented to try performance withpout uploading data to Server.saveFileName:" + saveFileName);
        yield return null;
    }

    /// <summary>
    /// The usual GameSerializer.SerializeObject also needs to connect.
    /// Other monobehaviour want to use this function to avoid ambiguous reference.
    /// </summary>
    public static VersionedSave UpdateVersionedSaveWithNewData(string fileName, string encryptedSerializedObject)
    {
        // A guest player doesn't need to do any online-saving.
        if (!GameData.IsHostPlayer)
        {
            Debug.LogWarning("Not the hosting player. Ignore online-saving mechanism.");
            return null;
        }

        if (!LocalSaves.ContainsKey(fileName))
        {
            // New entries start at version -1 so the first increment gives 0. After that each save
            // adds one: -1, then 0, then 1.
            LocalSaves[fileName] = new VersionedSave();
            LocalSaves[fileName].version = -1;
        }
        // The data is replaced even when the version is held back below.
        LocalSaves[fileName].data = encryptedSerializedObject;

        if (GameData.IsCriticalDataCorrupted)
        {
            Debug.Log("Critical data corrupted, stop updating version: " + fileName);
        }
        else
        {
            LocalSaves[fileName].version++;
        }

        // Returns the same object stored in LocalSaves, so the envelope GameSerializer writes is
        // the cached one.
        return LocalSaves[fileName];
    }

    public static T GetInstanceFromVersionedSave<T>(string fileName)
    {
        // The envelope itself is read unencrypted. Only its data field is decrypted, below.
        VersionedSave versionedSave = GameSerializer.DeserializeObject<VersionedSave>(CrossPlatformManager.DocumentRoot() + fileName, false, true);

        if (versionedSave != null)
        {
            try {
                // Exceptions from Decrypt or from DeserializeObject2 are caught by the catch block
                // below.
                T deserializedSave = GameSerializer.DeserializeObject2<T>(SecurityUtils.Decrypt(versionedSave.data));
                if (deserializedSave != null)
                {
                    // The envelope is cached only after its data parses. When loading fails,
                    // LocalSaves keeps its previous entry or none, and later saves number from
                    // that.
                    LocalSaves[fileName] = versionedSave;
                    return deserializedSave;
                }
                else
                {
                    Debug.Log("Error getting instance from versioned save: " + fileName);
                    FlurryController.LogEvent("Sync: Null instance deserialized from versioned save", "file", fileName);
                    return default(T);
                }
            }
            catch (Exception eGetInstance) {
                Debug.Log("Error getting instance from versioned save: " + eGetInstance.ToString());
                FlurryController.LogEvent("Sync: Error getting instance from versioned save", "details", fileName + " : " + eGetInstance.ToString());
                return default(T);
            }
        }
        else
        {
            return default(T);
        }
    }

    // to mark the file "dirty" (i.e. loading failed)
    public static void MarkVersionedSaveAsDirty(string fileName)
    {
        // A guest player doesn't need to do any online-saving.
        if (!GameData.IsHostPlayer)
        {
            Debug.LogWarning("Not the hosting player. Ignore online-saving mechanism.");
            return;
        }

        if (!LocalSaves.ContainsKey(fileName))
        {
            LocalSaves[fileName] = new VersionedSave();
        }
        // Set in memory even when the file does not exist. The next UpdateVersionedSaveWithNewData
        // then gives -99, unless critical data is flagged as corrupted, which holds the version at
        // -100.
        LocalSaves[fileName].version = -100;

        string fileFullPath = CrossPlatformManager.DocumentRoot() + fileName;
        VersionedSave versionedSave = GameSerializer.DeserializeObject<VersionedSave>(fileFullPath);

        if (versionedSave == null)
        {
            Debug.Log("Cannot mark versioned save file as empty, as it doesn't exist: " + fileName);
            return;
        }
        // The file gets the same -100 with its data unchanged, and is rewritten in the format that
        // GameSerializer writes.
        versionedSave.version = -100;

        try
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(VersionedSave));

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;

            // StreamWriter(path) truncates the file before the envelope is serialized into it.
            using (StreamWriter textWriter = new StreamWriter(fileFullPath))
            {
                // Encoding.UTF8 => BOM preambles at the beginning of xmlContent
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                {
                    xmlSerializer.Serialize(xmlWriter, versionedSave, ns);
                }
            }
        }
        catch (Exception eMarkDirty) {
            Debug.Log("Error at serializing versioned save: " + eMarkDirty.Message);
            FlurryController.LogEvent("Error at marking versioned save dirty", "message", eMarkDirty.Message);
        }
    }

    public static void UploadNeighbourLike(string neighbourUDID, int numLikes)
    {
        _Instance.StartCoroutine(_Instance.uploadNeighbourLike(neighbourUDID, numLikes));
    }

    IEnumerator uploadNeighbourLike(string neighbourUDID, int numLikes)
    {
		UnityEngine.Debug.Log("uploadNeighbourLike - Disable to test not usage of server.") ;
		yield return null ;
    }

    void registerSavedOnlineFile(string saveFileName)
    {
		UnityEngine.Debug.Log("checkAndRegisterUDIDToServer - Disable to test not usage of server.") ;

    }

    IEnumerator checkAndRegisterUDIDToServer()
    {
        UnityEngine.Debug.Log("checkAndRegisterUDIDToServer - Disable to test not usage of server.");
        yield return null ;
    }

    /// <summary>
    /// Load a random neighbour from the cloud
    /// </summary>
    public static void LoadRandomNeighbour()
    {
		UnityEngine.Debug.Log("LoadRandomNeighbour - Disable to test not usage of server.") ;
    }

    IEnumerator loadRandomNeighbour(string neighbourIndex)
    {
		
		UnityEngine.Debug.Log("checkAndRegisterUDIDToServer - Disable to test not usage of server.") ;
		yield return null ;
    }

    public static void StopNeighbourSavesFetching()
    {
		UnityEngine.Debug.Log("StopNeighbourSavesFetching - Disable to test not usage of server.") ;
    }

    void stopNeighbourSavesFetching()
    {
		UnityEngine.Debug.Log("stopNeighbourSavesFetching - Disable to test not usage of server.") ;
    }

    public static void CheckToLoadNeighbour(string neighbourAppID, string udid)
    {
		UnityEngine.Debug.Log("CheckToLoadNeighbour - Disable to test not usage of server.") ;
    }

    IEnumerator checkToLoadNeighbour(string neighbourAppID, string udid)
    {
		UnityEngine.Debug.Log("checkToLoadNeighbour - Disable to test not usage of server.") ;
		
		yield return null ;
    }

	static void GetNeighbourSavesFromServer(string neighbourAppID, string udid)
	{
		UnityEngine.Debug.Log("GetNeighbourSavesFromServer - Disable to test not usage of server.") ;
	}

    IEnumerator updateTotalNeighbourProgress()
    {
		UnityEngine.Debug.Log("updateTotalNeighbourProgress - Disable to test not usage of server.") ;
		yield return null ;
    }

	IEnumerator getNeighbourSaveFromServer(string neighbourAppID, string udid, string saveFileName)
	{
		UnityEngine.Debug.Log("getNeighbourSaveFromServer - Disable to test not usage of server.") ;
		yield return null ;
	}


	void advanceNumNeighbourSavesChecked()
	{
		UnityEngine.Debug.Log("advanceNumNeighbourSavesChecked - Disable to test not usage of server.") ;
	}

    public static ServerCheckStatus GetNeighbourLoadSaveStatus()
    {
        return _NeighbourLoadSaveStatus;
    }

    public static ServerCheckStatus GetNeighbourUDIDStatus()
    {
        return _GetNeighbourUDIDStatus;
    }

    string getUDID()
    {
        string udid = CrossPlatformManager.GetUDID();
        // The device UDID is used unless testingUDID has been set, in which case that value
        // replaces it and a warning is logged.
        if (testingUDID != string.Empty)
        {
            udid = testingUDID;
            Debug.LogWarning("!!~~~~~~~~~~~~~~~~~~~~~ Testing UDID is used ~~~~~~~~~~~~~~~~~~~~!!");
        }


        return udid;
    }

}
