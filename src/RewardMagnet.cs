using UnityEngine;
using System.Collections;

/// <summary>
/// A collector that starts hidden at zero scale. When activated, it scales up to full size over
/// half a second and turns its Magnetic on. Any collider that enters on a masked layer has its
/// CoinsReward applied without saving. Deactivating scales it back to zero and disables its
/// GameObject when the tween completes.
/// </summary>
public class RewardMagnet : MonoBehaviour {

	public Magnetic magnetic;
	public LayerMask layers;

	// Use this for initialization
	void Start(){
		transform.localScale = Vector3.zero;
		magnetic.activate(false);
	}

	private void OnTriggerEnter(Collider c){
		// Bit test against the mask. Layer 8 gives 1 << 8 = 256, which passes only if bit 256 is
		// set in layers.
		if((layers.value & (1 << c.gameObject.layer)) > 0){

			CoinsReward coinsReward = c.GetComponent<CoinsReward>();

			// The reward is applied without its own save. MagneticHelper saves once when the
			// magnet switches off.
			coinsReward.setSaveAction(false);
			coinsReward.applyReward();
		}
	}

	public void activate(bool b){
		Hashtable ht = null;
		if (b){
			// It is reactivated and reset to zero scale first, so each activation grows from
			// nothing.
			gameObject.SetActive(true);
			transform.localScale = Vector3.zero;
			ht = iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.5f);
		}
		else {
			ht = iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "onScaleDownCompleted");
		}

		iTween.ScaleTo(gameObject, ht);

		magnetic.activate(b);
	}

	private void onScaleDownCompleted(){
		gameObject.SetActive(false);
	}
}
