/*
 * Holds rewards that arrive while no GameController instance exists and hands them out later, one
 * per call. Three static queues are always filled and drained together, so the entries at the same
 * position form one reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RewardAsyncController : MonoBehaviour {

	public static Queue<string> _textRwdList = new Queue<string>();
	public static Queue<string> _textRwd2List = new Queue<string>();
	public static Queue<int> _valueRwdList = new Queue<int>();

	void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	public static void AddAsyncReward(int  value, string rewardText, string messageText)
	{
		_textRwdList.Enqueue(rewardText);
		_textRwd2List.Enqueue(messageText);
		_valueRwdList.Enqueue(value);
	}
	/// <summary>
	/// Each call shows and credits at most one reward, the oldest. It does nothing while
	/// GameController is missing or the queues are empty.
	/// </summary>
	public static void ShowLatestReward()
	{
		if(GameController.GetInstance() != null && _textRwdList.Count > 0 && _textRwdList.Count > 0
		   && _valueRwdList.Count > 0)
		{
			string rewardText = _textRwdList.Dequeue();
			string messageText = _textRwd2List.Dequeue();
			int quantity = _valueRwdList.Dequeue();
			GameController.ShowManagePanel(GameDialogPanelType.BonusNotice, rewardText, messageText);
			GameController.AddCoins(CurrencyType.PremiumCoin, quantity);
		}
	}
	public static bool DoWeHaveAsyncRewards()
	{
		// Only the text queue is checked, since AddAsyncReward keeps all three queues the same
		// length.
		return (_textRwdList.Count > 0);
	}

}
