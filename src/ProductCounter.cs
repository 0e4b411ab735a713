using UnityEngine;

/// <summary>
/// A counter (an item of the product counters' category) stocked with the dishes of one product at
/// a time. productPool is null while it is empty, else the product shown and the dishes left. Staff
/// take one dish at a time; offline sales lower the quantity directly.
/// </summary>
public class ProductCounter : ActionFacility {

	[HideInInspector]
	public ProductPool productPool;

	/// <summary>
	/// Where staff stand to take a dish; the cell in front of the counter when not set.
	/// </summary>
	public StayPoint stayPoint;
	/// <summary>
	/// Where the product shown sits; the counter itself when not set.
	/// </summary>
	public Transform productPoint;
	public int lowInStockQuantity = 2;

	private int _shownQuantity = -1;

	public void Start() {
		base.Start();
		actionSelectableItem.setNormalNoteShowable(true);
		actionSelectableItem.OnSetSelected += onSetSelected;
		updateNote();
	}

	void OnDestroy() {
		if (actionSelectableItem) {
			actionSelectableItem.OnSetSelected -= onSetSelected;
		}
	}

	void onSetSelected(bool selected) {
		if (selected) {
			ProductCreator.finishTutor(4);
		}
	}

	void Update() {
		if (productPool != null && productPool.quantity <= 0) {
			clearPool();
		}
		int quantity = productPool != null ? productPool.quantity : 0;
		if (quantity != _shownQuantity) {
			updateNote();
		}
	}

	/// <summary>
	/// The Store's call after the props are made, for the saved stock of this counter.
	/// </summary>
	public void restorePool(ProductPoolData d) {
		if (productPool != null || d.quantity <= 0) {
			return;
		}
		addProducts(Product.Create(d.categoryIndex, d.itemIndex), d.quantity);
	}

	public bool canTake(Product p) {
		return productPool == null || isSameProduct(p);
	}

	bool isSameProduct(Product p) {
		return productPool != null && productPool.product != null
			&& productPool.product.productLifeCycleCategoryIndex == p.productLifeCycleCategoryIndex
			&& productPool.product.productLifeCycleItemIndex == p.productLifeCycleItemIndex;
	}

	/// <summary>
	/// Stocks quantity dishes of p's product; p becomes the product shown, or goes when the same
	/// product is already shown.
	/// </summary>
	public void addProducts(Product p, int quantity) {
		if (isSameProduct(p)) {
			productPool.quantity += quantity;
			p.destroy();
		}
		else {
			clearPool();
			productPool = new ProductPool();
			productPool.product = p;
			productPool.quantity = quantity;
			Transform t = p.getTransform();
			t.parent = productPoint != null ? productPoint : transform;
			t.localPosition = Vector3.zero;
			t.localEulerAngles = Vector3.zero;
		}
		updateNote();
	}

	/// <summary>
	/// A dish for a staff member to carry, or null when none is left.
	/// </summary>
	public Product takeProduct() {
		if (productPool == null || productPool.quantity <= 0 || productPool.product == null) {
			return null;
		}
		Product p = Product.Create(productPool.product.productLifeCycleCategoryIndex, productPool.product.productLifeCycleItemIndex);
		p.getTransform().position = productPool.product.getTransform().position;
		productPool.quantity--;
		if (productPool.quantity <= 0) {
			clearPool();
		}
		else if (productPool.quantity <= lowInStockQuantity) {
			TutorSystem.ShowGameTips(TipsType.ProductLowInStock);
		}
		GameController.SaveProductPools();
		updateNote();
		return p;
	}

	/// <summary>
	/// A dish a staff member could not hand over comes back, when the counter still takes its
	/// product.
	/// </summary>
	public bool putBackProduct(Product p) {
		if (!canTake(p)) {
			return false;
		}
		addProducts(p, 1);
		GameController.SaveProductPools();
		return true;
	}

	void clearPool() {
		if (productPool != null && productPool.product != null) {
			productPool.product.destroy();
		}
		productPool = null;
	}

	/// <summary>
	/// The note shows the product and the dishes left.
	/// </summary>
	public void updateNote() {
		_shownQuantity = productPool != null ? productPool.quantity : 0;
		if (!actionSelectableItem || facilityData == null) {
			return;
		}
		ItemData itemData = productPool != null && productPool.product != null ? productPool.product.GetComponent<ItemData>() : null;
		actionSelectableItem.setText(0, itemData != null ? Language.Get(itemData.name, "Product") + " x" + productPool.quantity : Language.Get(facilityData.name, "Furniture"));
	}
}
