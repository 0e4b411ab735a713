using UnityEngine;
using System.Collections;

/// <summary>
/// Sends customers to the store at the rate its popularity (and any VIP effect) gives. While locked
/// (design mode) the routine keeps running but sends nobody.
/// </summary>
public class CustomerGenerator : MonoBehaviour {

	public Store store;
	public float firstCustomerDelay = 1;

	private bool _isLocked;

	public void setLockState(bool isLocked) {
		_isLocked = isLocked;
	}

	public void startGenerateRoutine() {
		stopGenerateRoutine();
		StartCoroutine("generate");
	}

	/// <summary>
	/// Started by name so that it can be stopped by name.
	/// </summary>
	public void stopGenerateRoutine() {
		StopCoroutine("generate");
	}

	IEnumerator generate() {
		yield return new WaitForSeconds(firstCustomerDelay);
		while (true) {
			float perMin = store.getCustomerGenerationPerMin(store.storeData.popularity) * store.customerGenerationFreqMultiplier;
			if (perMin > 0 && !_isLocked) {
				store.tryAddCustomer();
			}
			// With no customers due, the rate is looked at again every second.
			yield return new WaitForSeconds(perMin > 0 ? 60f / perMin : 1f);
		}
	}
}
