/*
 * Shared enums and small interfaces that the game's systems use for UI button identifiers, dialog
 * keys, tip kinds, and the states of customers, staff, products and the store. TutorSystem uses
 * GameDialogPanelType as keys into GameController.ManagePanelMaps, TipsType as keys for tip
 * cooldowns, and TutorBtnType to choose a click action. Members with explicit numbers keep those
 * values when the list is reordered. Members without explicit numbers count up from 0 in
 * declaration order, so inserting one in the middle changes the integer of every member after it.
 */
using System.Collections.Generic;

public enum CameraType
{
    Main,
    FaceCamUIs_NonScaled,
    FaceCamUI,
    Pickable
}

public enum ConvertGameCoinsBtnType
{
    /// <summary>
    /// Values 0–5 follow the Pack index, and CustomPack follows them at 6.
    /// </summary>
    Pack0 = 0,
    Pack1 = 1,
    Pack2 = 2,
    Pack3 = 3,
    Pack4 = 4,
    Pack5 = 5,
    CustomPack = 6
}

public enum CurrencyType
{
    BasicCoin,
    PremiumCoin,
    /// <summary>
    /// Length sits last, so its value (2) equals the number of currencies above it. A new currency
    /// must go before it to keep that true.
    /// </summary>
    Length
}

public enum CustomerState
{
    /// <summary>
    /// The implicit values run from 0 (EnterShop) to 9 (None), so stored or cast integers depend on
    /// this exact order.
    /// </summary>
    EnterShop,
    GoToReception,
    WaitAtReception,
    AskForChair,
    GoToChair,
    WaitToUseProduct,
    UseProduct,
    LeaveChair,
    LeaveShop,
    None
}

public enum EmotionType
{
    None,
    Happy,
    Angry,
    Wait
}

/// <summary>
/// Implementers expose two lists: every entrance point, and separately the ones that
/// getAvailableEntrancePoints reports as available.
/// </summary>
public interface Enterable
{
    List<EntrancePoint> getEntrancePoints();
    List<EntrancePoint> getAvailableEntrancePoints();
}

public enum EnvMovingObjType
{
    People,
    Car
}

public enum ExpandAreaBuyBtnType
{
    BuyByCoins = 0,
    BuyByPremiumCoins = 1
}

public enum FunctionalItemType
{
    CleanGarbage = 0,
    PickAllCoins = 1
}

public enum FurishingItemPanel_ButtonType
{
    Rotate = 0,
    Store = 1,
    Sell = 2,
    Buy = 3,
    Place = 4
}

public enum FurnishState
{
    Idle,
    SelectedObject,
    DraggingObject,
    ReleasedObject
}

public enum GameDialogPanelType
{
    /// <summary>
    /// TutorSystem uses these values as keys into GameController.ManagePanelMaps (SalesTutor = 29).
    /// Each panel needs its own unique number, because a duplicate value would make two panel names
    /// share one dictionary key.
    /// </summary>
    PurchaseDialog = 0,
    ConventCoinsDialog = 1,
    NotEnoughPremiumCoinsDialog = 2,
    NotEnoughCoinsDialog = 3,
    MenuSetting = 4,
    MsgDialog = 5,
    SellingDialog = 6,
    ExpendAreaDialog = 7,
    OptionsDialog = 8,
    LevelUpDialog = 9,
    MainMenuDialog = 10,
    ProductLevelUpDialog = 11,
    VIPSelectionDialog = 12,
    VIPInfoDialog = 13,
    PurchaseLoadingDialog = 14,
    StaffPreparingDialog = 15,
    OfflineEarning = 16,
    TookPhotoPanel = 17,
    NotificationPanel = 18,
    FacebookOptionsPanel = 19,
    YesNoPanel = 20,
    NoticeBoard = 21,
    BonusNotice = 22,
    NewsDialog = 23,
    AndroidOfferWall = 24,
    NotEnoughPremiumCoinsDialog_Kindle = 25,
    NotEnoughCoinsDialog_Kindle = 26,
    ConvertCoinsDialog_Kindle = 27,
    MsgDialog2 = 28,
    SalesTutor = 29,
    QuestDialog = 30,
    QuestCompleteDialog = 31,
    PetCafeBonusDialog = 32,
    AskForLoginFacebook = 33
}

public enum GameState
{
    InProgress,
    InInventory
}

/// <summary>
/// Values 0–10 are explicit, and the trailing comma after GetPetCafeCoin is allowed in C# enums.
/// </summary>
public enum GameViewBtnType
{
    MainMenu = 0,
    DesignMenu = 1,
    VIP_OK = 2,
    StaffMenu = 3,
    ToTakePhotoMode = 4,
    News = 5,
    VisitNeighbour = 6,
    BackHome = 7,
    ToggleFunctionalItemPanel = 8,
    Quest = 9,
    GetPetCafeCoin = 10,
}

public enum GiftType
{
    Exp = 0,
    Coins = 1,
    PremiumCoins = 2
}

public enum InventoryBtnType
{
    Close = 0,
    NextPage = 1,
    PreviousPage = 2
}

public enum InventoryBuyMaxLimitBtnType
{
    BuyProductCreator = 0,
    BuyProductCounter = 1
}

public enum InventoryDisplayMode
{
    Open,
    HalfDisplay,
    Close
}

public enum InventoryItemType
{
    Normal,
    ExpandArea,
    ExchangeCurrency,
    HostTable
}

/// <summary>
/// The page numbers 0–8 are explicit, so they stay fixed even if the members are rearranged.
/// </summary>
public enum InventoryPage
{
    Table = 0,
    Chair = 1,
    WallAssets = 2,
    Assets = 3,
    Wall = 4,
    Floor = 5,
    ProductCreator = 6,
    ProductCounter = 7,
    Special = 8
}

public enum LevelUpDialogBtnType
{
    OK = 0
}

/// <summary>
/// EN, JA and KO take the implicit values 0, 1 and 2.
/// </summary>
public enum LocaleIndex
{
    EN,
    JA,
    KO
}

public enum MainMenuBtnType
{
    Options = 0,
    VIP = 1,
    Notification = 2,
    Support = 3,
    PrivacyPolicy = 4,
    MoreApps = 5,
    ResetData = 6,
}

public enum MarketSellingItemBtnType
{
    Yes = 0,
    No = 1
}

public enum NewsBtnType
{
    PrevPage = 0,
    NextPage = 1,
    GoTarget = 2
}

public enum NewsType
{
    StoreNews = 0,
    StaffNews = 1,
    URLNews = 2,
    ProductNews = 3,
    QuestNews = 4,
}

public enum NotificationBtnType
{
    Food = 0,
    Staff = 1
}

public enum OptionsBtnType
{
    SFX = 0,
    BGM = 1,
    HighResolution = 2,
    Support = 3
}

public enum ProductBookBtnType
{
    Back = 0,
    Close = 1,
    PreviousPage = 2,
    NextPage = 3,
    AddPoints = 4,
    AddCoins = 5
}

public enum ProductCounterManageType
{
    ProductPoolManagement = 0,
}

/// <summary>
/// The implicit values go from InProgress (0) to Voided (5) in the order listed here.
/// </summary>
public enum ProductLifeCycleState
{
    InProgress,
    Waiting,
    WaitCompleted,
    Prepared,
    Served,
    Voided
}

public enum PurchaseBtnType
{
    Product0 = 0,
    Product1 = 1,
    Product2 = 2,
    Product3 = 3,
    Product4 = 4,
    Tapjoy = 5,
    Offer1 = 6,
    Offer2 = 7,
    Product5 = 8
}

public enum QuestBtnType
{
    RefreshQuest = 0,
    CloseQuestDialog = 1,
    CloseQuestCompleteDialog = 2,
    OpenQuestDialog = 3
}

public enum RewardType
{
    Online,
    Offline,
    PressCoin
}

public enum RemindIconType
{
    InteractiveEvent,
    VIP,
    DailyQuest
}

public enum ServiceType
{
    Reception,
    ProductServing
}

public enum SharedBuyCoinsBtnType
{
    ConvertCoins = 0,
    BuyPremiumCoins = 1
}

/// <summary>
/// SteerAlongPath receives the path as an array of world positions along with the terrain to path
/// over. StopSteering is the separate call that ends it.
/// </summary>
public interface SimplePathSteerable
{
    void StopSteering();
    void SteerAlongPath(UnityEngine.Vector3[] path, SimpleAI.Navigation.IPathTerrain pathTerrain);
}

public enum StaffAbilityType
{
    Speed,
    ProductPreparationTime,
    RotationTime,
    TipsChance,
    TipsQuantityRatio,
    MakeCustomerHappyChance,
    MakeCustomerHappyPower
}

public enum StaffBookBtnType
{
    Close = 0,
    PrevPage = 1,
    NextPage = 2
}

public enum StaffCheckType
{
    ProductCounter = 0,
    Table = 1,
    HostTable = 2
}

/// <summary>
/// On-duty and at-site are two separate flags. setStaffOnDuty assigns the staff member and sets the
/// at-site flag in one call, while setStaffAtSite changes only the at-site flag.
/// </summary>
public interface StaffServeable
{
    void setStaffOnDuty(Staff s, bool isAtSite);
    void setStaffAtSite(bool b);
    bool isStaffAtSite();
    bool isStaffOnDuty();
}

/*
 * Staff states assigned just for tweening - functionally, it's allow us to make rule of
 * staff behavior more easily.
 * */
public enum StaffState
{
    Init,
    Idle,
    GoToHostTable,
    DoingReception,
    GoToProductCounter,
    ProductPreparation,
    GoToCustomerTable,
    StayAtCustomerTable,
    Sleeping,
    None
}

/// <summary>
/// The numbers 0–4 are explicit, so a saved or cast integer keeps its meaning if these members are
/// reordered.
/// </summary>
public enum StaffDutyState
{
    Resting = 0,
    Sleeping = 1,
    Working = 2,
    WaitWakeUp = 3,
    FullPowerAndOffDuty = 4,
}

public enum StaffSelectionBtnType
{
    Duty,
    Hire,
    Recover,
    Train,
    WakeUp
}

public interface Stayable
{
    StayPoint getStayPoint();
}

/// <summary>
/// Init uses a tab for indentation, but its value is still 0, and the later states count up to
/// Closed = 5.
/// </summary>
public enum StoreState
{
	Init,
    InitialFacilityPathCheck,
    PrepareStaffs,
    InitialStaffPathCheck,
    Running,
    Closed
}

public interface TablePlaceable
{
    UnityEngine.Transform getTransform();
    void destroy();
}

public enum TakePhotoModeBtnType
{
    TakePhoto = 0,
    Close = 1,
    SavePhoto = 2,
    CloseDialog = 3
}


/// <summary>
/// TutorSystem.ShowGameTips has a case for each of these 16 values and keys its cooldown map by
/// them. StaffUpgradeTips, DesignModeExpTips, ProductCreatorTips and HireStaffTips are once-only,
/// with their flags kept in TutorTipsSaveData.
/// </summary>
public enum TipsType
{
    NoProduct = 0,
    ProductLowInStock = 1,
    NotEnoughSeats = 2,
    StoreIsClosed = 3,
    NotEnoughStaffs = 4,
    InteractiveEvent = 5,
    VIPAppearance = 6,
    StaffUpgradeTips = 7,
    DesignModeExpTips = 8,
    ProductCreatorTips = 9,
    HireStaffTips = 10,
    PreparingStore = 11,
    NoNetworkReachability = 12,
    CanConnectToOnlineSaveAPI = 13,
    CannotConnectToOnlineSaveAPI = 14,
    CheckingOnlineSaveConnection = 15,
}

/// <summary>
/// TutorSystem.clicked maps ToTarget to opening the inventory and CloseDialog to closing the sales
/// dialog.
/// </summary>
public enum TutorBtnType
{
    ToTarget = 0,
    CloseDialog = 1
}

public enum TweenType
{
    MoveDisplay,
    MoveHide,
    ActiveDisplay,
    DeactiveDisplay,
    ScaleDisplay,
    ScaleHide
}

public enum TweeningType
{
    Move,
    Scale,
    Hide
}

public enum VIPDialogBtnType
{
    PreviousPage = 0,
    NextPage = 1,
    SelectionPageClose = 2,
    InfoPageClose = 3,
}
