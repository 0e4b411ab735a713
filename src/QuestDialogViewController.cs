/*
 * Drives the quest dialog and the quest-complete dialog. A single instance subscribes to
 * QuestSystem's events in Start and unsubscribes on destroy. It mirrors active quests into one
 * slot per quest group and draws those slots into the bars when the dialog opens or after a paid
 * refresh. Completion events open the complete dialog, and button clicks go through clickedBtn.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestDialogViewController : MonoBehaviour 
{
	/* Public */
	public QuestViewController		displayCompleteQuest;
	public List<QuestViewController>	displayQuestBar = new List<QuestViewController>();	

	/* Private */
	private Quest[]					currentQuest;
	/// <summary>
	/// Set in Awake. The static OpenQuest and confirmRefreshQuest both reach the instance through
	/// it.
	/// </summary>
	private static QuestDialogViewController		_Instance;

	private int refreshPrice = 1000;
	
	public TextMesh refreshPriceText;
	
	/* === */
	
	void Awake()
	{
		// The count includes this instance, so any second copy destroys itself before it claims
		// _Instance.
		if( FindObjectsOfType( typeof( QuestDialogViewController ) ).Length > 1 )
		{
			Debug.LogWarning( "More than 1 QuestDialogViewController" );
			DestroyImmediate( gameObject );
			return;
		}
		
		_Instance = this;
	}
	
	void Start () 
	{
		addListnerer();
		getCurrentQuest();
	}
	
	void OnDestroy()
	{
		removeListener();
	}
	
	void addListnerer()
	{
		QuestSystem.OnActiveQuestsUpdated += onActiveQuestsUpdated;
		QuestSystem.OnQuestCompleted += onQuestCompleted;
		QuestSystem.OnQuestProgressAdvanced += onQuestPorgressAdvanced;
	}
	
	void removeListener()
	{
		QuestSystem.OnActiveQuestsUpdated -= onActiveQuestsUpdated;
		QuestSystem.OnQuestCompleted -= onQuestCompleted;
		QuestSystem.OnQuestProgressAdvanced -= onQuestPorgressAdvanced;
	}
	
	void onActiveQuestsUpdated( SerializableDictionary<string, Quest> q )
	{
		getCurrentQuest();
	}
	
	void onQuestCompleted( Quest q )
	{
		openQuestCompleteDialog(q);
	}
	
	/// <summary>
	/// List and progress changes only rebuild currentQuest. The bars are redrawn only in
	/// openQuestDialog and confirmRefreshQuest.
	/// </summary>
	void onQuestPorgressAdvanced( Quest q )
	{
		getCurrentQuest();
	}
	
	void getCurrentQuest()
	{
		SerializableDictionary<string, Quest> activeQuests = QuestSystem.GetActiveQuests();
		
		if( activeQuests != null )
		{
			// Rebuilt each time as three slots, indexed by the group order of each quest's type.
			// Quests whose type is in no group are skipped, and a later quest from the same group
			// overwrites an earlier one.
			currentQuest = new Quest[3];
			
			foreach(KeyValuePair<string, Quest> pair in activeQuests)
			{
				int order = QuestSystem.GetQuestGroupOrder( pair.Value.questInfo.type );
				if( order >=0 )
				{
					currentQuest[order] = pair.Value;
				}
			}
		}
		
	}
	
	/* Public */
	
	public void clickedBtn( QuestBtnType qbt )
	{
		switch( qbt )
		{
			case QuestBtnType.CloseQuestDialog:
				closeQuestDialog();
				break;
			case QuestBtnType.CloseQuestCompleteDialog:
				closeQuestCompleteDialog();
				break;
			case QuestBtnType.RefreshQuest:
				refreshQuest();
				break;
			case QuestBtnType.OpenQuestDialog:
				openQuestDialog();
				break;
		}
	}
	
	/* Static access */
	
	public static void OpenQuest()
	{
		_Instance.openQuestDialog();
	}
	
	/* Interaction of quest completion */
	
	public void openQuestDialog()
	{
		GameController.ShowManagePanel( GameDialogPanelType.QuestDialog );
		getCurrentQuest();
		updateQuestInfo();	
		
		refreshPriceText.text = refreshPrice.ToString();		
	}
	
	void closeQuestDialog()
	{
		GameController.CloseManagePanel( GameDialogPanelType.QuestDialog );
	}
	
	void updateQuestInfo()
	{
		for( int i = 0; i < displayQuestBar.Count; i++ )
		{
			// Bars map to slots by index. An empty slot leaves its bar showing the previous quest,
			// because QuestViewController ignores null.
			displayQuestBar[i].updateQuestInfo( currentQuest[i] );
		}
	}
	
	
	void openQuestCompleteDialog( Quest q )
	{
		GameController.ShowManagePanel( GameDialogPanelType.QuestCompleteDialog );
		displayCompleteQuest.updateQuestInfo( q, true );
	}
	
	void closeQuestCompleteDialog()
	{
		GameController.CloseManagePanel( GameDialogPanelType.QuestCompleteDialog );
	}
	
	/* Refresh */
	
	void refreshQuest()
	{
		if( GameController.CanSpendCoins( CurrencyType.BasicCoin, refreshPrice ) )
		{
			// Coins are spent only if the yes/no panel calls back into confirmRefreshQuest.
			GameController.ShowManagePanel( GameDialogPanelType.YesNoPanel, Language.Get("STORE_REFRESH_QUESTS"), string.Empty, confirmRefreshQuest, null );
		}
		else
		{
			// For example, a price of 1000 with 350 basic coins shows 650 needed.
			int needCoins = refreshPrice - GameData.CurrentPlayerData.basicCoins;
			GameController.ShowManagePanel( GameDialogPanelType.NotEnoughCoinsDialog , needCoins );
		}
	}
	
	public static void confirmRefreshQuest()
	{
		Debug.Log("- confirm refresh -");
		// Coins are spent before the reshuffle. The slots are then re-read and the bars redrawn
		// here, because the event handlers only rebuild currentQuest.
		GameController.SpendCoins( CurrencyType.BasicCoin, _Instance.refreshPrice );
		QuestSystem.RefleshActiveQuests();
		_Instance.getCurrentQuest();
		_Instance.updateQuestInfo();
	}
	
	void LateUpdate()
	{
		if ( Input.GetKeyUp (KeyCode.Escape ))
		{
			// Escape closes the topmost quest panel, the complete dialog before the quest dialog.
			// It does nothing while any of the listed message, notification, offline or yes/no
			// panels is open.
			if(!GameController.IsPanelOpened(GameDialogPanelType.MsgDialog2) &&
				!GameController.IsPanelOpened(GameDialogPanelType.MsgDialog) &&
				!GameController.IsPanelOpened(GameDialogPanelType.NotificationPanel) &&
				!GameController.IsPanelOpened(GameDialogPanelType.OfflineEarning) &&
				!GameController.IsPanelOpened(GameDialogPanelType.YesNoPanel))
			{
				if(GameController.IsPanelOpened(GameDialogPanelType.QuestCompleteDialog))
				{
					closeQuestCompleteDialog();
				}
				else if(GameController.IsPanelOpened(GameDialogPanelType.QuestDialog))
				{
					closeQuestDialog();
				}
			}
		}
	}
	
	/* === */
}
