/*
 * Keeps all quest state in static fields behind a single scene component. Awake loads the
 * definitions and the saved progress, merges them, and builds the active and uncompleted sets.
 * Progress reports match active quests by type plus subType or targetID. A quest that reaches its
 * total is counted, then reset or retired, and swapped for a random eligible quest from its group.
 * The three events notify listeners, and each change is saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.IO;

public class QuestSystem : MonoBehaviour 
{
	/// <summary>
	/// The signature of the external gate. When it returns false, IsQuestCompleted reports false
	/// for every quest.
	/// </summary>
	public delegate bool boolDelegeate();
	
	/// <summary>
	/// Both events fire from AdvanceQuestProgress, the completion event first, and only after the
	/// counters are updated, so a repeatable quest is already back at zero steps.
	/// </summary>
	public static event System.Action<Quest>	OnQuestCompleted;
	public static event System.Action<Quest>	OnQuestProgressAdvanced;
	public static event System.Action<SerializableDictionary<string, Quest>>	OnActiveQuestsUpdated;

	/* Resource to Read Quest Setting */
	public string	defaultResDataPath = "XML/XML/DefaultQuestInfoData";
	
	/* File name to save progress data */
	public string	saveFileName = "QuestSaveData_versioned.xml";
		
	/* Serialized Quest Info */
	public QuestGroup[] activeQuestGroups;
		
	/* All Quest Information */
	public static SerializableDictionary<string, QuestInfo>	QuestInfos 
			= new SerializableDictionary<string, QuestInfo>();
			
	/* For current player progress */
	private static SerializableDictionary<string, Quest>	_AllQuests 
			= new SerializableDictionary<string, Quest>();
	/// <summary>
	/// Holds the same Quest objects as _AllQuests, so progress made through one is visible through
	/// the other.
	/// </summary>
	private static SerializableDictionary<string, Quest>	_ActiveQuests 
			= new SerializableDictionary<string, Quest>();
	/// <summary>
	/// Quests that may become active. A once-only quest leaves this list when completed, while
	/// repeatable quests stay because they reset.
	/// </summary>
	private static List<Quest>	_UncompletedQuests 
			= new List<Quest>();
		
	/* Dictionary of TargetID for filtering */
	private static Dictionary<string, List<string>>		_FilteredQuestID
			= new Dictionary<string, List<string>>();
	
	/* For external quest complete check if needed */
	private boolDelegeate	_additionalQuestCompleteCheck;
		
	/// <summary>
	/// Set in Awake. Static members that read instance fields go through it, so they need this
	/// component to have awoken first.
	/// </summary>
	private static QuestSystem		_Instance;
	
	/// <summary>
	/// Empties the three progress collections. QuestInfos and the target filters are left
	/// unchanged.
	/// </summary>
	public static void Reset()
	{
		_AllQuests = new SerializableDictionary<string, Quest>();
		_ActiveQuests = new SerializableDictionary<string, Quest>();
		_UncompletedQuests = new List<Quest>();
	}
	void Awake()
	{
		if( FindObjectsOfType( typeof( QuestSystem ) ).Length > 1 )
		{
			Debug.LogWarning( "More than one Quest System is not allowed, destroy." );
			DestroyImmediate( gameObject );
			return;
		}
		
		_Instance = this;
		
		// Awake saves only after a clean load, so a failed versioned read is not written over by
		// Awake itself.
		if( Load () )
		{
			Save();
		}
	}
	
	/* === Methods for writing files === */
	public static void DeleteData()
	{
		XMLCleaner.DeleteXMLData("QuestSaveData", "Quest");
	}
	
	public static void Save()
	{
		GameSerializer.SerializeObject<SerializableDictionary<string, Quest>>( _AllQuests, CrossPlatformManager.DocumentRoot() + _Instance.saveFileName, true );
	}
	
	/// <summary>
	/// Returns false only when a save file exists but the versioned read yields null. In that case
	/// the defaults replace the progress and the data is flagged as corrupted. A missing save file
	/// counts as success.
	/// </summary>
	public static bool Load ()
	{		
		bool loadSuccess = true;
		
		/* read information from file */
		QuestInfos = GameSerializer.DeserializeObject2< SerializableDictionary<string, QuestInfo> >( ( (TextAsset)Resources.Load( _Instance.defaultResDataPath ) ).text );
		
		/* populate all quests */
		SerializableDictionary<string, Quest> defaultQuests = new SerializableDictionary<string, Quest>();
		foreach(KeyValuePair<string, QuestInfo> pair in QuestInfos)
		{
			// Creates one Quest per definition ID, with its starting isActive taken from
			// isPresetActive.
			if(!defaultQuests.ContainsKey( pair.Value.ID ))
			{
				Quest q = new Quest( pair.Value.ID, pair.Value.isPresetActive );
				defaultQuests.Add( q.ID, q );
			}
		}
		
        if (File.Exists(CrossPlatformManager.DocumentRoot() + _Instance.saveFileName))
		{
			// read progress data 
			_AllQuests = ServerSyncController.GetInstanceFromVersionedSave< SerializableDictionary<string, Quest> >( _Instance.saveFileName );
			
			if( _AllQuests == null )
			{
				/***
				 * Unable to creat dictionary after serialize from server data version
				 * meaning there were some changes, use the default quest data
				 */
				ServerSyncController.MarkVersionedSaveAsDirty( _Instance.saveFileName );
				GameData.IsCriticalDataCorrupted = true;
				_AllQuests = defaultQuests;		
				loadSuccess = false;
				
				FlurryController.LogEvent( "Data Recovery", "Data Type", "Quest Data" );
			}
			else
			{
				/* append added quests */
				foreach(KeyValuePair<string, Quest> pair in defaultQuests)
				{
					// Definitions added since the save was written join with default progress.
					// Saved quests keep their stored steps and isActive.
					if(!_AllQuests.ContainsKey( pair.Value.ID ))
					{
						_AllQuests.Add( pair.Value.ID, pair.Value );
					}
				}
				
				/* compare with defalt data */
				List<string> staleQuestIDs = new List<string>();
				// Stale IDs are collected first and removed afterwards, because removing entries
				// inside the foreach would break the enumeration.
				foreach (var pair in _AllQuests)
				{
					if(!defaultQuests.ContainsKey(pair.Value.ID))
					{
						Debug.Log("- remove quest: "+pair.Value.ID);
						staleQuestIDs.Add( pair.Key );
					}
				}
				foreach (string id in staleQuestIDs)
				{
					_AllQuests.Remove( id );
				}
			}
			
			SetAllQuests( _AllQuests );
		}
		else
		{
			// Resets all quests as default
			SetAllQuests( defaultQuests );
		}
		
		return loadSuccess;
	}
	/* === */
	
	private static void SetAllQuests( SerializableDictionary<string, Quest> quests )
	{
		// _AllQuests is assigned first because both populate steps read it. Both steps add to the
		// current collections without clearing them.
		_AllQuests = quests;
		
		PopulateUncompletedQuestsFromAllQuests();
		PopulateActiveQuestsFromAllQuests();
	}
	
	private static void PopulateActiveQuestsFromAllQuests()
	{
		foreach (KeyValuePair<string, Quest> pair in _AllQuests)
		{
			if( IsQuestActive(pair.Value.ID) )
			{
				_ActiveQuests[pair.Value.ID] = pair.Value;
			}
		}
	}
	
	private static void PopulateUncompletedQuestsFromAllQuests()
	{
		foreach (KeyValuePair<string, Quest> pair in _AllQuests)
		{
			// This goes through IsQuestCompleted, so if the external gate returns false at load
			// time, every quest counts as uncompleted.
			if( !IsQuestCompleted(pair.Value.ID) )
			{
				_UncompletedQuests.Add(pair.Value);
			}
		}
	}
	
	/* External Quest Complete Delegate */
	
	public static void SetAdditionalQuestCompleteCheck( boolDelegeate dele )
	{
		_Instance._additionalQuestCompleteCheck = dele;
	}
	
	/* Public Methods */
	
	// readonly
	public static bool IsQuestActive( string questID )
	{
		if( !_AllQuests.ContainsKey( questID ) )
		{
			Debug.LogWarning("No quest: "+questID+" is registered");
			return false;
		}
		
		return _AllQuests[ questID ].isActive;
	}
	
	// readonly
	public static bool IsQuestCompleted( string questID )
	{
		// The external check can only veto completion and never forces it.
		if( _Instance._additionalQuestCompleteCheck != null && !_Instance._additionalQuestCompleteCheck() )
		{
			return false;
		}
		
		// An unregistered ID gives -1 and so reads as not completed. Repeatable quests reset when
		// completed, so afterwards this holds only for once-only quests.
		return GetQuestProgress( questID ) == 1;
	}
	
	// readonly
	public static float GetQuestProgress( string questID )
	{
		if( !_AllQuests.ContainsKey( questID ) )
		{
			Debug.LogWarning("No quest: "+questID+" is registered");
			return -1;
		}
		
		return _AllQuests[ questID ].getProgress();
	}
	
	public static void AdvanceActiveQuestsProgress( string questType, string subType, int byAmount )
	{
		bool saveNow = false;
		// The quests are copied first because a completion calls UpdateActiveQuestList, which
		// changes _ActiveQuests. A replacement added during this call is not advanced.
		List<Quest> allClone = new List<Quest>();
		
		/* Avoid collection modified */
		foreach( KeyValuePair<string, Quest> pair in _ActiveQuests )
		{
			allClone.Add(pair.Value);
		}
		
		foreach( Quest q in allClone )
		{
			if( q.questInfo.type == questType && q.questInfo.subType == subType )
			{
				AdvanceActiveQuestProgress( q.ID, byAmount );
				saveNow = true;
			}
		}
		
		if( saveNow )
		{
			Save();
		}
	}
	
	// Some quest don't have subType, use targetID instead	
	public static void AdvanceActiveQuestsProgressWithTargetID( string questType, string targetID, int byAmount )
	{
		bool saveNow = false;
		List<Quest> allClone = new List<Quest>();
		
		/* Avoid collection modified */
		foreach( KeyValuePair<string, Quest> pair in _ActiveQuests )
		{
			allClone.Add(pair.Value);
		}
		
		foreach( Quest q in allClone )
		{
			// Same flow as AdvanceActiveQuestsProgress, but it matches on targetID instead of
			// subType.
			if( q.questInfo.type == questType && q.questInfo.targetID == targetID )
			{
				AdvanceActiveQuestProgress( q.ID, byAmount );
				saveNow = true;
			}
		}
		
		if( saveNow )
		{
			Save();
		}
	}

	private static void AdvanceActiveQuestProgress( string questID, int byAmount )
	{
		// Inactive quests are ignored even though they are registered.
		if( !_ActiveQuests.ContainsKey( questID ) )
		{
			return;
		}
		
		float newProgress = AdvanceQuestProgress( questID, byAmount );
		
		// AdvanceQuestProgress also returns 1 for a quest that was already at its total, so that
		// quest is swapped out too.
		if( MathUtils.Equals( newProgress, 1, 0.0001f ) )
		{
			/* Completed quest will be made inactive and replace by a new uncompleted quest automatically */
			FlurryController.LogEvent( "Quest System - Complete Quest", "Quest ID", questID );
			UpdateActiveQuestList( questID );
		}
	}
	
	private static float AdvanceQuestProgress( string questID, int byAmount )
	{
		if( !_AllQuests.ContainsKey( questID ) )
		{
			Debug.LogWarning("No quest: "+questID+" is registered");
			return -1;
		}
		
		// For example, totalSteps 5, steps 4 and byAmount 3 gives 7, clamped to 5, so progress is
		// 1. Only the upper end is clamped.
		if( _AllQuests[ questID ].numCompletedSteps < _AllQuests[ questID ].questInfo.totalSteps )
		{
			_AllQuests[ questID ].numCompletedSteps += byAmount;
			
			if( _AllQuests[ questID ].numCompletedSteps > _AllQuests[ questID ].questInfo.totalSteps )
			{
				_AllQuests[ questID ].numCompletedSteps = _AllQuests[ questID ].questInfo.totalSteps;
			}
			
			float ans = _AllQuests[ questID ].getProgress();
			
			// Progress is read before any reset, so a repeatable quest still returns 1 to its
			// caller.
			if( MathUtils.Equals( ans, 1, 0.0001f ) )
			{
				_AllQuests[ questID ].numCompletedTimes++;
				
				/* 'Once only' quests don't have to be reset, simply update uncompleted quest info */
				if( _AllQuests[ questID ].questInfo.canBeCompletedOnceOnly )
				{
					// Removal keeps this quest out of future picks. Its steps stay at the total,
					// so it remains completed.
					if( _UncompletedQuests.Contains( _AllQuests[ questID ]) )
					{
						_UncompletedQuests.Remove( _AllQuests[ questID ] );
					}
					else
					{
						Debug.LogWarning("To be completed quest not registered");
					}
				}
				/* Repeat by same quest */
				else
				{
					// Reset to zero steps, the quest stays in _UncompletedQuests and can be picked
					// again.
					_AllQuests[ questID ].reset();
				}
				
				if( OnQuestCompleted != null )
					OnQuestCompleted( _AllQuests[ questID ] );
					
				AudioController.PlayOneShot( AudioType.QuestComplete );
			}	
			
			if( OnQuestProgressAdvanced != null )
				OnQuestProgressAdvanced( _AllQuests[ questID ] );
			
			return ans;
		}
		else
		{
			// A quest already at its total raises no events and adds no completion count.
			return 1;
		}
	}
	
	/* Active Quest return to pool then pick new quest */
	private static void UpdateActiveQuestList( string toBeRemovedQuestID )
	{		
		/* Remove the completed quest */
		Quest completedQuest = _ActiveQuests[ toBeRemovedQuestID ];
		// The quest is dropped before the counts are compared. For example, 3 active quests become
		// 2, and with only 2 uncompleted quests nothing is added and no event fires.
		completedQuest.isActive = false;
		_ActiveQuests.Remove( toBeRemovedQuestID );
		
		if( _UncompletedQuests.Count < _ActiveQuests.Count )
		{
			Debug.LogWarning("Error: no. of uncompleted quests < no. of active quests");
			return;
		}
		else if( _UncompletedQuests.Count == _ActiveQuests.Count )
		{
			Debug.Log("All uncompleted quests are in active, no new entry is updated to active list");
			return;
		}
		else
		{
			Dictionary<string, List<Quest>> availableQuest = new Dictionary<string, List<Quest>>();
			
			/* Filter out already completed quest */
			foreach( Quest q in _UncompletedQuests )
			{
				// Candidates must be uncompleted, not active, within the level range and not
				// filtered. They are bucketed by group ID, with quests in no group under an
				// empty-string key.
				if( !_ActiveQuests.ContainsKey( q.ID ) && q.isLvInRange( GameData.CurrentPlayerData.playerLevel ) )
				{
					/* Has eligibility to be an active quest */
				
					/* Filtered targetID */
					bool useThisQuest = true;
						
					if( _FilteredQuestID.ContainsKey( q.questInfo.type ) )
					{
						if( _FilteredQuestID[ q.questInfo.type ].Contains( q.questInfo.targetID ) )
						{
							useThisQuest = false;
						}
					}
					
					if( useThisQuest )
					{
						// find a group of quest to which q belongs	
						string questGroupID =GetBelongingQuestGroup( q.questInfo.type );
						if( !availableQuest.ContainsKey( questGroupID ) )
							availableQuest.Add( questGroupID, new List<Quest>() );
	
						availableQuest[ questGroupID ].Add( q );
					}
				}
			}
			
			// The draw uses only the completed quest's group. That quest is excluded from the draw
			// unless it is the sole candidate, and if the group has no candidates the active list
			// stays one short.
			string questTypeGroup = GetBelongingQuestGroup( completedQuest.questInfo.type );
			
			/* assign completedQuest lass to 'availableQuest' because of reservation */
			if(availableQuest.ContainsKey(questTypeGroup) && availableQuest[questTypeGroup].Count > 0)
			{
				if(availableQuest[questTypeGroup].Count > 1)
					availableQuest[questTypeGroup].Remove(completedQuest);
				
				/* Pick a new quest type group as active member */
				int randomPick = Random.Range(0, availableQuest[ questTypeGroup].Count);
				Quest newActiveQuest = availableQuest[ questTypeGroup ][ randomPick ];
				newActiveQuest.isActive = true;
	
				_ActiveQuests.Add( newActiveQuest.ID, newActiveQuest );
			}
		}
		
		// Fires after any pick attempt, including one that added no quest.
		if( OnActiveQuestsUpdated != null )
			OnActiveQuestsUpdated( _ActiveQuests );
	}
	
	/* Targeted quest will be ignored */
	public static void RegisterFilteredQuestTargetID( string questType, string targetID )
	{
		// Filters affect only later picks. Quests that are already active stay active.
		if( !_FilteredQuestID.ContainsKey( questType ) )
		{
			_FilteredQuestID.Add( questType, new List<string>() );
		}
		
		/* make sure not duplicated */
		if( !_FilteredQuestID[ questType ].Contains(targetID) )
		{
			_FilteredQuestID[ questType ].Add( targetID );
		}
	}
	
	public static void RefleshActiveQuests()
	{
		FlurryController.LogEvent("Quest System - Refresh Quests");
		
		// Duplicate of Active List before updating
		List<Quest> oldActiveList = new List<Quest>();
		// The list is copied first so that replacements added during the loop are not replaced
		// again. No completion events fire here.
		foreach( KeyValuePair<string, Quest> pair in _ActiveQuests )
		{
			oldActiveList.Add( pair.Value );
		}
		
		/* reset the progress and updates list */
		foreach( Quest active in oldActiveList )
		{
			active.reset();
			UpdateActiveQuestList( active.ID );
		}
		
		Save ();
	}
	
	public static int GetQuestGroupOrder( string questType )
	{
		// Returns the index of the first group containing the type, or -1. The dialog uses this
		// index as a slot.
		for(int i = 0; i < _Instance.activeQuestGroups.Length; i++)
		{
			if(_Instance.activeQuestGroups[i].isQuestTypeInGroup(questType)) return i;
		}
		
		return -1;
	}
	
	/* === */
	

	
	public static SerializableDictionary<string, Quest>	GetActiveQuests()
	{
		return _ActiveQuests;
	}
	
	static string GetBelongingQuestGroup( string questType )
	{
		foreach(QuestGroup qg in _Instance.activeQuestGroups)
		{
			if(qg.isQuestTypeInGroup(questType)) return qg.ID;
		}
		
		Debug.LogWarning("QuestType: "+questType +" doesn't exist in active quest list");
		return string.Empty;
	}

	/* === */
	
	static void ListQuests()
	{
		Debug.Log("*** Active Quests ***");
		foreach (KeyValuePair<string, Quest> pair in  _ActiveQuests)
		{
			Debug.Log("- "+ pair.Value.ID+"("+pair.Value.getProgress()+")");
		}
		
		Debug.Log("*** All Quests ***");
		foreach (KeyValuePair<string, Quest> pair in  _AllQuests)
		{
			Debug.Log("~ "+ pair.Value.ID + " : "+pair.Value.questInfo.targetID +"("+ ((float)pair.Value.numCompletedSteps / pair.Value.questInfo.totalSteps)+")");
		}
	}
}
