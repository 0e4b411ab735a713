/*
 * Spawns a new interactive event at once when touched, bypassing the timer in Update.
 */
using UnityEngine;

public class callInteractiveEvent : GUI3D_Button {

	void FingerBegin(FingerTouch fingerTouch){
		ClickButton();
	}
	
	void ClickButton(){
		InteractiveEventSystem.CreateInteractiveEvent();
	}
}
