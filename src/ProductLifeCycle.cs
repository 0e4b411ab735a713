using System;
using UnityEngine;

/// <summary>
/// One product being prepared on a product creator. InProgress while it cooks: its dish shows on
/// the creator and a reward star comes at each interactive progress step (at k/n of the time for n
/// steps), the last one when it is Prepared at completePreparationDateTime. A prepared dish goes to
/// a counter that is empty or holds the same product; with none free it is Waiting for one, and once
/// on a counter it is Served and the creator is free again.
/// </summary>
public class ProductLifeCycle {

	public ProductLifeCycleState state;
	public DateTime completePreparationDateTime;

	private ProductCreator _creator;
	private Product _product;
	private int _numInteractiveProgress;
	private int _numProgressDone;
	private float _preparationSec;

	public ProductLifeCycle(ProductCreator creator, string categoryIndex, string itemIndex, ProductLifeCycleState s, DateTime completeDateTime, int numInteractiveProgress) {
		_creator = creator;
		state = s;
		completePreparationDateTime = completeDateTime;
		_numInteractiveProgress = Mathf.Max(1, numInteractiveProgress);

		ProductGenericData pgd = ProductSystem.GetProductGenericData(categoryIndex, itemIndex);
		_preparationSec = pgd != null ? Mathf.Max(1, pgd.preparationSec) : 1;

		_product = Product.Create(categoryIndex, itemIndex);
		Transform t = _product.getTransform();
		t.parent = creator.productPoint != null ? creator.productPoint : creator.transform;
		t.localPosition = Vector3.zero;

		// Steps already passed (a cooking restored from the save) give no star again.
		_numProgressDone = Mathf.Min(_numInteractiveProgress - 1, Mathf.FloorToInt(getProgress() * _numInteractiveProgress));
	}

	public ItemData getItemData() {
		return _product != null ? _product.GetComponent<ItemData>() : null;
	}

	public int getNumInteractiveProgress() {
		return _numInteractiveProgress;
	}

	/// <summary>
	/// From 0 when started to 1 when prepared.
	/// </summary>
	public float getProgress() {
		if (state != ProductLifeCycleState.InProgress) {
			return 1;
		}
		return Mathf.Clamp01(1 - TimeManager.GetRemainingTime(completePreparationDateTime) / _preparationSec);
	}

	/// <summary>
	/// Run every frame by the creator.
	/// </summary>
	public void update() {
		switch (state) {
		case ProductLifeCycleState.InProgress:
			float progress = getProgress();
			while (_numProgressDone < _numInteractiveProgress - 1 && progress * _numInteractiveProgress >= _numProgressDone + 1) {
				_numProgressDone++;
				ProductProgressCompleteRewardStar.Create(this, _creator.transform.position);
			}
			if (progress >= 1) {
				_numProgressDone = _numInteractiveProgress;
				state = ProductLifeCycleState.Prepared;
				ProductProgressCompleteRewardStar.Create(this, _creator.transform.position);
				ProductSystem.FinishMakeProduct(_product.productLifeCycleCategoryIndex, _product.productLifeCycleItemIndex);
				GameController.SaveProductLifeCycles();
			}
			break;
		case ProductLifeCycleState.Prepared:
		case ProductLifeCycleState.Waiting:
			serve();
			break;
		}
	}

	/// <summary>
	/// Puts the dishes on a counter holding the same product, else on an empty one.
	/// </summary>
	void serve() {
		Store s = Store.CurrentStore;
		ProductCounter target = null;
		if (s != null) {
			foreach (ProductCounter pc in s.productCounters) {
				if (pc && pc.canTake(_product)) {
					if (pc.productPool != null) {
						target = pc;
						break;
					}
					if (target == null) {
						target = pc;
					}
				}
			}
		}

		if (target == null) {
			state = ProductLifeCycleState.Waiting;
			return;
		}

		ProductGenericData pgd = ProductSystem.GetProductGenericData(_product.productLifeCycleCategoryIndex, _product.productLifeCycleItemIndex);
		int quantity = Mathf.Max(1, Mathf.RoundToInt((pgd != null ? pgd.quantity : 1) * s.productPoolQuantityMultiplier));
		target.addProducts(_product, quantity);
		_product = null;
		state = ProductLifeCycleState.Served;
		_creator.onLifeCycleServed();
		ProductCreator.finishTutor(3);
		GameController.SaveProductLifeCycles();
		GameController.SaveProductPools();
	}

	/// <summary>
	/// The cooking is given up (its creator is taken away): its dish goes with it.
	/// </summary>
	public void destroy() {
		if (_product != null) {
			_product.destroy();
		}
		state = ProductLifeCycleState.Voided;
	}
}
