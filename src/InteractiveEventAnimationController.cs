using System.Collections;
using UnityEngine;

/// <summary>
/// On an interactive event's model: it idles until tapped, then plays its active animation, and
/// after finishDelay the event is finished (its gift is paid through InteractiveEventSystem), the
/// camera goes back and the model and its arrow go.
/// </summary>
public class InteractiveEventAnimationController : MonoBehaviour {

	public GameObject arrowPrefab;
	public Animation animationEvent;
	public float finishDelay = 1f;

	private InteractiveEventData _eventData;
	private bool _isActived = false;

	void Awake() {
		if (animationEvent == null) {
			animationEvent = GetComponentInChildren<Animation>();
		}
	}

	public void passRef(InteractiveEventData ied) {
		_eventData = ied;
		playAnimation(ied.idleAnimation);
	}

	void FingerBegin(FingerTouch fingerTouch) {
		activate();
	}

	public void activate() {
		if (_isActived || _eventData == null) {
			return;
		}
		_isActived = true;

		if (arrowPrefab) {
			Destroy(arrowPrefab);
		}
		playAnimation(_eventData.activeAnimation);
		InteractiveEventSystem.ActivedEvent();
		StartCoroutine(finishEvent());
	}

	IEnumerator finishEvent() {
		yield return new WaitForSeconds(finishDelay);
		InteractiveEventSystem.FinishEvent(_eventData, transform.position);
		InteractiveEventSystem.moveCamBack();
		Destroy(gameObject);
	}

	void playAnimation(string name) {
		if (animationEvent && !string.IsNullOrEmpty(name)) {
			animationEvent.CrossFade(name);
		}
	}
}
