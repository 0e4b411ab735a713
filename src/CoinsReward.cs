using System;
using UnityEngine;

/// <summary>
/// A coin lying in the store. A tap, or the reward magnet, collects it: the host is paid its amount
/// through GameController (a visitor's pickups are kept for later), OnCollectCoins is raised and the
/// coin goes.
/// </summary>
public class CoinsReward : MonoBehaviour {

	public static event Action<RewardType, bool, CurrencyType, int> OnCollectCoins;

	public RewardType rewardType;
	public CurrencyType currencyType = CurrencyType.BasicCoin;
	public int amount;

	private bool _saveAction = true;
	private bool _isCollected = false;

	public void init(RewardType rt, CurrencyType ct, int amount) {
		rewardType = rt;
		currencyType = ct;
		this.amount = amount;
	}

	/// <summary>
	/// Whether collecting saves the player data and statistics at once; the magnet collects many
	/// coins unsaved and saves when it stops.
	/// </summary>
	public void setSaveAction(bool saveAction) {
		_saveAction = saveAction;
	}

	void FingerBegin(FingerTouch fingerTouch) {
		applyReward();
	}

	public void applyReward() {
		if (_isCollected) {
			return;
		}
		_isCollected = true;

		if (GameData.IsHostPlayer) {
			GameController.AddCoins(currencyType, amount, _saveAction);
		}
		else {
			GameController.PickUpNeighbourCoin(currencyType, amount);
		}

		if (currencyType == CurrencyType.PremiumCoin) {
			RecieveAndSpendCoinEffController.CreateGainPremiumCoinsEff(transform.position, amount);
		}
		else {
			RecieveAndSpendCoinEffController.CreateGainCoinsEff(transform.position, amount);
		}

		if (OnCollectCoins != null) {
			OnCollectCoins(rewardType, _saveAction, currencyType, amount);
		}

		Destroy(gameObject);
	}
}
