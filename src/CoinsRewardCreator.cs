using System;
using UnityEngine;

/// <summary>
/// Drops coins to pick up: online coins (a bonus from paying customers), offline pickups (left
/// while the player was away, shown as trash) and premium coins. Coins are worth their base
/// amount times the player's level.
/// </summary>
public class CoinsRewardCreator {

	public static event Action OnCreateOnlineCoins;

	public static string OnlineCoinPath = "prefabs/rewards/coin_online";
	public static string OfflineCoinPath = "prefabs/rewards/coin_offline";
	public static string PremiumCoinPath = "prefabs/rewards/coin_premium";

	public static int OnlineCoinsPerLevel = 5;
	public static int OfflineCoinsPerLevel = 3;

	public static void CreateRewardCoin(Vector3 pos, RewardType rt, Transform parent) {
		int perLevel = rt == RewardType.Online ? OnlineCoinsPerLevel : OfflineCoinsPerLevel;
		CoinsReward coin = CreateReward(pos, rt, CurrencyType.BasicCoin, perLevel * Mathf.Max(1, GameData.CurrentPlayerData.playerLevel), parent);
		if (coin != null && rt == RewardType.Online && OnCreateOnlineCoins != null) {
			OnCreateOnlineCoins();
		}
	}

	/// <summary>
	/// Null when the coin's prefab cannot be loaded.
	/// </summary>
	public static CoinsReward CreateReward(Vector3 pos, RewardType rt, CurrencyType ct, int amount, Transform parent) {
		string path = ct == CurrencyType.PremiumCoin ? PremiumCoinPath : (rt == RewardType.Online ? OnlineCoinPath : OfflineCoinPath);
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null) {
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		go.name = System.IO.Path.GetFileName(path);
		if (parent != null) {
			go.transform.parent = parent;
		}
		CoinsReward coin = go.GetComponent<CoinsReward>();
		if (coin == null) {
			coin = go.AddComponent<CoinsReward>();
		}
		coin.init(rt, ct, amount);
		return coin;
	}
}
