/// <summary>
/// Loads the game's static data on startup and keeps it in static fields that the rest of the game
/// reads and writes directly. Init builds lookup tables from read-only XML resources bundled with
/// the game, then loads each per-player save from the document root. For each save, it first tries
/// the "_versioned" file, then an older file without that suffix, and otherwise writes defaults. A
/// null result from any of these paths is replaced with defaults and reported to analytics. Every
/// Save method writes only the "_versioned" file, so once something has been saved, the next Init
/// reads it through ServerSyncController. The lookup fields stay null until Init has run, and Init
/// must be told whether this is the host player before it loads player data.
/// </summary>
public class GameData
{
    /// <summary>
    /// Set to true only as the last step of Init, so it stays false if any earlier load throws.
    /// </summary>
    public static bool IsInited = false;
    /// <summary>
    /// Keyed by level. Because this dictionary is created once and never cleared, calling Init
    /// again keeps the earlier entries.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, LevelExpRequest> LevelExpRequestDatas = new System.Collections.Generic.Dictionary<int, LevelExpRequest>();
    public static System.Collections.Generic.Dictionary<string, PriceData> PriceDatas = new System.Collections.Generic.Dictionary<string, PriceData>();
    /// <summary>
    /// The lists and maps that have no initializer stay null until Init has run, so the lookup
    /// methods below must not be called before that.
    /// </summary>
    public static System.Collections.Generic.List<ItemGenericData> ItemGenericDatas;
    public static System.Collections.Generic.List<CategoryData> CategoryDatas;
    /// <summary>
    /// Keyed by the combined ID from GetFullItemID. For example, category "3" and item "12" give
    /// the key "3_12".
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, ItemGenericData> ItemGenericDataIDMaps;
    public static System.Collections.Generic.Dictionary<string, CategoryData> CategoryDataMaps;
    public static System.Collections.Generic.List<TutorData> TutorDatas = new System.Collections.Generic.List<TutorData>();
    /// <summary>
    /// One entry per tutorial, created in the same order as TutorDatas when no save file exists.
    /// </summary>
    public static System.Collections.Generic.List<TutorSaveData> TutorFinishedDatas = new System.Collections.Generic.List<TutorSaveData>();
    public static System.Collections.Generic.List<TimedReward> TimedRewardDatas = new System.Collections.Generic.List<TimedReward>();
    public static InteractiveEventSaveData InteractiveEventNextActiveData;
    public static GameStatistics GameStatisticsDatas;
    public static BackUpSpendMoney BackUpSpendMoneyDatas;
    public static PickableData PickableDatas;
    public static PlayerData CurrentPlayerData;
    public static OptionsData OptionsDatas;
    /// <summary>
    /// Set when the game statistics or the host's player data had to be rebuilt from defaults, and
    /// cleared at the start of each Init.
    /// </summary>
    public static bool IsCriticalDataCorrupted = false;
    /// <summary>
    /// Set only in the non-host branch of InitPlayerData, when it has to fall back to default
    /// player data.
    /// </summary>
    public static bool IsCriticalNeighbourDataCorrupted = false;
    /// <summary>
    /// Chooses whether InitPlayerData reads this device's save files and whether Init applies the
    /// quality setting.
    /// </summary>
    public static bool IsHostPlayer = true;
    static void InitHostOnlyData()
    {
        // Writes the RDataOP.xml marker file for a player flagged as first-time. This runs before
        // any other loading and whatever the host flag is.
        if (Initialization.IsFirstTimePlayer)
            RegisterAsOldPlayer ();
    }
    public static void Init(bool isHostPlayerShop)
    {
        // The host flag must be set before InitPlayerData runs further down, because that method
        // branches on it.
        IsHostPlayer = isHostPlayerShop;
        // Cleared here so the flag reflects only the corruption found during this run. It is never
        // reset to false anywhere else.
        IsCriticalDataCorrupted = false;
        InitHostOnlyData ();
        // Read-only item definitions come from the bundled XML/GenericItemData resource, not from
        // the player's save files.
        ItemGenericDatas = GameSerializer.DeserializeObject2<System.Collections.Generic.List<ItemGenericData>>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/GenericItemData")).text);
        ItemGenericDataIDMaps = new System.Collections.Generic.Dictionary<string, ItemGenericData>();
        foreach (ItemGenericData ig in ItemGenericDatas)
        {
            string fullID = GetFullItemID(ig.categoryIndex, ig.itemIndex);
            // When two entries share a category and item index, the duplicate is logged and the
            // first entry is kept.
            if (ItemGenericDataIDMaps.ContainsKey(fullID))
                UnityEngine.Debug.LogError("Same Key of Generic Item Data:  category index- " + ig.categoryIndex + " item index- " + ig.itemIndex);
            else
                ItemGenericDataIDMaps[fullID] = ig;
        }

        CategoryDatas = GameSerializer.DeserializeObject2<System.Collections.Generic.List<CategoryData>>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/CategoryData")).text);
        CategoryDataMaps = new System.Collections.Generic.Dictionary<string, CategoryData>();
        foreach (CategoryData cd in CategoryDatas)
        {
            // Categories are keyed by their categoryIndex string. A duplicate index is logged and
            // the first entry wins.
            if (CategoryDataMaps.ContainsKey(cd.categoryIndex))
                UnityEngine.Debug.LogError("Same Key of Category Data:  category index- " + cd.categoryIndex);
            else
                CategoryDataMaps[cd.categoryIndex] = cd;
        }

        // Player data is loaded after the item and category maps have been built, and after
        // IsHostPlayer has been set.
        InitPlayerData ();

        UnityEngine.TextAsset asset = (UnityEngine.TextAsset) UnityEngine.Resources.Load("XML/LevelUpRequest");
        System.Collections.Generic.List<LevelExpRequest> listRequests = new System.Collections.Generic.List<LevelExpRequest>(GameSerializer.DeserializeObject2<LevelExpRequest[]>(asset.text));
        for (int i = 0; i < listRequests.Count; ++i)
        {
            // A repeated level is skipped silently, so the first entry for each level is the one
            // that counts.
            if (!LevelExpRequestDatas.ContainsKey(listRequests[i].level))
                LevelExpRequestDatas.Add(listRequests[i].level, listRequests[i]);
        }

        // The same three-way order is used for every save below: the versioned file if it exists,
        // otherwise defaults if the older unversioned file is missing, otherwise the older file.
        if (System.IO.File.Exists (CrossPlatformManager.DocumentRoot () + "interactiveEvent_versioned.xml"))
        {
            InteractiveEventNextActiveData = ServerSyncController.GetInstanceFromVersionedSave<InteractiveEventSaveData> ("interactiveEvent_versioned.xml");
        }
        else if (!System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "interactiveEvent.xml"))
        {
            InteractiveEventNextActiveData = new InteractiveEventSaveData();
            // With no save at all, the next interactive event is due right away, because it is set
            // to the current time.
            InteractiveEventNextActiveData.nextInteractiveEventDateTime = System.DateTime.Now;
            SaveInteractiveEventData();
            // The new data is written to the versioned file and then read back through
            // ServerSyncController, so the kept instance comes from the same path a later Init
            // would use.
            InteractiveEventNextActiveData = ServerSyncController.GetInstanceFromVersionedSave<InteractiveEventSaveData> ("interactiveEvent_versioned.xml");
        }
        else InteractiveEventNextActiveData = GameSerializer.DeserializeObject<InteractiveEventSaveData>(CrossPlatformManager.DocumentRoot() + "interactiveEvent.xml", useEncryption: true);

        // This catches a null from any of the three branches above, such as an old file that could
        // not be read.
        if (InteractiveEventNextActiveData == null)
        {
            // The versioned save is marked dirty before the defaults are written over it.
            ServerSyncController.MarkVersionedSaveAsDirty ("interactiveEvent_versioned.xml");
            InteractiveEventNextActiveData = new InteractiveEventSaveData();
            InteractiveEventNextActiveData.nextInteractiveEventDateTime = System.DateTime.Now;
            SaveInteractiveEventData();
            FlurryController.LogEvent("Data Recovery", "Data Type", "Interactve Event Data");
            UnityEngine.Debug.LogWarning("Data Recovery: Interactve Event Data");
        }

        asset = (UnityEngine.TextAsset) UnityEngine.Resources.Load("XML/PriceData");
        System.Collections.Generic.List<PriceData> pricesList = new System.Collections.Generic.List<PriceData>(GameSerializer.DeserializeObject2<PriceData[]>(asset.text));
        for (int i = 0; i < pricesList.Count; ++i)
        {
            // Prices are keyed by product name. As with the levels, a repeated name keeps the
            // first entry, and earlier entries survive a second Init.
            if (!PriceDatas.ContainsKey(pricesList[i].productName))
                PriceDatas.Add(pricesList[i].productName, pricesList[i]);
        }

        if (System.IO.File.Exists (CrossPlatformManager.DocumentRoot () + "OptionsData_versioned.xml"))
        {
            OptionsDatas = ServerSyncController.GetInstanceFromVersionedSave<OptionsData> ("OptionsData_versioned.xml");
        }
        else if (!System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "OptionsData.xml"))
        {
            // On a fresh install, the bundled default options are written straight to the
            // versioned file and then loaded back from it.
            GameSerializer.SerializeObject<OptionsData>(GameSerializer.DeserializeObject2<OptionsData>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultOptionsData")).text), CrossPlatformManager.DocumentRoot() + "OptionsData_versioned.xml", useEncryption: true);
            OptionsDatas = ServerSyncController.GetInstanceFromVersionedSave<OptionsData> ("OptionsData_versioned.xml");
        }
        else OptionsDatas = GameSerializer.DeserializeObject<OptionsData>(CrossPlatformManager.DocumentRoot() + "OptionsData.xml", useEncryption: true);

        //if the OptionsDatas still null that mean there is a corruptions on file. then we create a new OptionsData and save it.
        if (OptionsDatas == null)
        {
            // Options recovery rebuilds the defaults from the resource and also saves them. It
            // does not set IsCriticalDataCorrupted.
            ServerSyncController.MarkVersionedSaveAsDirty ("OptionsData_versioned.xml");
            OptionsDatas = GameSerializer.DeserializeObject2<OptionsData>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultOptionsData")).text);
            GameSerializer.SerializeObject<OptionsData>(OptionsDatas, CrossPlatformManager.DocumentRoot() + "OptionsData_versioned.xml", useEncryption: true);
            FlurryController.LogEvent("Data Recovery", "Data Type", "Options Data");
            UnityEngine.Debug.LogWarning("Data Recovery: Options Data");
        }

        // Only the host applies the stored resolution choice: quality level 2 when isHighRes is
        // true, otherwise level 0.
        if (IsHostPlayer)
        {
            if (OptionsDatas.isHighRes) UnityEngine.QualitySettings.SetQualityLevel(2);
            else UnityEngine.QualitySettings.SetQualityLevel(0);
        }


        //Init Datas which can be load from XMLs.GameStatistics  must be loaded before logging in!
        if (System.IO.File.Exists (CrossPlatformManager.DocumentRoot () + "GameStatisticsData_versioned.xml"))
        {
            // Game statistics must be loaded before the tutorial save is created, because that
            // step reads numOfLoggedIn.
            GameStatisticsDatas = ServerSyncController.GetInstanceFromVersionedSave<GameStatistics> ("GameStatisticsData_versioned.xml");
        }
        else if (!System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "GameStatisticsData.xml"))
        {
            // A fresh install writes the default statistics to the versioned file and then loads
            // them back.
            GameSerializer.SerializeObject<GameStatistics>(GameSerializer.DeserializeObject2<GameStatistics>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultGameStatistics")).text), CrossPlatformManager.DocumentRoot() + "GameStatisticsData_versioned.xml", useEncryption: true);
            GameStatisticsDatas = ServerSyncController.GetInstanceFromVersionedSave<GameStatistics> ("GameStatisticsData_versioned.xml");
        }
        else GameStatisticsDatas = GameSerializer.DeserializeObject<GameStatistics>(CrossPlatformManager.DocumentRoot() + "GameStatisticsData.xml", useEncryption: true);

        if (GameStatisticsDatas == null)
        {
            // Losing the statistics counts as critical corruption. The defaults replace them in
            // memory only, and reach disk on the next SaveGameStatisticsData call.
            IsCriticalDataCorrupted = true;
            ServerSyncController.MarkVersionedSaveAsDirty ("GameStatisticsData_versioned.xml");
            GameStatisticsDatas = GameSerializer.DeserializeObject2<GameStatistics>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultGameStatistics")).text);
            FlurryController.LogEvent("Data Recovery", "Data Type", "Game Statistics Data");
            UnityEngine.Debug.LogWarning("Data Recovery: Game Statistics Data");
        }

        // These two counters cover the current session only, so they are set back to zero on every
        // Init, whatever was loaded.
        GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughSeatsInThisSession = 0;
        GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughStaffsInThisSession = 0;

        asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/TutorData");
        // The tutorial definitions are re-read on every Init. Their count sets how many save
        // entries are created below.
        TutorDatas = new System.Collections.Generic.List<TutorData>(GameSerializer.DeserializeObject2<System.Collections.Generic.List<TutorData>>(asset.text));

        if (System.IO.File.Exists (CrossPlatformManager.DocumentRoot () + "TutorSaveData_versioned.xml"))
        {
            TutorFinishedDatas = ServerSyncController.GetInstanceFromVersionedSave<System.Collections.Generic.List<TutorSaveData>> ("TutorSaveData_versioned.xml");
        }
        else if (!System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "TutorSaveData.xml"))
        {
            // With no save file, one entry is created for each tutorial definition and appended to
            // the existing list.
            for (int i = 0; i < TutorDatas.Count; ++i)
            {
                TutorFinishedDatas.Add(new TutorSaveData());
                // A tutorial counts as finished unless the player is first-time and has never
                // logged in. For example, a first-time player with numOfLoggedIn 0 gets false, so
                // the tutorials stay pending, while numOfLoggedIn 3 gives true.
                TutorFinishedDatas[i].isFinished = !Initialization.IsFirstTimePlayer || GameStatisticsDatas.numOfLoggedIn > 0; 
            }
            GameSerializer.SerializeObject<System.Collections.Generic.List<TutorSaveData>>(TutorFinishedDatas, CrossPlatformManager.DocumentRoot() + "TutorSaveData_versioned.xml", useEncryption: true);
            TutorFinishedDatas = ServerSyncController.GetInstanceFromVersionedSave<System.Collections.Generic.List<TutorSaveData>> ("TutorSaveData_versioned.xml");
        }
        else TutorFinishedDatas = GameSerializer.DeserializeObject<System.Collections.Generic.List<TutorSaveData>>(CrossPlatformManager.DocumentRoot() + "TutorSaveData.xml", useEncryption: true);

        if (TutorFinishedDatas == null)
        {
            // The recovery path starts from a new list, and it does not mark the versioned save
            // dirty.
            TutorFinishedDatas = new System.Collections.Generic.List<TutorSaveData>();
            for (int i = 0; i < TutorDatas.Count; ++i)
            {
                TutorFinishedDatas.Add(new TutorSaveData());
                // Unlike the fresh-save path, recovery looks only at the first-time flag. A
                // first-time player gets every tutorial unfinished, whatever the login count is.
                TutorFinishedDatas[i].isFinished = !Initialization.IsFirstTimePlayer;
            }

            GameSerializer.SerializeObject<System.Collections.Generic.List<TutorSaveData>>(TutorFinishedDatas, CrossPlatformManager.DocumentRoot() + "TutorSaveData_versioned.xml", useEncryption: true);
            FlurryController.LogEvent("Data Recovery", "Data Type", "Tutor Data");
            UnityEngine.Debug.LogWarning("Data Recovery: Tutor Data");
        }

        if (System.IO.File.Exists (CrossPlatformManager.DocumentRoot () + "PickableDatas_versioned.xml"))
        {
            // The neighbour-visit time is overwritten after the loading branches, but not when new
            // data is created.
            PickableDatas = ServerSyncController.GetInstanceFromVersionedSave<PickableData> ("PickableDatas_versioned.xml");
            RetrievePickupDatasNeighbourTime ();
        }
        else if (!System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "PickableDatas.xml"))
        {
            // New pickable data starts both of its timers at the current time and is saved at
            // once.
            PickableDatas = new PickableData();
            PickableDatas.lastTimeGenPickableItem = System.DateTime.Now;
            PickableDatas.lastTimeVisitNeighbour = System.DateTime.Now;
            SavePickableData();
        }
        else
        {
            PickableDatas = GameSerializer.DeserializeObject<PickableData>(CrossPlatformManager.DocumentRoot() + "PickableDatas.xml", useEncryption: true);
            RetrievePickupDatasNeighbourTime ();
        }

        // The recovered pickable data gets fresh timestamps. The neighbour time from
        // GenOfflineRewardSystem is not applied to it.
        if (PickableDatas == null)
        {
            ServerSyncController.MarkVersionedSaveAsDirty ("PickableDatas_versioned.xml");
            PickableDatas = new PickableData();
            PickableDatas.lastTimeGenPickableItem = System.DateTime.Now;
            PickableDatas.lastTimeVisitNeighbour = System.DateTime.Now;
            SavePickableData();
            FlurryController.LogEvent("Data Recovery", "Data Type", "Back Up Pickable Data");
            UnityEngine.Debug.LogWarning("Data Recovery: Back Up Pickable Data");
        }

        if (System.IO.File.Exists (CrossPlatformManager.DocumentRoot () + "BackUpSpendMoney_versioned.xml"))
        {
            BackUpSpendMoneyDatas = ServerSyncController.GetInstanceFromVersionedSave<BackUpSpendMoney> ("BackUpSpendMoney_versioned.xml");
        }
        else if (!System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "BackUpSpendMoney.xml"))
        {
            // The spent-money backup starts at zero for both coins and pcoins, and is saved at
            // once.
            BackUpSpendMoneyDatas = new BackUpSpendMoney();
            BackUpSpendMoneyDatas.coins = 0;
            BackUpSpendMoneyDatas.pcoins = 0;
            SaveSpendedCoins();
        }
        else
            BackUpSpendMoneyDatas = GameSerializer.DeserializeObject<BackUpSpendMoney>(CrossPlatformManager.DocumentRoot() + "BackUpSpendMoney.xml", useEncryption: true);

        if (BackUpSpendMoneyDatas == null)
        {
            // This recovery reports to analytics but writes no warning to the Unity log.
            ServerSyncController.MarkVersionedSaveAsDirty ("BackUpSpendMoney_versioned.xml");
            BackUpSpendMoneyDatas = new BackUpSpendMoney();
            BackUpSpendMoneyDatas.coins = 0;
            BackUpSpendMoneyDatas.pcoins = 0;
            SaveSpendedCoins();
            FlurryController.LogEvent("Data Recovery", "Data Type", "Back Up Spend Money Data");
        }


        if (System.IO.File.Exists (CrossPlatformManager.DocumentRoot () + "TimedRewardDatas_versioned.xml"))
        {
            TimedRewardDatas = ServerSyncController.GetInstanceFromVersionedSave<System.Collections.Generic.List<TimedReward>> ("TimedRewardDatas_versioned.xml");
        }
        else if (!System.IO.File.Exists (CrossPlatformManager.DocumentRoot () + "TimedRewardDatas.xml"))
        {
            // On a fresh install, the current in-memory list is written to the versioned file. On
            // a first Init this is the empty list from the field initializer, and the field keeps
            // that same list.
            GameSerializer.SerializeObject (TimedRewardDatas, CrossPlatformManager.DocumentRoot () + "TimedRewardDatas_versioned.xml", useEncryption: true);
        }
        else
            TimedRewardDatas = GameSerializer.DeserializeObject<System.Collections.Generic.List<TimedReward>> (CrossPlatformManager.DocumentRoot () + "TimedRewardDatas.xml", useEncryption: true);

        if (TimedRewardDatas == null)
        {
            // A null timed-reward list is replaced with an empty list, which is saved right away.
            // This recovery sends no analytics event.
            ServerSyncController.MarkVersionedSaveAsDirty ("TimedRewardDatas_versioned.xml");
            TimedRewardDatas = new System.Collections.Generic.List<TimedReward>();
            GameSerializer.SerializeObject (TimedRewardDatas, CrossPlatformManager.DocumentRoot () + "TimedRewardDatas_versioned.xml", useEncryption: true);
        }


        // Reached only after every load and recovery above has finished without throwing.
        IsInited = true;
    }

    static void RegisterAsOldPlayer()
    {
        // The marker file is written once. If it already exists, the whole try block is skipped.
        string path = CrossPlatformManager.DocumentRoot() + "RDataOP.xml";
        if(!System.IO.File.Exists(path))
        try
        {
            System.IO.StreamWriter writer;
            // The false argument overwrites rather than appends, and the text is written as UTF-8.
            writer = new System.IO.StreamWriter(path, false, System.Text.Encoding.UTF8);
            // The file holds a single line, encrypted with SecurityUtils.
            writer.WriteLine(SecurityUtils.Encrypt("THANKSFORPLAYINGPETCAFE!DONOTDELETETHISFILE!0"));
            writer.Flush();
            writer.Close();
        }
        catch (System.Exception ex)
        {
            // Write errors are logged and swallowed, so Init goes on without the marker file.
            UnityEngine.Debug.Log("Error at saving file: " + ex.Message);
        }
    }

    /// <summary>
    /// Fills CurrentPlayerData. The host reads its save files with the same three-way order as
    /// Init, while a non-host never reads any player file.
    /// </summary>
    static void InitPlayerData()
    {
        if (IsHostPlayer)
        {
            // Host branch: the versioned file comes first, then the older unversioned file, then
            // the bundled defaults.
            string playerDataPath = CrossPlatformManager.DocumentRoot () + "playerData_versioned.xml";
            if (System.IO.File.Exists (playerDataPath)) 
            {
                CurrentPlayerData = ServerSyncController.GetInstanceFromVersionedSave<PlayerData> ("playerData_versioned.xml"); 
                // Whenever data loads, its ID is replaced with this device's UDID, so a save
                // copied from another device takes this device's ID.
                if (CurrentPlayerData != null)
                    CurrentPlayerData.ID = CrossPlatformManager.GetUDID();
            } 
            else if (!System.IO.File.Exists(CrossPlatformManager.DocumentRoot() + "playerData.xml"))
            {
                // Kindle builds start from their own default resource. Every other platform uses
                // XML/DefaultPlayerData.
                if (CurrentPlatformSetting.currentPlatform == Platform.Kindle)
                {
                    CurrentPlayerData = GameSerializer.DeserializeObject2<PlayerData>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultPlayerDataKindle")).text);
                    CurrentPlayerData.ID = CrossPlatformManager.GetUDID();
                    GameSerializer.SerializeObject<PlayerData>(CurrentPlayerData, CrossPlatformManager.DocumentRoot() + "playerData_versioned.xml", useEncryption: true);
                }
                else
                {
                    CurrentPlayerData = GameSerializer.DeserializeObject2<PlayerData>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultPlayerData")).text);
                    CurrentPlayerData.ID = CrossPlatformManager.GetUDID();
                    GameSerializer.SerializeObject<PlayerData>(CurrentPlayerData, CrossPlatformManager.DocumentRoot() + "playerData_versioned.xml", useEncryption: true);
                }
            }
            else
            {
                // Reading the older unversioned file does not rewrite it. The first SavePlayerData
                // call moves the data to the versioned file.
                CurrentPlayerData = GameSerializer.DeserializeObject<PlayerData>(CrossPlatformManager.DocumentRoot() + "playerData.xml", useEncryption: true);
                if (CurrentPlayerData != null)
                    CurrentPlayerData.ID = CrossPlatformManager.GetUDID();
            }

            // Losing the host's player data is critical. Defaults are loaded with this device's
            // ID, but they are not saved here.
            if (CurrentPlayerData == null)
            {
                IsCriticalDataCorrupted = true;
                ServerSyncController.MarkVersionedSaveAsDirty ("playerData_versioned.xml");
                if (CurrentPlatformSetting.currentPlatform == Platform.Kindle)
                {
                    CurrentPlayerData = GameSerializer.DeserializeObject2<PlayerData>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultPlayerDataKindle")).text);
                    CurrentPlayerData.ID = CrossPlatformManager.GetUDID();
                }
                else
                {
                    CurrentPlayerData = GameSerializer.DeserializeObject2<PlayerData>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultPlayerData")).text);
                    CurrentPlayerData.ID = CrossPlatformManager.GetUDID();
                }
                FlurryController.LogEvent("Data Recovery", "Data Type", "Player Data");
            }
        }
        else
        {
            // Non-host: any CurrentPlayerData already assigned before Init is kept as it is.
            // Defaults, with no UDID, are used only when it is null.
            UnityEngine.Debug.Log("We are not hosts - we disable neighbour Saves loading. We force it to take default Data if we reach here.");
            if(CurrentPlayerData == null)
            {
                // Falling back to defaults here raises the neighbour flag, not
                // IsCriticalDataCorrupted.
                IsCriticalNeighbourDataCorrupted = true;
                if (CurrentPlatformSetting.currentPlatform == Platform.Kindle)
                {
                    CurrentPlayerData = GameSerializer.DeserializeObject2<PlayerData>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultPlayerDataKindle")).text);
                }
                else
                {
                    CurrentPlayerData = GameSerializer.DeserializeObject2<PlayerData>(((UnityEngine.TextAsset)UnityEngine.Resources.Load("XML/DefaultPlayerData")).text);
                }
            }
        }
    }

    /// <summary>
    /// Copies GenNeighbourRewardsTime from GenOfflineRewardSystem into the loaded pickable data and
    /// saves it at once. It is called only after a pickable save has been read.
    /// </summary>
    static void RetrievePickupDatasNeighbourTime()
    {
        // Runs only when the offline system generated neighbour rewards and the save was read.
        // Otherwise the loaded time stays, or the recovery after the load sets it.
        if (GenOfflineRewardSystem.DidGenNeighbourRewards && PickableDatas != null)
        {
            PickableDatas.lastTimeVisitNeighbour = GenOfflineRewardSystem.GenNeighbourRewardsTime;
            SavePickableData();
        }
    }

    public static void SavePlayerData()
    {
        // Always writes the versioned file, encrypted. This is how data read from the older file
        // is carried over to the versioned path.
        GameSerializer.SerializeObject<PlayerData>(CurrentPlayerData, CrossPlatformManager.DocumentRoot() + "playerData_versioned.xml", useEncryption: true);
    }

    /// <summary>
    /// Deletes player data.
    /// </summary>
    public static void DeletePlayerData()
    {

        // Each call passes the base name of one save file read by Init, together with a label. The
        // static fields in memory are not cleared, so they keep their values until Init runs
        // again.
        XMLCleaner.DeleteXMLData("playerData", "Player Data");
        XMLCleaner.DeleteXMLData("interactiveEvent", "Interactive Event");
        XMLCleaner.DeleteXMLData("OptionsData", "Options");
        XMLCleaner.DeleteXMLData("GameStatisticsData", "Game Statistics");
        XMLCleaner.DeleteXMLData("TutorSaveData", "Tutor Save");
        XMLCleaner.DeleteXMLData("PickableDatas", "Pickable Data");
        XMLCleaner.DeleteXMLData("BackUpSpendMoney", "BackUp Spend Money");
        XMLCleaner.DeleteXMLData("TimedRewardDatas", "Timed Reward Datas");

    }

    public static void SaveInteractiveEventData()
    {
        // This and every Save method below write their static field, encrypted, to the matching
        // "_versioned.xml" file in the document root, which is the first file Init tries.
        GameSerializer.SerializeObject<InteractiveEventSaveData>(InteractiveEventNextActiveData, CrossPlatformManager.DocumentRoot() + "interactiveEvent_versioned.xml", useEncryption: true);    
    }

    public static void SaveTimedRewardData()
    {
        GameSerializer.SerializeObject (TimedRewardDatas, CrossPlatformManager.DocumentRoot () + "TimedRewardDatas_versioned.xml", useEncryption: true);    
    }

    public static void SaveOptionsData()
    {
        GameSerializer.SerializeObject<OptionsData>(OptionsDatas, CrossPlatformManager.DocumentRoot() + "OptionsData_versioned.xml", useEncryption: true);    
    }

    public static void SaveTutorData()
    {
        GameSerializer.SerializeObject<System.Collections.Generic.List<TutorSaveData>>(TutorFinishedDatas, CrossPlatformManager.DocumentRoot() + "TutorSaveData_versioned.xml", useEncryption: true);    
    }

    public static void SaveGameStatisticsData()
    {
        GameSerializer.SerializeObject<GameStatistics>(GameStatisticsDatas, CrossPlatformManager.DocumentRoot() + "GameStatisticsData_versioned.xml", useEncryption: true);    
    }


    public static void SaveSpendedCoins()
    {
        GameSerializer.SerializeObject<BackUpSpendMoney>(BackUpSpendMoneyDatas, CrossPlatformManager.DocumentRoot() + "BackUpSpendMoney_versioned.xml", useEncryption: true);  
    }

    public static void SavePickableData()
    {
        GameSerializer.SerializeObject<PickableData>(PickableDatas, CrossPlatformManager.DocumentRoot() + "PickableDatas_versioned.xml", useEncryption: true); 
    }

    public static CategoryData GetCategoryData(UnityEngine.GameObject go)
    {
        // The GameObject must carry an ItemData component. If it does not, GetComponent returns
        // null and reading categoryIndex throws.
        return GetCategoryData(go.GetComponent<ItemData>().categoryIndex);
    }
    public static CategoryData GetCategoryData(string categoryIndex)
    {
        // An unknown category index is logged as an error and gives null, so callers must handle
        // null.
        if (CategoryDataMaps.ContainsKey(categoryIndex))
            return CategoryDataMaps[categoryIndex];
        UnityEngine.Debug.LogError("No key is found in GetCategoryData: " + categoryIndex);
        return null;
    }

    public static ItemGenericData GetItemGenericData(string categoryIndex, string itemIndex)
    {
        return GetItemGenericData(GetFullItemID(categoryIndex, itemIndex));
    }
    public static ItemGenericData GetItemGenericData(string fullID)
    {
        // Unlike GetCategoryData, a missing item returns null without logging.
        if (ItemGenericDataIDMaps.ContainsKey(fullID))
            return ItemGenericDataIDMaps[fullID];
        return null;
    }
    public static string GetFullItemID(string categoryIndex, string itemIndex)
    {
        // Joins the two indexes with an underscore. For example, "3" and "12" become "3_12", the
        // same form used as keys in ItemGenericDataIDMaps.
        return categoryIndex + "_" + itemIndex;
    }

    public static void ResetInteractiveEventData()
    {
        // Makes the next interactive event due right away and saves the change.
        // InteractiveEventNextActiveData must already have been set by Init.
        InteractiveEventNextActiveData.nextInteractiveEventDateTime = System.DateTime.Now;
        SaveInteractiveEventData();
    }
}
