using UnityEngine;

/// <summary>
/// Closes the linked functional item panel as soon as a touch begins.
/// </summary>
public class FunctionItemPanelCloseBtn : GUI3D {

	public FunctionalItemPanel panel;
	
	private void FingerBegin(FingerTouch fingerTouch){
		panel.enable(false);
	}
}
