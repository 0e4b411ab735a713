/*
 * Serializable record of per-player counters and one-time flags. GameView reads and sets the
 * sister-game conversion flags and saves them through GameData.
 */
using System;
public class GameStatistics
{

	public int numOfGetBonus;
	public int numOfLoggedIn;						//登录次数（不是day count）
	public int numCustomersServed;					//服务的顾客数量
	public int numDishesCooked;						//菜肴制作数量
	public int maxSpreeCustomersLeaveDueToNotEnoughSeatsInThisSession;
	public int maxSpreeCustomersLeaveDueToNotEnoughStaffsInThisSession;

	public bool shouldCheckSisterGameSaveConvertion = true;

	public SerializableDictionary<string,bool> isAskedForRate = new SerializableDictionary<string,bool>();

	public int numOfPickBonus;
	public int numOfPickOfflineBonus;

	public bool isSisterGameSaveConverted;
	public bool didSisterGameSaveConvertAlertAppear;

	public int receivedOneTimeRewardIndex;

	public bool getLoginFBGetReward = false;
	public bool isOpendLoginFBDialog = false;
	
	public int lastNumLikeds;

	public int loginTimes;

	public DateTime nextDisplayAskForReviewTime;
}
