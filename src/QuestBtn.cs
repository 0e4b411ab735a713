/*
 * A quest UI button that passes its type to the quest dialog controller. The open button reacts on
 * touch begin, and every other type reacts on touch end.
 */
using UnityEngine;

public class QuestBtn : GUI3D_Button {

	public QuestBtnType					questBtnType;
	public QuestDialogViewController	questDialogViewController;

	/* Public */
	public override void TouchEndAction()
	{
		if( questBtnType != QuestBtnType.OpenQuestDialog )
			questDialogViewController.clickedBtn( questBtnType );
	}
		
	public override void TouchBeginAction()
	{
		if( questBtnType == QuestBtnType.OpenQuestDialog )
		{
			questDialogViewController.clickedBtn( questBtnType );
		}
	}
	

}
