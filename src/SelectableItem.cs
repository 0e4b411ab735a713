using UnityEngine;

/// <summary>
/// SelectableItem can be selected and show effect when you select it
/// </summary>
public class SelectableItem : MonoBehaviour {
	
	/// <summary>
	/// The delegate.
	/// </summary>
	public delegate void BoolDelegate ( bool selected );
	public event BoolDelegate OnSetSelected;
	
	/// <summary>
	/// The belong to item belong to a ItemContainer.
	/// </summary>
	[HideInInspector]
	public GameObject	belongTo;
	
	/// <summary>
	/// Set layer
	/// </summary>
	public void Start(){
		changeToSelectableLayer();
	}
	
	public	void	changeToSelectableLayer()
	{
		// Layer 27 is set on Start, so selection raycasts only see the item after its first frame.
		gameObject.layer = 27;
	}
	
	/// <summary>
	/// Sets to belong to.
	/// </summary>
	/// <param name="go">Go.</param>
	public void setBelongTo(GameObject go)
	{
		belongTo = go;
	}
	
	/// <summary>
	/// Gets called by SelectionSystem after finger begin
	/// </summary>
	void FingerBegin()
	{
		setSelected(true);
	}

	/// <summary>
	/// Whether this instance is selected
	/// </summary>
	[HideInInspector]
	public bool isSelected;
	
	protected Color originalColor;

	public void setSelected(bool b)
	{
		// While MasterEnabled is false, selection changes, the registry update and OnSetSelected
		// all stay silent.
		if(SelectionSystem.MasterEnabled)
		{
			isSelected = b;
			if(isSelected)
			{
				// The registry is updated before OnSelected, so any previously selected item is
				// deselected before this one shows its effect.
				SelectionSystem.SetSelectedItem(this);
				OnSelected();
			}
			else
			{
				SelectionSystem.SetSelectedItem(null);
				OnDeselected();
			}
			
			if(OnSetSelected != null)
			{
				OnSetSelected(isSelected);
			}
		}
	}
	
	protected virtual void OnSelected()
	{
	}
	
	protected virtual void OnDeselected()
	{
	}
}
