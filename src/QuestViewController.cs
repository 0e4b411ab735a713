/*
 * Renders one quest into a bar: the localized description, a steps counter and four reward rows.
 * Each row shows its icon, its amount text and the enabled background only when the quest has that
 * reward type. Otherwise the row hides its icon and text and uses the disabled background.
 */
using UnityEngine;

public class QuestViewController : MonoBehaviour 
{
	public TextMesh descText;
	public TextMesh progressingText;
	public TextMesh coinText;
	public TextMesh pcoinText;
	public TextMesh expText;
	public TextMesh giftText;
	public GameObject coinIcon;
	public GameObject pcoinIcon;
	public GameObject expIcon;
	public GameObject giftIcon;
	public Renderer	coinBgRen;
	public Renderer	pcoinBgRen;
	public Renderer	expBgRen;
	public Renderer	giftBgRen;
	public Renderer	giftIconRen;
	
	public Texture enableBg;
	public Texture disableBg;
		
	/* === */
	
	public void updateQuestInfo( Quest q )
	{
		updateQuestInfo(q, false);
	}

	public void updateQuestInfo( Quest q, bool isCompleteQuest )
	{
		// A null quest leaves every field showing its previous content.
		if( q == null ) return;
		
		descText.text = LocalizedTextUtils.WordWrap(q.questInfo.localizedDesc, 20);
		// The complete dialog shows total/total because by the time OnQuestCompleted fires, a
		// repeatable quest has already been reset to zero steps.
		if( isCompleteQuest )
		{
			progressingText.text = q.questInfo.totalSteps +"/"+ q.questInfo.totalSteps;
		}
		else
		{
			progressingText.text = q.numCompletedSteps +"/"+ q.questInfo.totalSteps;
		}
		
		updateCoinsInfo(q);
		updatePCoinsInfo(q);
		updateExpInfo(q);
		updateItemInfo(q);
		
	}
	
	void updateCoinsInfo( Quest q )
	{
		if( q.containsRewardType("coins") )
		{
			// Amounts are truncated to int, so 12.7 shows as +12. The type strings must match
			// rewardType exactly, including case.
			coinText.text = "+"+ ((int)q.getRewardAmount("coins")).ToString();
		}
		coinIcon.SetActive( q.containsRewardType("coins") );
		coinText.gameObject.SetActive( q.containsRewardType("coins") ); 
		coinBgRen.material.mainTexture = q.containsRewardType("coins") ? enableBg : disableBg ;
	}	
	
	void updatePCoinsInfo( Quest q )
	{
		if( q.containsRewardType("pCoins") )
		{
			pcoinText.text = "+"+ ((int)q.getRewardAmount("pCoins")).ToString();
		}
		pcoinIcon.SetActive( q.containsRewardType("pCoins") );
		pcoinText.gameObject.SetActive( q.containsRewardType("pCoins") ); 
		pcoinBgRen.material.mainTexture = q.containsRewardType("pCoins") ? enableBg : disableBg ;
	}
	
	void updateExpInfo( Quest q )
	{
		if( q.containsRewardType("exp") )
		{
			expText.text = "+"+ ((int)q.getRewardAmount("exp")).ToString();
		}
		expIcon.SetActive( q.containsRewardType("exp") );
		expText.gameObject.SetActive( q.containsRewardType("exp") ); 
		expBgRen.material.mainTexture = q.containsRewardType("exp") ? enableBg : disableBg ;
	}
	
	void updateItemInfo( Quest q )
	{
		if( q.containsRewardType("item") )
		{
			giftText.text = "+"+ ((int)q.getRewardAmount("item")).ToString();
		}
		
		giftIcon.SetActive( q.containsRewardType("item") );
		giftText.gameObject.SetActive( q.containsRewardType("item") ); 
		
		giftBgRen.material.mainTexture = q.containsRewardType("item") ? enableBg : disableBg ;
		
		if(q.containsRewardType("item"))
		{
			// additionalInfo is the key into GameData.ItemGenericDataIDMaps. If no texture loads,
			// the icon keeps its previous texture.
			Texture tex = (Texture)Resources.Load(GameData.ItemGenericDataIDMaps[ q.getTargetReward("item").additionalInfo ].thumbnailPath);
			if(tex)
			{
				giftIconRen.material.mainTexture = tex;
			}
			else
			{
				Debug.Log("No item texture for quest: "+q.ID);
			}
		}
	}
	
	/* === */
}
