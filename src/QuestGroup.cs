/*
 * A named set of quest types that QuestSystem uses to slot active quests and to pick their
 * replacements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


[System.Serializable]
public class QuestGroup
{
	public string ID;
	
	public List<string> questTypes;
		
	public QuestGroup(){}

	public bool isQuestTypeInGroup( string questType )
	{
		return questTypes.Contains( questType );
	}
	
}
