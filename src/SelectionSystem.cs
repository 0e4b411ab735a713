using UnityEngine;

/// <summary>
/// Selection system is used when people select a store item
/// </summary>
public class SelectionSystem : MonoBehaviour {

	/// <summary>
	/// The selected item
	/// </summary>
	public static SelectableItem SelectedItem;
	static Vector2 _lastSelectItemTouchPos;
		
	public static Shader 	OnSelectedShader;
	public static Color 	OnSelectedShaderColor;
	
	public static Shader 	OnDeselectedShader;
	
	public Shader 	onSelectedShader;
	public Shader 	onDeelectedShader;
	public Color	onSelectedShaderColor;
	
	float _dragManitude;
	
	public	GameObject	displayIcon;
	
	static SelectionSystem _Instance;
	
	#region function		
	void Awake()
	{
		OnSelectedShader 		= 	onSelectedShader;
		OnDeselectedShader 		= 	onDeelectedShader;
		OnSelectedShaderColor 	= 	onSelectedShaderColor;
		
		// Integer division: widths under 480 give 0, and 480–959 give 120. The value is compared
		// with a squared distance, so 120 means about 11 pixels.
		_dragManitude = Screen.width/480*120;
		
		_Instance				= 	this;
	}
	
	/// <summary>
	/// Switches for selecting and for cancelling the selection by dragging
	/// </summary>
	public	static	bool	MasterEnabled = true;
	public	static	bool	DragToCancelSelection = true;
	
	/// <summary>
	/// This function is used when an item is selected. Mark this item as selected and setup falses to previous selected ones.
	/// </summary>
	/// <param name="item">Item.</param>
	public static void SetSelectedItem ( SelectableItem item )
	{
		if(MasterEnabled)
		{
			// The isSelected check stops recursion: the old item's setSelected(false) calls back
			// here with null, and at that point it is no longer selected.
			if ( SelectedItem != null && SelectedItem != item && SelectedItem.isSelected )
			{
				SelectedItem.setSelected ( false );
			}
			
			SelectedItem = item;
			
			//set last enter
			if(SelectedItem != null && Input.touches.Length > 0)
			{
				// The touch position at selection is the origin for measuring the drag that
				// cancels it.
				_lastSelectItemTouchPos = Input.touches[0].position;
			}
			
			if(OnSetSelected != null)
			{
				OnSetSelected(SelectedItem);
			}
		}
	}
	
	void LateUpdate()
	{
		if(MasterEnabled)
		{
			Vector2 currentTouchPos = new Vector2(0,0);
			bool currentTouchExist = Input.touches.Length > 0;
			if(currentTouchExist)
				currentTouchPos = Input.touches[0].position;
			
			if( SelectedItem != null && currentTouchExist )
			{

				if((_lastSelectItemTouchPos - currentTouchPos).sqrMagnitude > _dragManitude)
				{
					//finger moves more, cancel selecting
					SelectableItem draggedItem = SelectedItem;
					if(DragToCancelSelection)
						SetSelectedItem(null);
					
					if(OnDraggingSelectedItem != null)
					{
						OnDraggingSelectedItem(draggedItem);
					}
				}
			}
		}
	}
	
	public static event EmptyDelegate OnSetSelected;
	public static event EmptyDelegate OnDraggingSelectedItem;
	public delegate void EmptyDelegate (SelectableItem item);
	
	/// <summary>
	/// return the default display icon
	/// </summary>
	/// <returns>The icon.</returns>
	public static GameObject getDisplayIcon()
	{
		// Throws if no SelectionSystem has run Awake yet.
		return _Instance.displayIcon;
	}
	#endregion
}
