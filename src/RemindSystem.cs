/*
 * Manages reminder icons for VIP arrivals and interactive events, placed in a fixed row of slot
 * objects, plus a tutor button. A single instance, kept in _Instance, subscribes to VIPSystem and
 * InteractiveEventSystem events. Creating an icon puts it in the first empty slot. Removing icons
 * destroys those of one type and then packs the rest toward slot 0. ShowRemindIcon hides or shows
 * icons by alpha and remembers the choice, so later changes keep it.
 */
using UnityEngine;


public class RemindSystem : MonoBehaviour
{
    public GameObject[] remindIconPlace;
    public GameObject interactiveEventRemindIcon;
    public GameObject vipArriveRemindIcon;
	private int currentDisplayNumOfRemindIcon;
	
	public static RemindSystem _Instance;
	
	public GameObject tutorBtnA;
	public GameObject tutorBtnSlot;
	public GameObject tutorBtnB;
    public GameObject tutorIconPlace;
	
	bool _canShowIcon = true;
	
	public void Awake()
	{
		//		1 set gamsystem listener
		if(FindObjectsOfType(typeof(RemindSystem)).Length > 1){
			Debug.LogWarning("More than 1 Remind system");
			DestroyImmediate(gameObject);
            return;
		}
		
		_Instance = this;
		
		// add listener
		addListener();
	}
	
	public void addListener()
	{
		InteractiveEventSystem.OnFinishInteractiveEvent += onFinishInteractiveEvent;
		InteractiveEventSystem.OnCreatedInteractiveEvent += onCreatedInteractiveEvent;

		VIPSystem.OnVIPAppeared += onVIPAppeared;
		VIPSystem.OnVIPDisappeared += onVIPDisappeared ;
	}
	
	public void removeListener()
	{
		InteractiveEventSystem.OnFinishInteractiveEvent -= onFinishInteractiveEvent;
		InteractiveEventSystem.OnCreatedInteractiveEvent -= onCreatedInteractiveEvent;
		
		VIPSystem.OnVIPAppeared -= onVIPAppeared;
		VIPSystem.OnVIPDisappeared -= onVIPDisappeared;
	}


	public void onVIPAppeared()
	{
		AudioController.PlayOneShot(AudioManager.VipArrive) ;
		createRemindIcon(RemindIconType.VIP);
	}
	
	public void onVIPDisappeared()
	{
		removeRemindIcon(RemindIconType.VIP);
	}
	
	public void onFinishInteractiveEvent(InteractiveEventData ied, Vector3 v)
	{
        removeRemindIcon(RemindIconType.InteractiveEvent);
	}
	
	public void onCreatedInteractiveEvent()
	{
        // Removing first keeps at most one interactive-event icon, so a repeated creation event
        // replaces the icon instead of adding another.
        removeRemindIcon(RemindIconType.InteractiveEvent);
		createRemindIcon(RemindIconType.InteractiveEvent);
	}
	
	
	
	public bool checkNeedTutor( int step )
	{ 
		return TutorSystem.checkNeedTutor(step);
	}
	
	public void finishTutor( int step )
	{
		TutorSystem.FinishedTutorStep(step);
	}
	
	
	public void createTutorBtn()
	{
        // only add if don't have it
		if( tutorBtnSlot == null ){
            GameObject icon = null ;
            // At step 10, button A is shown and updateRemindTutor is polled once a second,
            // starting after one second, so button A can be swapped for button B when the tutorial
            // reaches step 11.
            if( TutorSystem.checkCurrentTutorStep() == 10 ){
				icon = tutorBtnA ;
                InvokeRepeating("updateRemindTutor", 1,1) ;
            }else if( TutorSystem.checkCurrentTutorStep() == 11 ){
				icon = tutorBtnB ;
            }
			
			tutorBtnSlot = Instantiate(icon) as GameObject ;
			// The button is parented to tutorIconPlace and placed at its world position.
			tutorBtnSlot.transform.parent = tutorIconPlace.transform ;
			tutorBtnSlot.transform.position = tutorIconPlace.transform.position ;
		}
	}
	
	public void updateRemindTutor()
	{
        if (TutorSystem.checkCurrentTutorStep() == 11 )
        { 
            // CancelInvoke stops the polling. After DestroyImmediate, tutorBtnSlot compares equal
            // to null at once, so createTutorBtn passes its empty check and builds button B.
            CancelInvoke();
			if( tutorBtnSlot != null )
				DestroyImmediate(tutorBtnSlot) ;
            createTutorBtn();
        }
	}
	
	
	/// <summary>
	/// Fills the first empty slot. When every slot has a child the new instance is destroyed and
	/// no icon is added.
	/// </summary>
	public void createRemindIcon( RemindIconType rit )
	{
		GameObject icon = null ;
		switch(rit){
		case RemindIconType.InteractiveEvent:
			icon = interactiveEventRemindIcon ;
			break ;
		case RemindIconType.VIP:
			icon = vipArriveRemindIcon ;
			break ;
		}
		
		
		GameObject newIcon = Instantiate(icon) as GameObject;
        // With three slots holding [icon, empty, icon], the loop stops at index 1. With [icon,
        // icon, icon] it reaches the last slot, destroys the new instance and returns.
        for (int i = 0; i < remindIconPlace.Length; i++)
        {
            if (remindIconPlace[i].transform.childCount == 0)
            {
                currentDisplayNumOfRemindIcon = i;
                break;
            }
            else if (i == remindIconPlace.Length - 1 && remindIconPlace[i].transform.childCount > 0)
            {
                Destroy(newIcon);
                return;
            }
        }

        // Before parenting, local and world coordinates are the same, and assigning the parent
        // keeps the world position, so the icon ends up at the slot's position.
        newIcon.transform.localPosition = remindIconPlace[currentDisplayNumOfRemindIcon].transform.position;
        newIcon.transform.parent = remindIconPlace[currentDisplayNumOfRemindIcon].transform;




        int currentIcon = currentDisplayNumOfRemindIcon;
        //check if is Tutor in Remind Icon A
        if (RemindSystem._Instance.checkNeedTutor(10))
        {
            tutorIconPlace = remindIconPlace[currentIcon];
            createTutorBtn();
		}
        // Hiding is applied again so that an icon created while icons are hidden is hidden as
        // well.
        if (!_canShowIcon)
            ShowRemindIcon(false);
	}
	
	public void removeRemindIcon(RemindIconType rit)
	{
		for ( int i = 0 ; i < remindIconPlace.Length ; i ++ )
		{
			if( remindIconPlace[i].transform.childCount > 0 )
			{
				// GetComponentInChildren returns only the first RemindIconInfo under the slot, so
				// one icon per slot is checked.
				RemindIconInfo child = remindIconPlace[i].GetComponentInChildren<RemindIconInfo>();
				if( child )
				{
					if( child.remindIconType == rit )
					{
							// DestroyImmediate lowers childCount at once, and updateRemindIcon
							// relies on that to see the slot as empty.
							DestroyImmediate(child.gameObject);
					}
				}
			}
            
		}
        updateRemindIcon();
    }


    /// <summary>
    /// Shifts icons down into empty slots until they are packed: after each move the scan starts
    /// again, so [icon, empty, empty, icon] becomes [icon, icon, empty, empty]. A slot holding only
    /// the tutor button stays where it is. On the last index nextIndex clamps to itself, so the
    /// empty check and the child check cannot both hold.
    /// </summary>
    public void updateRemindIcon()
	{
        for (int i = 0; i < remindIconPlace.Length; i++)
        {
            int nextIndex = i + 1;
            if (nextIndex >= remindIconPlace.Length)
                nextIndex = remindIconPlace.Length - 1;
            if (remindIconPlace[i].transform.childCount == 0 && remindIconPlace[nextIndex].transform.childCount > 0)
            {
                RemindIconInfo child = remindIconPlace[nextIndex].GetComponentInChildren<RemindIconInfo>();
                if (child)
                {
                    child.gameObject.transform.position = remindIconPlace[i].transform.position;
                    child.gameObject.transform.parent = remindIconPlace[i].transform;
                    i = -1;
                }
            }

            // Hiding is applied again on every pass, so moved icons stay hidden.
            if (!_canShowIcon)
                ShowRemindIcon(false);
        }
    }

    public static void ShowRemindIcon( bool isOn )
    {
        // Static and uses _Instance, so it must run after Awake has set the instance.
        _Instance._canShowIcon = isOn;
        for (int i = 0; i < _Instance.remindIconPlace.Length; i++)
        {
            if (_Instance.remindIconPlace[i].transform.childCount > 0)
            {
                // Only the first Renderer under each slot changes: alpha becomes 1 when shown and
                // 0 when hidden, and RGB is kept. Reading material gives that renderer its own
                // material instance, so other objects sharing the material are not changed.
                Renderer child = _Instance.remindIconPlace[i].GetComponentInChildren<Renderer>();
                if (child)
                {
                    Color tmpC = child.material.color;
                    int showValue =0 ;
                    if (isOn == true)
                        showValue = 1;
                    else
                        showValue = 0;
                    child.material.color = new Color(tmpC.r, tmpC.g, tmpC.b, showValue);
                }
            }
        }
    }
	
	public static void restoreScene()
	{
		// Unsubscribes the current instance from its events, if one exists.
		if (_Instance != null)
			_Instance.removeListener();
	}

	void OnDestroy()
	{
		removeListener();
	}

    public static void ClickedBtn(RemindIconType rit)
    {
        switch (rit)
        {
			case RemindIconType.VIP:
				TutorSystem.ShowGameTips(TipsType.VIPAppearance , true) ;
				break;
			case RemindIconType.InteractiveEvent:
				// The first click on an event icon completes tutor step 10 before the camera moves
				// to the event.
				if( TutorSystem.CheckTutorFinish(10) == false)
				{
					TutorSystem.FinishedTutorStep(10) ;
				}
				
                InteractiveEventSystem.moveCamToCurrentEvent();
				
				TutorSystem.ShowGameTips(TipsType.InteractiveEvent , true);
				
				break;
        }



    }

	

}
