/*
 * Spawns timed interactive events in the scene on the host player. Awake loads the event table
 * from an XML resource once into a static list. Update checks a saved due time and calls
 * activeInteractiveEvent, which moves the due time forward and runs CreateInteractiveEvent. That
 * call filters events by player level, picks one event and one unlocked appear place at random,
 * instantiates the event's model with an arrow at the matching scene point and hands the data to
 * its animation controller. Static methods work through the single _Instance set in Awake, and
 * static events report creation, activation and finish.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InteractiveEventSystem : MonoBehaviour {

	/// <summary>
	/// Scene points matched by GameObject name against each appear place's appearPlace value.
	/// </summary>
	public GameObject[] appearPoint;					//this is to mark all the possible place to appear Event

	/// <summary>
	/// The currently spawned event model, replaced each time an event is created.
	/// </summary>
	private GameObject eventAnimationObj;				//register the anitamation instance
	/// <summary>
	/// Set by CreateInteractiveEvent and read later by the camera methods and tutorMoveCamToEvent,
	/// so those need an event to have been created first.
	/// </summary>
	private GameObject appearPlace;						//the exact place where the event is appering
    public GameObject arrowPrefab;
	
	/// <summary>
	/// Static, so a table loaded once is kept for later instances; it stays null on non-host
	/// players.
	/// </summary>
	public static List<InteractiveEventData> InteractiveEventDatas=null;//read data from XML
	/// <summary>
	/// Rebuilt on each CreateInteractiveEvent call from new instances with fields copied, not from
	/// the entries of InteractiveEventDatas.
	/// </summary>
	public static List<InteractiveEventData> AvailableInteractiveEventDatas;//filter data base on the limit told by the timing

	public static InteractiveEventAnimationController interactiveEventAnimationController;
	
	public static event Action<InteractiveEventData, Vector3> OnFinishInteractiveEvent;
    public static event Action OnCreatedInteractiveEvent;
    public static event Action OnActiveInteractiveEvent;

    /// <summary>
    /// Set in Awake; every static method below dereferences it.
    /// </summary>
    private static InteractiveEventSystem _Instance;
    /// <summary>
    /// Static, so once it is true initXML skips loading for any later instance.
    /// </summary>
    private static bool _IsInited = false;

    /// <summary>
    /// Set by ActivedEvent and cleared by finishedActiveInteractiveEvent; while it is true, Update
    /// starts no new event.
    /// </summary>
    private bool _isActiveInteractiveEvent = false;
	/// <summary>
	/// Passed to TimeManager.GetTargetDateTime to set the next due time after each activation.
	/// </summary>
	private int _interactiveEventReflashTime = 300;//the overall timelimit to get another InteractiveEvent
    private float tutorWaitingTime = 3f;

	void Awake(){
		if(FindObjectsOfType(typeof(InventorySystem)).Length > 1) {
			Debug.LogWarning("More than 1 Inventory system");
			DestroyImmediate (gameObject);
			return;
		}
			
		_Instance = this;

		// initXML runs before _IsInited is set, so the first instance loads the table and later
		// instances skip it.
		initXML();

        _IsInited = true;
	}
	
	void Start () {
        // A saved tutorial step of 11 is moved back to 10.
        if (TutorSystem.checkCurrentTutorStep() == 11) {
            TutorSystem.BackToTutorStep(10);
        }

        // Until tutorial step 10 is finished, the saved event timing is reset.
        if (!TutorSystem.CheckTutorFinish(10)) {
            GameData.ResetInteractiveEventData();
        }

	}

	//read the InteractiveEventData form XML
    void initXML() {
        // Non-host players never load the table, and CreateInteractiveEvent also returns early for
        // them.
        if (!GameData.IsHostPlayer) {
            return;
        }

        if (_IsInited) {
            return;
        }

        // The path is relative to a Resources folder; the text is deserialized as an array and
        // wrapped in a list.
        TextAsset textAsset = (TextAsset)Resources.Load("XML/InteractiveEventDatas");
		InteractiveEventDatas = new List<InteractiveEventData>(GameSerializer.DeserializeObject2<InteractiveEventData[]>(textAsset.text));	
	}
	
    //call out randomly one event animation and put it in random point
    public static void CreateInteractiveEvent() {
        if (!GameData.IsHostPlayer) {
            return;
        }

        CheckAvailableEventDatas();

        int eventCount = AvailableInteractiveEventDatas.Count;

        // With int arguments Random.Range excludes the upper bound, so with 4 available events
        // randomEvent is 0 to 3.
        int randomEvent = UnityEngine.Random.Range(0, eventCount);
        // The index is drawn from the chosen event's filtered places, so only places unlocked at
        // the player's level can be picked.
        int randomAppearPoint = UnityEngine.Random.Range(0, AvailableInteractiveEventDatas[randomEvent].interactiveEventAppearPlaceInfo.Length);

        //remove the EventAnimation
        if (_Instance.eventAnimationObj != null) {
            // Only one event model exists at a time; the previous one is destroyed at once before
            // the new one spawns.
            DestroyImmediate(_Instance.eventAnimationObj);
        }

        //create a InteractiveEvent
        _Instance.eventAnimationObj = (GameObject)Instantiate(Resources.Load(AvailableInteractiveEventDatas[randomEvent].modelPath));

        // create a arrow
        GameObject arrowObject = Instantiate(_Instance.arrowPrefab) as GameObject;

        //put the animation in somewhere
        InteractiveEventAppearPlaceInfo interactiveEventAppearPlaceInfo = AvailableInteractiveEventDatas[randomEvent].interactiveEventAppearPlaceInfo[randomAppearPoint];
        // Matching is by name: if several points share the name, the last one wins, and if none
        // match, appearPlace keeps its earlier value.
        string placeString = interactiveEventAppearPlaceInfo.appearPlace.ToString();
        for (int i = 0; i < _Instance.appearPoint.Length; i++) { 
            if (_Instance.appearPoint[i].name == placeString) {
                _Instance.appearPlace = _Instance.appearPoint[i];
            }
        }

        // Positions are set in world space before parenting; assigning Transform.parent keeps the
        // world position, so both objects stay where they were placed.
        _Instance.eventAnimationObj.transform.position = _Instance.appearPlace.transform.position;
        arrowObject.transform.position = _Instance.appearPlace.transform.position;

        //put the animation in some angle
        int eachRotateAngle;
        int rotateRange;
        int decideStep;
        int decideAngle;

        // Without randomRotate the model copies the appear point's full rotation; with it, only Y
        // is set.
        if (!interactiveEventAppearPlaceInfo.randomRotate) {
            _Instance.eventAnimationObj.transform.eulerAngles = _Instance.appearPlace.transform.eulerAngles;
        } else {
            eachRotateAngle = interactiveEventAppearPlaceInfo.eachRotateAngle;
            rotateRange = interactiveEventAppearPlaceInfo.maxRotateAngle - interactiveEventAppearPlaceInfo.minRotateAngle;
            // Picks a whole number of steps inside the range, since integer division drops a
            // partial step. For example, min 0, max 100 and step 30 give 100/30 = 3, so the step
            // is 0 to 3 and the angle is 0, 30, 60 or 90.
            decideStep = UnityEngine.Random.Range(0, (rotateRange / eachRotateAngle) + 1);
            decideAngle = Mathf.Clamp(interactiveEventAppearPlaceInfo.minRotateAngle + (eachRotateAngle * decideStep), interactiveEventAppearPlaceInfo.minRotateAngle, interactiveEventAppearPlaceInfo.maxRotateAngle);
            _Instance.eventAnimationObj.transform.eulerAngles = new Vector3(0, decideAngle, 0);
        }

        // The arrow follows the model, and the model follows the appear point.
        arrowObject.transform.parent = _Instance.eventAnimationObj.transform;
		_Instance.eventAnimationObj.transform.parent = _Instance.appearPlace.transform;
		
		//pass the reference to the animation controller to shortcut the processing
		interactiveEventAnimationController=_Instance.eventAnimationObj.GetComponentInChildren<InteractiveEventAnimationController>();
        interactiveEventAnimationController.arrowPrefab = arrowObject;
        interactiveEventAnimationController.passRef(AvailableInteractiveEventDatas[randomEvent]);

        if (OnCreatedInteractiveEvent != null)
            OnCreatedInteractiveEvent();
    }
	
    //filter the InteractiveEvent by the level limit
    static void CheckAvailableEventDatas() {

		int playerLevel=GameData.CurrentPlayerData.playerLevel;
		
		// A fresh list on each call, so levels gained since the last call take effect.
		AvailableInteractiveEventDatas = new List<InteractiveEventData>();
		
		//this loop to check for availble Event Datas
        for (int i = 0; i < InteractiveEventDatas.Count; i++) { 
			//check Available Appear Place
			InteractiveEventData m_availableEventData = new InteractiveEventData();
			List<InteractiveEventAppearPlaceInfo> availableList = new List<InteractiveEventAppearPlaceInfo>();
			for (int j = 0; j < InteractiveEventDatas[i].interactiveEventAppearPlaceInfo.Length; j++) {
                // Keeps only places whose unlockLevel is at or below the player level. For
                // example, at level 5, places unlocking at 1, 3 and 8 leave the first two.
                if (playerLevel >= InteractiveEventDatas[i].interactiveEventAppearPlaceInfo[j].unlockLevel) {
                    availableList.Add(InteractiveEventDatas[i].interactiveEventAppearPlaceInfo[j]);
				}
			}
			//declare the interactiveEventAppearPlaceInfo
			m_availableEventData.interactiveEventAppearPlaceInfo = new InteractiveEventAppearPlaceInfo[availableList.Count];
			for (int k = 0; k < availableList.Count; k++) {
				m_availableEventData.interactiveEventAppearPlaceInfo[k]=availableList[k];
			}
			
            // Events with no unlocked place are left out; only the fields below are copied onto
            // the new instance.
            if (m_availableEventData.interactiveEventAppearPlaceInfo.Length > 0) {
				//declare more information
				m_availableEventData.activeAnimation=InteractiveEventDatas[i].activeAnimation;
				m_availableEventData.chanceToGetPremiumCoins=InteractiveEventDatas[i].chanceToGetPremiumCoins;
				m_availableEventData.idleAnimation=InteractiveEventDatas[i].idleAnimation;
				m_availableEventData.interactiveEventGift=InteractiveEventDatas[i].interactiveEventGift;
				m_availableEventData.modelPath=InteractiveEventDatas[i].modelPath;
                m_availableEventData.ID = InteractiveEventDatas[i].ID;
				//add to the List
				AvailableInteractiveEventDatas.Add(m_availableEventData);
			}
		}
	}
	
    /// <summary>
    /// Marks the spawned event as active, which stops Update from starting another, and then raises
    /// OnActiveInteractiveEvent.
    /// </summary>
    public static void ActivedEvent() {
        _Instance._isActiveInteractiveEvent = true;

        if (OnActiveInteractiveEvent != null)
            OnActiveInteractiveEvent();
    }

    /// <summary>
    /// Clears the active flag and saves event data before notifying listeners with the event data
    /// and a position.
    /// </summary>
    public static void FinishEvent(InteractiveEventData ied, Vector3 v) {
        _Instance.finishedActiveInteractiveEvent();

        if (OnFinishInteractiveEvent != null) 
            OnFinishInteractiveEvent(ied, v);
    }

    //random to get the premium coin
    public static bool CanGetPremiumCoins(int chanceToGetPremiumCoins) {
        bool isCan = false;
        // The int Random.Range gives 0 to 99, so the argument acts as a percentage. For example,
        // 25 succeeds for 0 to 24, which is 25 of 100 values; 0 never succeeds, and 100 or more
        // always does.
        int randomChance = UnityEngine.Random.Range(0, 100);

        if (randomChance < chanceToGetPremiumCoins) {
            isCan = true;
        }

        return isCan;
    }

    #region timer

    public void Update() {
        // Once all tutorials are finished, an event starts whenever the due time has passed and
        // none is active.
        if (checkCanActiveInteractiveEvent() && 
            !_isActiveInteractiveEvent && 
            TutorSystem.FinishedAllTutor()) 
        {
            activeInteractiveEvent();
        }

        // While tutorials are unfinished, events start only while step 10 is still needed.
        if (!TutorSystem.FinishedAllTutor()) {
            if (checkNeedTutor() && checkCanActiveInteractiveEvent() && !_isActiveInteractiveEvent)
            {
                activeInteractiveEvent();
            }
        }
    }

    public bool checkNeedTutor() {
        return TutorSystem.checkNeedTutor(10);
    } 

    public void finishTutor(int step) {
        TutorSystem.FinishedTutorStep(step);
    }

    /// <summary>
    /// Coroutine: after tutorWaitingTime seconds of scaled time it marks step 10 done and pans the
    /// camera to the current appear point.
    /// </summary>
    public IEnumerator tutorMoveCamToEvent() {
        yield return new WaitForSeconds(tutorWaitingTime);

        finishTutor(10);
        TouchLocalMovement panAgent = GameController.GetInstance().touchOrbit.cameraPanAgent;
        panAgent.setReferenceDestination(appearPlace.transform);
    }

    public bool checkCanActiveInteractiveEvent() {
        // The event is due once the remaining time to the saved next time is negative; with no
        // saved data it is never due.
        if (GameData.InteractiveEventNextActiveData != null && 
            TimeManager.GetRemainingTime(GameData.InteractiveEventNextActiveData.nextInteractiveEventDateTime) < 0)
        {
            return true;
        }

        return false;
    }

    public void finishedActiveInteractiveEvent() {
        _isActiveInteractiveEvent = false;
        GameData.SaveInteractiveEventData();
    }

    public void activeInteractiveEvent() {
        // The due time moves forward before the event is created, so the next Update sees it as
        // not due and spawns nothing more.
        GameData.InteractiveEventNextActiveData.nextInteractiveEventDateTime = TimeManager.GetTargetDateTime(_interactiveEventReflashTime);
        CreateInteractiveEvent();
        TutorSystem.ShowGameTips(TipsType.InteractiveEvent);
        AudioController.PlayOneShot(14);
    }

    #endregion

    #region camera camtrol
    public static void moveCamToCurrentEvent() {

        float positionX = _Instance.appearPlace.transform.position.x;
        float positionZ = _Instance.appearPlace.transform.position.z;

        // Sums the camera offset computed for the appear point at 180 degrees with the one for the
        // orbit target at 0 degrees, then applies the sum.
        Vector2 appearPlaceCamPoint = GameController.GetInstance().touchOrbit.OrthographicCameraOffset(positionX, positionZ, Mathf.Deg2Rad * 180);
        Vector2 beganCamPoint = GameController.GetInstance().touchOrbit.OrthographicCameraOffset(GameController.GetInstance().touchOrbit.target.transform.position.x, GameController.GetInstance().touchOrbit.target.transform.position.z, Mathf.Deg2Rad * 0);

        GameController.GetInstance().touchOrbit.setOffset((appearPlaceCamPoint + beganCamPoint));

        // The orbit yaw follows the appear point's Y rotation plus 225 degrees.
        GameController.GetInstance().touchOrbit.x = _Instance.appearPlace.transform.eulerAngles.y + 225f;
    }

    public static void moveCamBack() {
        // Resets the orbit and clears the pan destination set by tutorMoveCamToEvent.
        GameController.GetInstance().touchOrbit.reset();
        GameController.GetInstance().touchOrbit.cameraPanAgent.setReferenceDestination(null);
    }
    #endregion

}
