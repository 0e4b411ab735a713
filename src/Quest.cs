/*
 * Holds the player's progress for one quest, keyed by ID. Its definition is looked up in
 * QuestSystem.QuestInfos on every questInfo read, so every member below depends on that ID being
 * registered there.
 */
using System.Xml.Serialization;

[System.Serializable]
public class Quest
{
	public string ID;
	public int numCompletedSteps;
	public int numCompletedTimes;
	public bool isActive;

	public Quest(){}
	public Quest( string ID, bool isActive )
	{
		this.ID = ID;
		this.isActive = isActive;
	}

	// get quest info of current level
	public QuestInfo questInfo
	{ get{ return QuestSystem.QuestInfos[ ID ]; } }

	// Readonly
	public float getProgress()
	{
		// This is the fraction of steps done. For example, 3 of 4 steps gives 0.75, and
		// QuestSystem treats exactly 1 as completion.
		return (float)numCompletedSteps / questInfo.totalSteps;
	}

	public void reset()
	{
		numCompletedSteps = 0;
	}

	public bool isLvInRange( int lv )
	{
		return lv >= questInfo.minLV && lv <= questInfo.maxLV;
	}
	
	public bool containsRewardType( string type )
	{
		for( int i = 0; i < questInfo.rewards.Count; i++ )
		{
			if( questInfo.rewards[i].rewardType == type ) return true;
		}
		return false;
	}
	
	public float getRewardAmount( string type )
	{
		for( int i = 0; i < questInfo.rewards.Count; i++ )
		{
			if( questInfo.rewards[i].rewardType == type )
				return questInfo.rewards[i].amount;
		}
		
		// Only the first matching reward is used, and -1 means the quest has no reward of that
		// type.
		return -1;
	}
	
	public RewardData getTargetReward( string type )
	{
		for( int i = 0; i < questInfo.rewards.Count; i++ )
		{
			if( questInfo.rewards[i].rewardType == type )
				return questInfo.rewards[i];
		}
		return null;
	}
}
