using UnityEngine;

/// <summary>
/// A button that shows available or unavailable textures depending on whether any item of its type
/// is registered. It refreshes on every registration or removal event. When pressed while
/// available, it raises the static OnPressed event for FunctionalItemManager to handle.
/// </summary>
public class FunctionalItemBtn : GUI3D {
	public static event System.Action<FunctionalItemType> OnPressed;

	public FunctionalItemType itemType;

	public Texture btn_available;
	public Texture btn_unavailable;

	public Texture t_available;
	public Texture t_unavailable;

	public Renderer iconRen;

	private void Start(){
		// Start also sets the icon, covering items that registered before this button subscribed.
		addListeners();
		setIcon();
    }

    private void OnDestroy(){
		removeListeners();
    }

	private void addListeners(){
		FunctionalItemManager.OnFunctionalItemRegistered += onFunctionalItemRegistered;
		FunctionalItemManager.OnFunctionalItemRemoved += onFunctionalItemRemoved;
    }

    private void removeListeners(){
		FunctionalItemManager.OnFunctionalItemRegistered -= onFunctionalItemRegistered;
		FunctionalItemManager.OnFunctionalItemRemoved -= onFunctionalItemRemoved;
	}

	private void onFunctionalItemRegistered(FunctionalItem item){
		setIcon();
    }

	private void onFunctionalItemRemoved(FunctionalItem item){
		setIcon();
    }

	public void setIcon(){
		// Both the icon and the button background change together. "Available" means that at least
		// one item of this type is registered.
		if(FunctionalItemManager.GetFunctionalItem(itemType) == null){
			iconRen.material.mainTexture = t_unavailable;
			GetComponent<Renderer>().material.mainTexture = btn_unavailable;
		}
		else {
			iconRen.material.mainTexture = t_available;
			GetComponent<Renderer>().material.mainTexture = btn_available;
		}
	}

	private void FingerBegin(FingerTouch fingerTouch){
		// Presses are ignored while no item of this type exists, so OnPressed never reports an
		// unavailable type.
		if(FunctionalItemManager.GetFunctionalItem(itemType) != null){
			if (OnPressed != null) {
				OnPressed(itemType);
			}
		}
	}
}
