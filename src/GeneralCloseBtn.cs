/*
 * Hides the target object when the touch ends, then runs an overridable hook.
 */
using UnityEngine;

public class GeneralCloseBtn : GUI3D_Button {
	
	public GameObject toBeClosed;

	private void FingerEnd(){
			
		toBeClosed.SetActive(false);
		
		closeAction();
	}

	protected virtual void closeAction(){}
}
