/*
 * Turns game events into quest progress. Awake subscribes a handler to each static event and
 * OnDestroy removes the same set, so no handler outlives this object. Depending on the event, a
 * handler advances active quests in a category by a fixed sub-type, by a target ID, or by both.
 * Most add 1; offline earning adds the earned amount, and purchases add nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestCheckingManager : MonoBehaviour
{
	private static Dictionary<string, int> hd; //dictionary stand for handler
	
	void Awake()
	{
		addListeners();
	}

	void OnDestroy()
	{
		removeListeners();
	}

	void addListeners()
	{
		ProductSystem.OnFinishMakeProduct += onFinishMakeProduct;
		FurnishingSystem.OnFinishBuyItemQuest += onFinishBuyItemQuest;
		StaffManager.OnFinishHireStaff += onFinishHireStaff;
		StaffManager.OnWakeUpStaff += onWakeUpStaff;
		StaffManager.OnRecoveredStaff += onRecoveredStaff;
		GameController.OnFinishOfflineEarning += onFinishOfflineEarning;
		GameController.OnFinishLevelUp += onFinishLevelUp;
		GameController.OnFinishBuyInAppPurchase += onFinishBuyInAppPurchase;
		PhotoTakingAndUploadSystem.OnFinishSavePhoto += onFinishSavePhoto;
		InteractiveEventSystem.OnFinishInteractiveEvent += onFinishInteractiveEvent;
		CoinsReward.OnCollectCoins += onCollectCoins;
	}

	void removeListeners()
	{
		ProductSystem.OnFinishMakeProduct -= onFinishMakeProduct;
		FurnishingSystem.OnFinishBuyItemQuest -= onFinishBuyItemQuest;
		StaffManager.OnFinishHireStaff -= onFinishHireStaff;
		StaffManager.OnWakeUpStaff -= onWakeUpStaff;
		StaffManager.OnRecoveredStaff -= onRecoveredStaff;
		GameController.OnFinishOfflineEarning -= onFinishOfflineEarning;
		GameController.OnFinishLevelUp -= onFinishLevelUp;
		GameController.OnFinishBuyInAppPurchase -= onFinishBuyInAppPurchase;
		PhotoTakingAndUploadSystem.OnFinishSavePhoto -= onFinishSavePhoto;
		InteractiveEventSystem.OnFinishInteractiveEvent -= onFinishInteractiveEvent;
		CoinsReward.OnCollectCoins -= onCollectCoins;
	}

	void onCollectCoins(RewardType rt, bool saveStats, CurrencyType ct, int amount)
	{
		if (rt == RewardType.PressCoin)
			QuestSystem.AdvanceActiveQuestsProgress("Misc", "7", 1);
		else
			QuestSystem.AdvanceActiveQuestsProgress("Misc", "8", 1);
		
		
	}

	void onFinishInteractiveEvent(InteractiveEventData eventData, Vector3 pos)
	{
		QuestSystem.AdvanceActiveQuestsProgressWithTargetID("Misc", eventData.ID, 1);
	}

	void onFinishMakeProduct(string categoryIndex, string itemIndex)
	{
		// Target IDs are matched against the full item ID that GameData builds from the category
		// and item index.
		QuestSystem.AdvanceActiveQuestsProgressWithTargetID("Cooking", GameData.GetFullItemID(categoryIndex, itemIndex), 1);
	}

	void onFinishBuyItemQuest(string categoryIndex, string itemIndex)
	{
		QuestSystem.AdvanceActiveQuestsProgressWithTargetID("Buying", GameData.GetFullItemID(categoryIndex, itemIndex), 1);
	}
	
	void onFinishHireStaff(string staffID)
	{
		// One hire advances the generic staff sub-type 0 and also any quest targeting that staff
		// ID, so it can count toward two quests.
		QuestSystem.AdvanceActiveQuestsProgress("Staff", "0", 1);
		QuestSystem.AdvanceActiveQuestsProgressWithTargetID("Staff", staffID, 1);
	}
	
	void onWakeUpStaff(string staffID)
	{
		QuestSystem.AdvanceActiveQuestsProgress("Staff2", "0", 1);
		QuestSystem.AdvanceActiveQuestsProgressWithTargetID("Staff2", staffID, 1);	
	}
	
	void onRecoveredStaff(string staffID)
	{
		QuestSystem.AdvanceActiveQuestsProgress("Staff3", "0", 1);
		QuestSystem.AdvanceActiveQuestsProgressWithTargetID("Staff3", staffID, 1);
	}
	
	void onFinishOfflineEarning(int amount)
	{
		// Adds the earned amount rather than 1, so this goal tracks coins earned offline.
		QuestSystem.AdvanceActiveQuestsProgress("Goal", "0", amount);
	}
	
	void onFinishLevelUp(int newLV)
	{
		QuestSystem.AdvanceActiveQuestsProgress("Goal", "1", 1);
	}

	void onFinishBuyInAppPurchase(string package)
	{
	}

	void onFinishSavePhoto()
	{
		QuestSystem.AdvanceActiveQuestsProgress("Misc", "0", 1);
	}
	
	
	//not used yet, categoryIndex = subType
	string getProductRelatedQuestSubType(string categoryIndex)
	{
		switch (categoryIndex)
		{
			case "Stove_Breakfast":
			case "Stove_Lunch":
			case "Stove_Dinner":
			case "Stove_Dessert":
				return "0";
			case "Oven_Breakfast":
			case "Oven_Lunch":
			case "Oven_Dinner":
			case "Oven_Dessert":
				return "2";
			case "Grill_Breakfast":
			case "Grill_Lunch":
			case "Grill_Dinner":
			case "Grill_Dessert":
				return "1";
			default:
				return string.Empty;
		}
	}
}
