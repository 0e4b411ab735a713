/*
 * A 3D GUI button: a finger touch sends its configured button type to the photo system's
 * clickedBtn.
 */
using UnityEngine;

public class TakePhotoModeBtn : GUI3D {
	
	public TakePhotoModeBtnType takePhotoModeBtnType;
	
	public PhotoTakingAndUploadSystem photoTakingAndUploadSystem;
	
	
	private void FingerBegin(FingerTouch fingerTouch)
	{
		ClickButton();
	}
		
	private void ClickButton()
	{
		photoTakingAndUploadSystem.clickedBtn(takePhotoModeBtnType);

	}
}
