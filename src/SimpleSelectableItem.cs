/*
 * When selected, the item waits 0.15 seconds and, if it is still selected, instantiates the note
 * prefab loaded in Awake as a child placed at pt_normalNote. It fills the note with the buffered
 * texts, enables it and adds the shared display icon from SelectionSystem. Deselecting destroys
 * the note and the icon. setText stores strings in _texts so they survive until a note exists, and
 * pushes every entry to a live note.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A simple selectable that show normal information note when selected
/// </summary>
public class SimpleSelectableItem : SelectableItem
{
	//prefab paths
	public string path_normalNote = "prefabs/notes/normalNote";

	//prefab note refs
	public 	Transform 	pt_normalNote;
	[HideInInspector]
	public	NormalNote 	p_normalNote;

	public Renderer renderer;

	[HideInInspector]
	public NormalNote normalNote;

	/// <summary>
	/// Holds one string per text slot of the note prefab. It is sized from the prefab's tm_texts,
	/// so a missing prefab leaves it null.
	/// </summary>
	string[] _texts;

	#region function
	void Awake()
	{
		//Load normal note object
		p_normalNote = Resources.Load(path_normalNote, typeof(NormalNote)) as NormalNote;
	}

	void Start()
	{
		base.Start();

		//init texts
		if(_texts == null && p_normalNote)
		{
			_texts = new string[p_normalNote.tm_texts.Length];
		}
	}

	protected override void OnSelected()
	{
		StartCoroutine("waitToShowSelectedEffect");
	}

	IEnumerator waitToShowSelectedEffect()
	{
	// Selection can be cleared during the delay, for example by SelectionSystem cancelling on
	// drag, so isSelected is checked again after the wait.
	yield return new WaitForSeconds(0.15f);  
		if(isSelected)
		{
			if(p_normalNote)
			{
				// Reuses an existing note, so reselecting before deselection does not stack
				// copies.
				if(normalNote == null)
				{
					normalNote 					= 	Object.Instantiate(p_normalNote) as NormalNote;
					normalNote.transform.parent	=	transform;
					normalNote.transform.position		=	pt_normalNote.position; 
					
					for(int i = 0; i<_texts.Length; i++)
					{
								normalNote.setText(i, _texts[i]);	
					}
				}
				
				normalNote.enable(true);
			}

			createDisplayIcon();
		}
	}


	protected override void OnDeselected()
	{
		if(normalNote != null)
			Destroy(normalNote.gameObject);

		useDeselectedShader();
	}
	
	public void createDisplayIcon()
	{
		if(gameObject.activeInHierarchy)
		{
			if(genDisplayIcon != null)
				return;
			
			genDisplayIcon 					= 	Instantiate(SelectionSystem.getDisplayIcon()) as GameObject;
			genDisplayIcon.transform.parent	=	gameObject.transform;
			genDisplayIcon.transform.localPosition	=	Vector3.zero;
			// After parenting at the item's origin, the world height is forced to zero while x and
			// z follow the item.
			genDisplayIcon.transform.position	=	new Vector3(genDisplayIcon.transform.position.x, 0, genDisplayIcon.transform.position.z);
		}
	}
	
	public	void	useDeselectedShader()
	{
		destroyDisplayIcon();
	}
	
	void destroyDisplayIcon()
	{
		if(genDisplayIcon != null)
		{
			Destroy(genDisplayIcon);		
		}
	}
	
	
	/// <summary>
	/// Stop show selected.
	/// </summary>
	public void	stopShowSelectedEffect()
	{
		StopCoroutine("waitToShowSelectedEffect");
		destroyDisplayIcon();
	}
	
	GameObject genDisplayIcon;
	
	public void		setText(int index, string s)
	{
		if(_texts == null && p_normalNote)
		{
			_texts = new string[p_normalNote.tm_texts.Length];
		}
		
		if(_texts != null)
		{
			// With no loaded prefab, _texts stays null and the string is discarded.
			_texts[index] = s;
		}
		
		if(normalNote)
		{
			for(int i = 0; i<_texts.Length; i++)
			{
				normalNote.setText(i, _texts[i]);	
			}	
		}
	}	
	#endregion
}
