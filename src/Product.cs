using UnityEngine;

/// <summary>
/// One dish: shown on a product creator while it cooks and on a counter while it is stocked,
/// carried by staff and put on a customer's table. The indexes name its product data.
/// </summary>
public class Product : MonoBehaviour, TablePlaceable {

	public string productLifeCycleCategoryIndex;
	public string productLifeCycleItemIndex;

	/// <summary>
	/// Makes the product's model ("prefabs/" + its generic item data's assetPath) with its ItemData;
	/// a product without a model gets an empty object.
	/// </summary>
	public static Product Create(string categoryIndex, string itemIndex) {
		ItemGenericData igd = GameData.GetItemGenericData(categoryIndex, itemIndex);
		GameObject prefab = igd != null ? Resources.Load("prefabs/" + igd.assetPath) as GameObject : null;
		GameObject go = prefab != null ? Instantiate(prefab) as GameObject : new GameObject();
		go.name = "product_" + GameData.GetFullItemID(categoryIndex, itemIndex);
		GameController.AddItemData(go, categoryIndex, itemIndex);

		Product p = go.GetComponent<Product>();
		if (p == null) {
			p = go.AddComponent<Product>();
		}
		p.productLifeCycleCategoryIndex = categoryIndex;
		p.productLifeCycleItemIndex = itemIndex;
		return p;
	}

	public Transform getTransform() {
		return transform;
	}

	public void destroy() {
		Destroy(gameObject);
	}
}
