using UnityEngine;

/// <summary>
/// A placeable facility that activates its FunctionalItem when the player confirms the action. It
/// hooks selection and action events from actionSelectableItem in Start and unhooks them in
/// OnDestroy. Selecting it shows a name note, plus an activation prompt for the host player only.
/// </summary>
public class FunctionalGameObject : ActionFacility {

	public FunctionalItem functionalItem;

	public void Start(){
		// Runs the base setup first, since actionSelectableItem is used right after.
		base.Start();

		actionSelectableItem.OnSetSelected += onSetSelected;
		actionSelectableItem.OnActionWillTake += onActionWillTake;
	}

	private void onSetSelected(bool isSelected){
		if(isSelected){
			showNote();
		}
	}

	private void onActionWillTake(){

		FlurryController.LogEvent("Functional Items - Individual Use", "Item", functionalItem.itemType.ToString());
		functionalItem.activate();
		// Clearing the selection after activating closes the notes that showNote opened.
		SelectionSystem.SetSelectedItem(null);

		AudioController.PlayOneShot(19);
	}

    private void OnDestroy()
    {
        actionSelectableItem.OnSetSelected -= onSetSelected;
        actionSelectableItem.OnActionWillTake -= onActionWillTake;
    }

    private void showNote(){
		actionSelectableItem.setNormalNoteShowable(true);
		actionSelectableItem.setText(0,Language.Get(facilityData.name,"Furniture"));

		// Only the host player gets the tap-again prompt.
		if(GameData.IsHostPlayer){
			actionSelectableItem.setActionNoteShowable(true);
			actionSelectableItem.setText_actionNote(0, 
			                                        Language.Get("STORE_TAP_AGAIN_TO") +
			                                        "\n"+
			                                        Language.Get("STORE_ACTIVATE"));
		}
	}
}
