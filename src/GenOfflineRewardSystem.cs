using System;
using UnityEngine;

/// <summary>
/// Scatters pickups over the store floor once the store runs, and again when the app comes back:
/// one offline pickup for each genIntervalSec the host was away (up to maxNumRewards), or, in a
/// neighbour's store, neighbour pickups for the time since the last visit. Premium coin gifts are
/// dropped the same way.
/// </summary>
public class GenOfflineRewardSystem : MonoBehaviour {

	public static bool DidGenNeighbourRewards = false;
	public static DateTime GenNeighbourRewardsTime;

	public static event Action<int> OnOfflineRewardsCreated;

	public Transform container;
	public float genIntervalSec = 600f;
	public int maxNumRewards = 10;
	public float neighbourGenIntervalSec = 1800f;
	public int maxNumNeighbourRewards = 5;

	private static GenOfflineRewardSystem _Instance;
	private bool _isGenerated = false;

	void Awake() {
		_Instance = this;
	}

	void OnDestroy() {
		if (_Instance == this) {
			_Instance = null;
		}
	}

	void Update() {
		if (!_isGenerated && Store.CurrentStore != null && Store.CurrentStore.state == StoreState.Running) {
			_isGenerated = true;
			genRewards();
		}
	}

	void OnApplicationPause(bool paused) {
		if (!paused && _isGenerated) {
			genRewards();
		}
	}

	void genRewards() {
		if (GameData.PickableDatas == null) {
			return;
		}
		DateTime now = TimeManager.GetCurrentDateTime();
		if (GameData.IsHostPlayer) {
			int num = Mathf.Min(maxNumRewards, (int)((now - GameData.PickableDatas.lastTimeGenPickableItem).TotalSeconds / genIntervalSec));
			if (num <= 0) {
				return;
			}
			for (int i = 0; i < num; i++) {
				CoinsRewardCreator.CreateRewardCoin(getRandomFloorPosition(), RewardType.Offline, container);
			}
			GameData.PickableDatas.lastTimeGenPickableItem = now;
			GameData.SavePickableData();
			if (OnOfflineRewardsCreated != null) {
				OnOfflineRewardsCreated(num);
			}
		}
		else {
			int num = Mathf.Min(maxNumNeighbourRewards, (int)((now - GameData.PickableDatas.lastTimeVisitNeighbour).TotalSeconds / neighbourGenIntervalSec));
			if (num <= 0) {
				return;
			}
			for (int i = 0; i < num; i++) {
				CoinsRewardCreator.CreateRewardCoin(getRandomFloorPosition(), RewardType.Offline, container);
			}
			DidGenNeighbourRewards = true;
			GenNeighbourRewardsTime = now;
		}
	}

	/// <summary>
	/// Drops amount premium coins as one pickup on the store floor.
	/// </summary>
	public static void GenPremiumCoin(int amount) {
		if (amount <= 0) {
			return;
		}
		// Without a coin to pick up, the gift is paid at once rather than lost.
		if (CoinsRewardCreator.CreateReward(getRandomFloorPosition(), RewardType.Offline, CurrencyType.PremiumCoin, amount, _Instance != null ? _Instance.container : null) == null) {
			GameController.AddCoins(CurrencyType.PremiumCoin, amount);
		}
	}

	/// <summary>
	/// The centre of a random floor cell away from the walls, a free one (no furniture footprint,
	/// nothing in front of it from the main camera) when one turns up in a few tries.
	/// </summary>
	static Vector3 getRandomFloorPosition() {
		Store s = Store.CurrentStore;
		if (s == null || s.storeData == null) {
			return Vector3.zero;
		}
		Vector3 pos = Vector3.zero;
		for (int i = 0; i < 20; i++) {
			int col = UnityEngine.Random.Range(1, Mathf.Max(2, s.storeData.numCols));
			int row = UnityEngine.Random.Range(1, Mathf.Max(2, s.storeData.numRow));
			pos = new Vector3((col + 0.5f) * Store.GridSize, 0, (row + 0.5f) * Store.GridSize);
			if (isFree(pos)) {
				break;
			}
		}
		return pos;
	}

	static bool isFree(Vector3 pos) {
		foreach (Collider c in Physics.OverlapSphere(pos, Store.GridSize * 0.3f)) {
			if (c.GetComponent<FootprintComponent>()) {
				return false;
			}
		}
		Camera cam = Camera.main;
		RaycastHit hit;
		if (cam && Physics.Raycast(cam.ScreenPointToRay(cam.WorldToScreenPoint(pos)), out hit)) {
			return (hit.point - pos).sqrMagnitude < Store.GridSize * Store.GridSize * 0.25f;
		}
		return true;
	}
}
