using UnityEngine;

/// <summary>
/// Shows "+amount" rising where coins or premium coins were gained; the effect's TextMesh (in the
/// prefab's children) carries the text.
/// </summary>
public class RecieveAndSpendCoinEffController {

	public static string GainCoinsEffPath = "prefabs/visual/eff_gainCoins";
	public static string GainPremiumCoinsEffPath = "prefabs/visual/eff_gainPremiumCoins";
	public static float RiseHeight = 1.5f, LifeTime = 1.2f;

	public static void CreateGainCoinsEff(Vector3 pos, int amount) {
		createEff(GainCoinsEffPath, pos, "+" + amount);
	}

	public static void CreateGainPremiumCoinsEff(Vector3 pos, int amount) {
		createEff(GainPremiumCoinsEffPath, pos, "+" + amount);
	}

	static void createEff(string path, Vector3 pos, string text) {
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null) {
			return;
		}
		GameObject go = Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		TextMesh tm = go.GetComponentInChildren<TextMesh>();
		if (tm) {
			tm.text = text;
		}
		iTween.MoveTo(go, iTween.Hash("y", pos.y + RiseHeight, "time", LifeTime));
		Object.Destroy(go, LifeTime);
	}
}
