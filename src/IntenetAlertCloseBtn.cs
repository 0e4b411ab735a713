/*
 * Closing the alert pushes its next automatic reappearance 10 seconds ahead.
 */
using UnityEngine;

public class IntenetAlertCloseBtn : GeneralCloseBtn {

	public Initialization initialization;

	protected override void closeAction(){
		initialization.resetInternetConnectionAlertTime();
	}
}
