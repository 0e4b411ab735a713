using UnityEngine;

/// <summary>
/// While active, draws the coins lying within radius towards itself at speed; the reward magnet's
/// trigger collects them when they reach it.
/// </summary>
public class Magnetic : MonoBehaviour {

	public float radius = 20f;
	public float speed = 6f;

	private bool _isActive;

	public void activate(bool b) {
		_isActive = b;
	}

	void Update() {
		if (!_isActive) {
			return;
		}
		Vector3 center = transform.position;
		foreach (CoinsReward coin in FindObjectsOfType<CoinsReward>()) {
			Vector3 toCenter = center - coin.transform.position;
			if (toCenter.sqrMagnitude <= radius * radius) {
				coin.transform.position = Vector3.MoveTowards(coin.transform.position, center, speed * Time.deltaTime);
			}
		}
	}
}
