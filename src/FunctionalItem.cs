using UnityEngine;
using System.Collections;

/// <summary>
/// Base for items that register by type with FunctionalItemManager for as long as they exist.
/// activate runs only from Ready. It switches to InActivation, calls the overridable
/// activateAction, and returns to Ready after functionalDuration seconds when that is positive.
/// </summary>
public class FunctionalItem : MonoBehaviour {

	public enum FunctionalItemStatus{
		Ready = 0,
		InActivation = 1
	}

	public FunctionalItemType itemType;
	protected FunctionalItemStatus _status; 
	/// <summary>
	/// The default of -1 skips the timed deactivate, so the item stays InActivation until
	/// deactivate is called.
	/// </summary>
	public float functionalDuration = -1f;

	private void Awake(){
		FunctionalItemManager.RegisterFunctionalItem(this);
	}

	private void OnDestroy(){
		FunctionalItemManager.RemoveFunctionalItem(this);
	}

	#region activate
	public void activate(){
		// Repeated calls while the item is active are ignored.
		if(_status == FunctionalItemStatus.Ready){
			StartCoroutine(iActivate());
		}
	}
	
	private IEnumerator iActivate(){
		_status = FunctionalItemStatus.InActivation;
		activateAction();
		
		if(functionalDuration > 0){
			yield return new WaitForSeconds(functionalDuration);
            deactivate();
		}
	}

	public virtual void activateAction(){

	}

	#endregion activate

	#region deactivate

	public void deactivate(){
		// Can be called directly in any state, and it always runs deactivateAction.
		_status = FunctionalItemStatus.Ready;
		deactivateAction();
	}

	public virtual void deactivateAction(){

	}

	#endregion deactivate
}
