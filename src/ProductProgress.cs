using UnityEngine;

/// <summary>
/// The progress display over a product creator: the cooking's progress in percent while it cooks,
/// and p_progressEffect while its dish waits for a free counter.
/// </summary>
public class ProductProgress : MonoBehaviour {

	public Transform p_progressEffect;
	public TextMesh tm_progress;

	public void show(ProductLifeCycle plc) {
		if (tm_progress) {
			tm_progress.text = plc != null && plc.state == ProductLifeCycleState.InProgress ? Mathf.FloorToInt(plc.getProgress() * 100) + "%" : string.Empty;
		}
		if (p_progressEffect) {
			bool waiting = plc != null && plc.state == ProductLifeCycleState.Waiting;
			if (p_progressEffect.gameObject.activeSelf != waiting) {
				p_progressEffect.gameObject.SetActive(waiting);
			}
		}
	}
}
