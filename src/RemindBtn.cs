/*
 * Passes a finger-begin touch to RemindSystem.ClickedBtn along with this button's remindIconType.
 */
using UnityEngine;

public class RemindBtn : GUI3D 
{
	public RemindIconType	remindIconType;
	
	public RemindBtn(){}
	
	private void FingerBegin( FingerTouch fingerTouch )
	{
		ClickButton();
	}
	
	private void ClickButton()
	{
		RemindSystem.ClickedBtn( remindIconType );
	}

	/* === */
}
