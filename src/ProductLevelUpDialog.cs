using UnityEngine;

/// <summary>
/// On the product level-up dialog's panel: the product's name and icon with what one dish now
/// gives (exp and coins).
/// </summary>
public class ProductLevelUpDialog : MonoBehaviour {

	public TextMesh tm_productName;
	public TextMesh tm_exp;
	public TextMesh tm_coins;
	public Renderer r_icon;

	public void initProductLevel(string categoryIndex, string itemIndex) {
		ItemGenericData igd = GameData.GetItemGenericData(categoryIndex, itemIndex);
		if (igd != null) {
			tm_productName.text = igd.getLocalizedName("Product");
			r_icon.material.mainTexture = (Texture)Resources.Load(igd.thumbnailPath);
		}

		ProductGenericData pgd = ProductSystem.GetProductGenericData(categoryIndex, itemIndex);
		if (pgd != null) {
			tm_exp.text = "+" + pgd.expGained;
			tm_coins.text = "+" + (int)pgd.coinsEarnedPerDish + " " + Language.Get("COINS");
		}
	}
}
