/*
 * The static definition of a quest, read from XML into QuestSystem.QuestInfos. It holds the
 * matching keys, the level range, the step count, the rewards and the repeat rules.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

[System.Serializable]
public class QuestInfo : System.IComparable 
{
	public string	ID;
	public string type;
	public string subType;
	public	string	targetID;
	
	public	int		minLV;
	public	int		maxLV;
		
	public	int		totalSteps = 1;
		
	public	string	desc;
	public	List<RewardData>		rewards;
	
	public	bool	canBeCompletedOnceOnly;
	public 	bool	isPresetActive;
	
	public QuestInfo(){}
	
    /// <summary>
    /// Sorts by ID using string.Compare, and a null argument sorts first. For example, this "a"
    /// against "b" returns -1.
    /// </summary>
    public int CompareTo(object obj) 
    {
        if (obj == null) return 1;
		
		if( string.Compare(((QuestInfo)obj).ID, ID ) > 0 ) return -1;
		if( string.Compare(((QuestInfo)obj).ID, ID ) == 0 ) return 0;
		else return 1;
    }
	
	public string localizedDesc
	{
		get
		{
			return Language.Get( ID, "Quest" );
		}
	}

}
