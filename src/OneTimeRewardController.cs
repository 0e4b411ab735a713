/*
 * Holds rewards that are tied to a time window and grants them. For each stored reward whose start
 * time has passed, GiveTimedRewards grants the full amount inside the window, or the amount scaled
 * by expiryRewardRatio after the window ends. AwardLatestReward only pays when the numeric index
 * exceeds the highest one already received, and it records and saves that index before paying.
 * Coins and the message go only to players who have logged in more than once.
 */
using UnityEngine;
using System;

public class TimedReward
{
	public string index; //need to provide for regular login reward (login_gift) index increases regularly and need a back reference
	public CurrencyType currencyType;
	public int amount;
	public string msg;//congradulations msg while in time
	public string msg_expiry;//congradulations msg while expired
	public DateTime rewardStartTime;
	public DateTime rewardEndTime;
	/// <summary>
	/// At 0 or below nothing is given after the window ends; an amount of 100 with a ratio of 0.25
	/// gives 25.
	/// </summary>
	public float expiryRewardRatio;//expiryGiftRatio while out of rewardEndTime

	public TimedReward()
	{

	}

	public TimedReward(string index,CurrencyType currencyType, int amount, string msg, string msg_expiry , DateTime rewardStartTime, DateTime rewardEndTime, float expiryRewardRatio)
	{
		this.index = index;
		this.currencyType = currencyType;
		this.amount = amount;
		this.msg = msg;
		this.msg_expiry = msg_expiry;
		this.rewardStartTime = rewardStartTime;
		this.rewardEndTime = rewardEndTime;
		this.expiryRewardRatio = expiryRewardRatio;
	}
}

public class OneTimeRewardController
{
	public static void AwardLatestReward(string index, CurrencyType ct, int amount, string msg)
	{	
		if(GameData.GameStatisticsDatas != null){
			int iindex = 0;
			
			// An index that isn't an integer never grants anything.
			if (int.TryParse(index,out iindex)){
				// Only the highest index is stored, so each index pays at most once. Any lower
				// index is skipped once a higher one has been received, even earlier in the same
				// loop.
				if(iindex > GameData.GameStatisticsDatas.receivedOneTimeRewardIndex){
					GameData.GameStatisticsDatas.receivedOneTimeRewardIndex = int.Parse(index);
					GameData.SaveGameStatisticsData();
					Debug.Log(GameData.GameStatisticsDatas.numOfLoggedIn);
					//not show promotion to new installed users
					if(GameData.GameStatisticsDatas.numOfLoggedIn>1){
						GameController.AddCoins(ct,amount);
						GameController.ShowManagePanel(GameDialogPanelType.MsgDialog, msg);
					}
				}
			}
		}
	}

	public static void GiveTimedRewards()
	{
		if (GameData.TimedRewardDatas != null)
		{
			//check if in reward time, out of time give expiry reward
			foreach (TimedReward tr in GameData.TimedRewardDatas)
			{
				if (TimeManager.GetCurrentDateTime() >= tr.rewardStartTime)
				{
					if (TimeManager.GetCurrentDateTime() <= tr.rewardEndTime)
					{
						Debug.Log("in time get reward");
						AwardLatestReward(tr.index, tr.currencyType, (int)tr.amount, tr.msg);
					}else if(tr.expiryRewardRatio>0){
						Debug.Log("out of time get expiry reward");
						AwardLatestReward(tr.index, tr.currencyType, (int)Mathf.Round((float)tr.amount*tr.expiryRewardRatio), tr.msg_expiry);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Saves straight away, so the new reward persists even before GiveTimedRewards runs.
	/// </summary>
	public static void AddTimedReward(TimedReward reward)
	{
		Debug.Log("*************************one time reward controller add time reward***********************");
		GameData.TimedRewardDatas.Add(reward);
		GameData.SaveTimedRewardData();
	}
}
