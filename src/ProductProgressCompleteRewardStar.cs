using System;
using UnityEngine;

/// <summary>
/// The star that rises from a product creator when a cooking passes one of its interactive
/// progress steps. Its init raises OnExperienceRewardStarInited, which pays that step's share of
/// the product's exp.
/// </summary>
public class ProductProgressCompleteRewardStar : MonoBehaviour {

	public static event Action<ProductLifeCycle> OnExperienceRewardStarInited;

	public static string PrefabPath = "prefabs/visual/productRewardStar";

	public float riseHeight = 1f, lifeTime = 1f;

	/// <summary>
	/// Nothing for a cooking whose product has no data.
	/// </summary>
	public static void Create(ProductLifeCycle plc, Vector3 pos) {
		ItemData itemData = plc.getItemData();
		if (itemData == null || ProductSystem.GetProductGenericData(itemData.categoryIndex, itemData.itemIndex) == null) {
			return;
		}
		GameObject prefab = Resources.Load(PrefabPath) as GameObject;
		GameObject go = prefab != null ? Instantiate(prefab) as GameObject : new GameObject("productRewardStar");
		ProductProgressCompleteRewardStar star = go.GetComponent<ProductProgressCompleteRewardStar>();
		if (star == null) {
			star = go.AddComponent<ProductProgressCompleteRewardStar>();
		}
		go.transform.position = pos;
		star.init(plc);
	}

	public void init(ProductLifeCycle plc) {
		iTween.MoveTo(gameObject, iTween.Hash("y", transform.position.y + riseHeight, "time", lifeTime));
		Destroy(gameObject, lifeTime);

		if (OnExperienceRewardStarInited != null) {
			OnExperienceRewardStarInited(plc);
		}
		ProductCreator.finishTutor(2);
	}
}
