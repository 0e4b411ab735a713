using UnityEngine;

/// <summary>
/// A staff-book button (close, previous page, next page): hands its type to the book on release.
/// </summary>
public class StaffBookBtn : GUI3D_Button {

	public StaffBookController staffBookController;
	public StaffBookBtnType staffBookBtnType;

	public override void TouchEndAction() {
		staffBookController.clickedStaffBookBtn(staffBookBtnType);
	}
}
