using UnityEngine;

/// <summary>
/// Shows an exp star rising where exp was gained.
/// </summary>
public class RewardStarCreator {

	public static string PrefabPath = "prefabs/visual/rewardStar";
	public static float RiseHeight = 1f, LifeTime = 1f;

	public static void CreateRewardStar(Vector3 pos) {
		GameObject prefab = Resources.Load(PrefabPath) as GameObject;
		if (prefab == null) {
			return;
		}
		GameObject go = Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		iTween.MoveTo(go, iTween.Hash("y", pos.y + RiseHeight, "time", LifeTime));
		Object.Destroy(go, LifeTime);
	}
}
