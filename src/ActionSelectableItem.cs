using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// The Most complicated SelectableItem, can show both Normal notes and action notes.
/// </summary>
public class ActionSelectableItem : SelectableItem
{
	//prefab paths
	public string path_normalNote = "prefabs/notes/normalNote";
	public string path_actionNote = "prefabs/notes/actionNote";

	//prefab note refs
	public 	Transform 	pt_normalNote;
			NormalNote 	_p_normalNote;
	public 	Transform 	pt_actionNote;
			NormalNote 	_p_actionNote;
			
	public Renderer renderer;
	
	public bool 	canShowNormalNote;
	public bool 	canShowActionNote;
	
	public	static 	bool	MasterLockAction = false;
	
	[HideInInspector]
	public NormalNote 	normalNote;
	[HideInInspector]
	public NormalNote 	actionNote;
	
	string[] _texts;
	string[] _texts_actionNote;
	
	bool _isPreviouslySelected;
	
	#region function
	void Awake()
	{
		//Load normal note object
		_p_normalNote 	= 	Resources.Load(path_normalNote, typeof(NormalNote)) as NormalNote;
		//Load action note object
		_p_actionNote 	= 	Resources.Load(path_actionNote, typeof(NormalNote)) as NormalNote;
	}
	
	void Start()
	{
		base.Start();
		
		//init texts
		if(_texts == null)
		{
			_texts = new string[_p_normalNote.tm_texts.Length];
		}
		if( _texts_actionNote == null)
		{
			_texts_actionNote = new string[_p_actionNote.tm_texts.Length];
		}
	}

	protected override void OnSelected()
	{
		StartCoroutine("waitToShowSelectedEffect");
	}
	
	IEnumerator waitToShowSelectedEffect()
	{
	// The 0.15 s delay lets a quick drag cancel the selection first; isSelected is rechecked after
	// it so no notes or icon appear for a cancelled tap.
	yield return new WaitForSeconds(0.15f);  
		if(isSelected)
		{
			showActionNote(true);
			showNormalNote(true);
			
			// The old flag is read before being set, so the action event fires only on the second
			// delayed show of a continuous selection, and never while MasterLockAction is set.
			bool isPreviouslySelected = _isPreviouslySelected;
			_isPreviouslySelected = true;
			
			if (isPreviouslySelected && !MasterLockAction)
			{
				if (OnActionWillTake != null)
					OnActionWillTake();
			}
			
			createDisplayIcon();
		}
	}
	
	public void createDisplayIcon()
	{
		if(gameObject.activeInHierarchy)
		{
			// Only one display icon exists per item; repeat calls return early.
			if(genDisplayIcon != null)
				return;
			
			genDisplayIcon = Instantiate(SelectionSystem.getDisplayIcon()) as GameObject;
			genDisplayIcon.transform.parent = gameObject.transform;
			genDisplayIcon.transform.localPosition = Vector3.zero;
		}
	}
	
	protected override void OnDeselected()
	{
		if(normalNote != null)
			Destroy(normalNote.gameObject);
		if(actionNote != null)
			Destroy(actionNote.gameObject);
		
		destroyDisplayIcon();
		
		// Resetting here means the next selection counts as a first tap again and will not fire
		// OnActionWillTake.
		_isPreviouslySelected = false;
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
		// StopCoroutine by name only stops coroutines started with the same string name, which is
		// why OnSelected starts it by name.
		StopCoroutine("waitToShowSelectedEffect");
		destroyDisplayIcon();
	}
	
	/// <summary>
	/// A delegate for taking action.
	/// </summary>
	public delegate void	EmptyDelegate();
	public event 			EmptyDelegate 	OnActionWillTake;
	GameObject genDisplayIcon;
	
	/// <summary>
	/// Sets the text on normal note.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="s">S.</param>
	public void		setText(int index, string s){
		setText(index, s, true);
	}
	
	public void		setText(int index, string s, bool wordWrap)
	{
		// setText can run before Start, so the array is created lazily from the prefab's text
		// count; an index beyond that count throws.
		if(_texts == null)
		{
			_texts = new string[_p_normalNote.tm_texts.Length];
		}
		_texts[index] = s;
		
		// Every slot is pushed again, not just the changed one, so a live note always mirrors the
		// whole array.
		if(normalNote)
		{
			for(int i = 0; i<_texts.Length; i++)
			{
				normalNote.setText(i, _texts[i], wordWrap);	
			}	
		}
	}
	
	/// <summary>
	/// Sets the text in action note.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="s">S.</param>
	public void 	setText_actionNote(int index, string s)
	{
		if(_texts_actionNote == null)
		{
			_texts_actionNote = new string[_p_actionNote.tm_texts.Length];
		}
		_texts_actionNote[index] = s;
		
		if(actionNote)
		{
			for(int i = 0; i<_texts_actionNote.Length; i++)
			{
				actionNote.setText(i, _texts_actionNote[i]);	
			}	
		}
	}
	
	/// <summary>
	/// Sets the actionNote showable
	/// </summary>
	/// <param name="showable">If set to <c>true</c> showable.</param>
	public void setActionNoteShowable(bool showable)
	{
		canShowActionNote = showable;
		if(!showable)
		{
			showActionNote(false);
		}
	}
	
	/// <summary>
	/// Sets the normalNote showable
	/// </summary>
	/// <param name="showable">If set to <c>true</c> showable.</param>
	public void setNormalNoteShowable(bool showable)
	{
		canShowNormalNote = showable;
		if(!showable)
		{
			showNormalNote(false);
		}
	}
	
	/// <summary>
	/// Shows the action note
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void showActionNote(bool show)
	{
		if(canShowActionNote && show)
		{
			if(actionNote == null)
			{
				// A new note is filled from the cached texts, so text set while hidden still
				// shows.
				actionNote 					= 	Object.Instantiate(_p_actionNote) as NormalNote;
				actionNote.transform.parent	=	transform;
				actionNote.transform.position		=	pt_actionNote.position; 
		
				for(int i = 0; i<_texts_actionNote.Length; i++)
				{
					actionNote.setText(i, _texts_actionNote[i]);	
				}
			}
			
			actionNote.enable(true);
		}
		
		// Hiding destroys the note rather than disabling it; the next show builds a fresh one.
		if(!show && actionNote)
		{
			Destroy(actionNote.gameObject);	
		}
	}
	
	/// <summary>
	/// Shows the normalNote showable.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void showNormalNote(bool show)
	{
		if(canShowNormalNote && show)
		{
			if(normalNote == null)
			{
				normalNote 					= 	Object.Instantiate(_p_normalNote) as NormalNote;
				normalNote.transform.parent	=	transform;
				normalNote.transform.position		=	pt_normalNote.position; 
		
				for(int i = 0; i<_texts.Length; i++)
				{
					 normalNote.setText(i, _texts[i]);	
				}
			}
			
			normalNote.enable(true);
		}
		
		if(!show && normalNote)
		{
			Destroy(normalNote.gameObject);	
		}
	}	
	#endregion
}
