using UnityEngine;

/// <summary>
/// One ability of a staff card: the current value as a bar of maxValue steps and, when shown, the
/// next level's value behind it.
/// </summary>
public class StaffAbilityBar : MonoBehaviour {

	public Transform currentBar;
	public Transform nextBar;
	public TextMesh tm_value;
	public float maxValue = 10f;

	public void initBar(int current, int next) {
		initBar(current, next, true);
	}

	public void initBar(int current, int next, bool showNext) {
		currentBar.localScale = new Vector3(Mathf.Clamp01(current / maxValue), 1f, 1f);
		nextBar.localScale = new Vector3(Mathf.Clamp01(next / maxValue), 1f, 1f);
		nextBar.gameObject.SetActive(showNext && next > current);
		tm_value.text = (showNext && next > current) ? current + " > " + next : current.ToString();
	}
}
