using UnityEngine;

/// <summary>
/// On the level-up dialog's panel: the new level, its coin and premium-coin gifts and the number of
/// product-creator slots the player now owns.
/// </summary>
public class LevelUpDialogController : MonoBehaviour {

	public TextMesh tm_level;
	public TextMesh tm_coins;
	public TextMesh tm_premiumCoins;
	public TextMesh tm_productCreatorSlot;

	public void initLevelUpDialog(int lv, int coins, int premiumCoins) {
		tm_level.text = Language.Get("LEVEL") + " " + lv;
		tm_coins.text = "+" + coins + " " + Language.Get("COINS");
		tm_premiumCoins.text = "+" + premiumCoins + " " + Language.Get(CurrentPlatformSetting.premiumPointNameID);
		tm_coins.gameObject.SetActive(coins > 0);
		tm_premiumCoins.gameObject.SetActive(premiumCoins > 0);
		tm_productCreatorSlot.text = GameData.CurrentPlayerData.ownProductCreatorSlot.ToString();
	}
}
