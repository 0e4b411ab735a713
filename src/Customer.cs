/*
 * Runs one shop customer as a timed state machine, from entering the shop through being seated,
 * getting a product, paying and leaving. Each frame, Update fires a timed transition if its
 * deadline has passed, runs the current state's per-frame logic, then picks an animation.
 * changeState prepares the entered state's timer and its preset next state, and only then assigns
 * state, so each case can still read the state being left. Path arrivals (OnDestinationReached)
 * and iTween move completions (onITweenMoveComplete) advance the walking states. init must run
 * first, since changeState does nothing without a store.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Customer : MonoBehaviour {

	public delegate void CustomerDelegate(Customer c);

    public delegate void CustomerEmotionTypeDelegate(Customer c, EmotionType et);

    /// <summary>
    /// Static, so it is shared by every customer; handlers get the customer instance and the new
    /// emotion, and fire only when the emotion actually changes.
    /// </summary>
    public static event CustomerEmotionTypeDelegate OnEmotionChanged;

	/// <summary>
	/// Static milestone events shared by all customers; each passes the customer that raised it, so
	/// listeners must tell instances apart themselves.
	/// </summary>
	public static event CustomerDelegate
            OnCustomerReachedHostTable,
            OnCustomerRequestedProduct,
            OnCustomerPaid,

            OnCustomerLeftDueToNotEnoughSeats,
            OnCustomerLeftDueToNotEnoughStaffs,

            OnCustomerFoundASeat,
            OnCustomerHostedByStaffs
            ;

	public Interaction_Patrol patrolAgent;
    public PathAgentComponent pathAgent;
    public Animation animationCustomer;
    public EmoticonSwitcher emoticonSwitcher;

    private SimplePathSteerable _steerAgent;

    public static string HappyEffPath = "prefabs/visual/particle_heart";

    /// <summary>
    /// Seconds: the reception wait and the product wait are added to Time.time to form deadlines,
    /// and useProductTime is the base meal length.
    /// </summary>
    public float waitAtReceptionTime = 2, maxWaitToUseProductTime = 7, useProductTime = 10;
    /// <summary>
    /// Absolute Time.time deadline for the next preset state, where -1 means no timed transition;
    /// _originalWaitForProductTime is the product-wait deadline fixed on entering WaitToUseProduct.
    /// </summary>
    private float _toNextStateTime = -1, _originalWaitForProductTime;

    /// <summary>
    /// nextState is the state that toNextPresetState will enter, whether a timer or a movement
    /// callback triggers it.
    /// </summary>
    public CustomerState state, nextState;

    private GameObject _eff_happy;
    private Store _store;

    private Chair _targetChair;
    private HostTable _targetHostTable;

    /// <summary>
    /// Staff who seated or served this customer, each rolling for tips separately in
    /// computeTipsPaid; the same staff can be added twice and then rolls twice.
    /// </summary>
    private List<Staff> _servedBy = new List<Staff>();
    /// <summary>
    /// Jittered helper target created in GoToReception and destroyed in destroy.
    /// </summary>
    private GameObject _realHosttableEntrancePt;
    private EntrancePoint _enterChairPoint;
    private VIPData _vipData;
    private EmotionType _currentEmotion = EmotionType.None;

    /// <summary>
    /// Separates the two leave reasons: once any host staff has attended, a later walk-out counts
    /// as no seats rather than no staff.
    /// </summary>
    private bool _isEverHosted = false;

    /// <summary>
    /// Reused for every tween; lookAt and walkTo overwrite their target keys before each call.
    /// </summary>
    private Hashtable _rotateHash, _moveHash;

    // Use this for initialization
    void Awake(){
        _rotateHash = iTween.Hash("time", .5);
        // The oncomplete entry makes iTween call onITweenMoveComplete by name on this object when
        // each MoveTo ends, so that method name must stay in step with this string.
        _moveHash = iTween.Hash("time", 1.7, "looktime", 1, "oncomplete", "onITweenMoveComplete", "easetype", iTween.EaseType.easeOutSine);
        _steerAgent = GetComponent(typeof(SimplePathSteerable)) as SimplePathSteerable;
    }

    void Start(){
        emoticonSwitcher.r_icon.gameObject.layer = 31;
        setEmotion(EmotionType.None);
    }

    /// <summary>
    /// Must be called before any other state change, because changeState returns early while _store
    /// is null.
    /// </summary>
    public void init(Store s) {
		_store = s;
		registerListeners();
		changeState(CustomerState.EnterShop);
	}

	private void registerListeners() {
        // OnNodeArrived is static and fires for every walker, which is why the handler filters by
        // gameObject and destroy must unsubscribe.
        SimpleWalkAgentComponent.OnNodeArrived += OnDestinationReached;

    }

    private void removeListeners() {
        SimpleWalkAgentComponent.OnNodeArrived -= OnDestinationReached;
    }

    public void setVIPData(VIPData vd) {
        _vipData = vd;
    }

    void Update() {
    	// The timed transition runs first so that act and animate see the state in effect this
    	// frame.
    	checkToNextState();
        act();
        animate();
    }

    private void animate() {
        // Reception states play idle, waiting and eating have their own clips, and every other
        // state, None included, plays the walk.
        switch (state) {
            case CustomerState.WaitAtReception:
            case CustomerState.AskForChair:
                animationCustomer.CrossFade("idle0");
                break;
            case CustomerState.WaitToUseProduct:
                animationCustomer.CrossFade("eat_idle0");
                break;
            case CustomerState.UseProduct:
                animationCustomer.CrossFade("eat0");
                break;
            default:
                animationCustomer.CrossFade("walk0");
                break;
        }
    }

    public void destroy(){
		// Unsubscribes from the static event, frees any reserved chair and cancels pathing before
		// the object is destroyed.
		removeListeners();
		setChairUnoccupied();
        pathAgent.CancelActiveRequest();
        if (_realHosttableEntrancePt) {
            Destroy(_realHosttableEntrancePt);
        }
		Destroy(gameObject);
	}

	public void act(){
		switch(state){
			case CustomerState.EnterShop:
				// EnterShop lasts a single frame: it clears the emoticon and goes straight to its
				// preset next state, GoToReception.
				enterShop();
				break;
			// GoToReception, GoToChair, LeaveChair and LeaveShop do nothing per frame; they
			// advance through the path and tween callbacks.
			case CustomerState.GoToReception:
                gotoReception();
				break;
			case CustomerState.AskForChair:
				askForChair();
				break;
			case CustomerState.GoToChair:
                gotoChair();
				break;
			case CustomerState.WaitToUseProduct:
				waitToUseProduct();
				break;
            case CustomerState.UseProduct:
                useProduct();
                break;
			case CustomerState.LeaveChair:
				leaveChair();
				break;
			case CustomerState.LeaveShop:
				leaveShop();
				break;
			case CustomerState.None:
				break;
		}
	}

	private void enterShop(){
        setEmotion(EmotionType.None);
		toNextPresetState();
	}

	private void gotoReception(){

	}

	private void askForChair(){
	   
        // Polled every frame while in AskForChair; until a staff member is at the host table
        // nothing happens here, and the reception deadline set in changeState can expire into
        // LeaveShop.
        if (_targetHostTable.isStaffAtSite()) {
            if (!_isEverHosted) {
                _isEverHosted = true;
                // call listeners
                if (OnCustomerHostedByStaffs != null) {
                    OnCustomerHostedByStaffs(this);
                }
            }

            Chair freeChair = _store.getRandomAvailableChair();

            // When no chair is free the customer keeps polling on later frames until a chair frees
            // up or the deadline passes.
            if (freeChair != null) {
                Staff s = _targetHostTable.staffDutyStatus.staffOnDuty;
                _servedBy.Add(s);

                _targetChair = freeChair;
                _enterChairPoint = freeChair.closestAvailableEntrancePointToDoor;
                // Reserves the chair in the store; setChairUnoccupied releases it on leaving or on
                // destroy.
                _store.setChairOccupied(_targetChair, true);

                if (_servedBy.Count > 0) {
                    redeemBonusHappiness(_servedBy[0]);
                }

                // call listeners
                if (OnCustomerFoundASeat != null) {
                    OnCustomerFoundASeat(this);
                }

    		    changeState(CustomerState.GoToChair);
            }
        }
	}

    /// <summary>
    /// Random.value is in [0, 1], so a makeCustomerHappyChance of 0.3 succeeds about 30% of the
    /// time; success spawns a heart effect 0.85 units above the customer and adds
    /// makeCustomerHappyPower to store popularity.
    /// </summary>
    void redeemBonusHappiness(Staff s) {
        // additional happiness by the host staff
        if (Random.value < s.makeCustomerHappyChance) {
            _eff_happy = Instantiate(Resources.Load(HappyEffPath)) as GameObject;
            _eff_happy.transform.parent = transform;
            _eff_happy.transform.localPosition = new Vector3(0, 0.85f, 0);
            _store.setPopularity(_store.storeData.popularity + s.makeCustomerHappyPower);
        }
    }

	private void gotoChair(){
		
	}

    private void useProduct() {

    }

	private void leaveChair(){
		
	}

	private void waitToUseProduct(){
		
        Table tableUsed = getTableUsed();

        // Three cases: a staff member is on duty but still walking, so the deadline is suspended
        // with -1; no one is on duty, so the original deadline comes back; or the staff member is
        // here and delivers.
        if (tableUsed.isStaffOnDuty() && !tableUsed.isStaffAtSite()) {
            // delay the waiting time
            setToNextStateTime(-1);
        } else if (!tableUsed.isStaffOnDuty()) {
            // use old waiting time
            setToNextStateTime(_originalWaitForProductTime);
        } else if (tableUsed.isStaffAtSite()) {
            // staff finally arrived
            
            Staff s = tableUsed.staffDutyStatus.staffOnDuty;
            _servedBy.Add(s);

            redeemBonusHappiness(s);
            
            Product p = s.productBeingCarried;
            if (p != null) {
                s.productBeingCarried = null;
                // The carried product moves onto this chair's table, and the customer starts
                // eating.
                _store.putProductOnTable(_targetChair.belongTo, p);
                changeState(CustomerState.UseProduct);
            } else {
                Debug.LogWarning("Staff is carrying nth?");
            }
        }
	}

    /// <summary>
    /// The 0.2 s delay lets a delivery in the meantime suppress the Wait icon.
    /// </summary>
    IEnumerator waitToShowWaitIcon() {
        yield return new WaitForSeconds(0.2f);
        if (state != CustomerState.UseProduct) {
            setEmotion(EmotionType.Wait);
        }
    }

    private void setChairUnoccupied() {
        if (_targetChair != null) {
            _store.setChairOccupied(_targetChair, false);
            _targetChair = null;
        }
    }

	private void leaveShop(){
		
	}
		
	/// <summary>
	/// Each case sets the timer and next state for cs; state is assigned at the end, so comparisons
	/// with state inside a case refer to the state being left.
	/// </summary>
	public void changeState(CustomerState cs){
		if (_store == null) {
			Debug.LogWarning("Store is not initiated");
			return;
		}

		switch(cs){
			case CustomerState.EnterShop:
				setToNextStateTime(-1);
				setNextPresetState(CustomerState.GoToReception);
				break;
			case CustomerState.GoToReception:
				setToNextStateTime(-1);
				setNextPresetState(CustomerState.WaitAtReception);
                findTargetHostTable();

                

                _realHosttableEntrancePt = new GameObject();
                _realHosttableEntrancePt.name = "__RealHosttableEntrancePt_HelperObject";
                // Offsets the target by a random point within 0.1 grid cells of the entrance and
                // then pins it to height 0.1, spreading customers around the host table.
                _realHosttableEntrancePt.transform.position = _store.closestAvailableHostTableEntrancePoint.transform.position + Random.insideUnitSphere * Store.GridSize * 0.1f;
                _realHosttableEntrancePt.transform.position = new Vector3(_realHosttableEntrancePt.transform.position.x, 0.1f, _realHosttableEntrancePt.transform.position.z);
                patrolAgent.setNode(_realHosttableEntrancePt.gameObject);


				break;
			case CustomerState.WaitAtReception:

                    // Pauses 0.5 s at reception before asking for a chair.
                    setToNextStateTime(0.5f + Time.time);
					setNextPresetState(CustomerState.AskForChair);

                enablePatrol(false);

				break;
			case CustomerState.AskForChair:

                // An ordinary customer gives up after waitAtReceptionTime (for example 2 s) and
                // leaves; a VIP has no deadline and waits until seated.
                if (_vipData == null) {
                    setToNextStateTime(waitAtReceptionTime + Time.time);
                } else {
                    setToNextStateTime(-1);
                }
				setNextPresetState(CustomerState.LeaveShop);
				break;
			case CustomerState.GoToChair:
                setToNextStateTime(-1);
				setNextPresetState(CustomerState.WaitToUseProduct);
                enablePatrol(true);
                patrolAgent.setNode(_enterChairPoint.gameObject);
                // Stops any running tween, such as the look-at turn from reception, before
                // patrolling to the chair's entrance point.
                iTween.Stop(gameObject);
				break;
			case CustomerState.WaitToUseProduct:

                if (_eff_happy) {
                    _eff_happy.GetComponent<ParticleEmitter>().emit = false;
                }

				// With Time.time at 100 and a 7 s limit this fixes 107; the timer stays -1 until
				// waitToUseProduct sets it on the next frame.
				_originalWaitForProductTime = maxWaitToUseProductTime + Time.time;
				setToNextStateTime(-1);
				setNextPresetState(CustomerState.LeaveChair);

                enablePatrol(false);
                
                // after 0.2s
                StartCoroutine(waitToShowWaitIcon());
				break;
            case CustomerState.UseProduct:
                // getUseProductTime already returns an absolute deadline.
                setToNextStateTime(getUseProductTime());
                setNextPresetState(CustomerState.LeaveChair);
                setEmotion(EmotionType.None);
                break;
			case CustomerState.LeaveChair:
				setToNextStateTime(-1);
				setNextPresetState(CustomerState.LeaveShop);

				// From UseProduct the meal finished (happy, plus VIP experience); from
				// WaitToUseProduct the wait ran out (angry).
				if(state == CustomerState.UseProduct){
					setEmotion(EmotionType.Happy);
                    if (_vipData != null) {
                        StartCoroutine(_store.earnProductExpGainFromTable(_targetChair.belongTo, _vipData.expReward, 0.25f));
                    }
				}else if(state == CustomerState.WaitToUseProduct){
					setEmotion(EmotionType.Angry);
				}
				// Pays only if something is on the table: a VIP pays a fixed productBuyTips,
				// others a rolled tip; the product is then cleared.
				if(getTableUsed().objectServed != null){
					_store.earnProductGainFromTable(_targetChair.belongTo, _vipData == null ? computeTipsPaid() : _vipData.productBuyTips);
					_store.removeProductFromTable(_targetChair.belongTo);
                    if (OnCustomerPaid != null) {
                        OnCustomerPaid(this);
                    }
				}

                // Steps back to the chair's entrance point; the tween's completion moves on to
                // LeaveShop.
                walkTo(_enterChairPoint.transform, _enterChairPoint.transform);
				break;
			case CustomerState.LeaveShop:
				setToNextStateTime(-1);
				setNextPresetState(CustomerState.None);
                setChairUnoccupied();

                enablePatrol(true);
                patrolAgent.setNode(_store.door.leavePoint.gameObject);

                // Invoke event: LeftDueTo()

                if (state == CustomerState.AskForChair) {
                    setEmotion(EmotionType.Angry);
                    if (_targetHostTable.isStaffAtSite()) {
                        if (OnCustomerLeftDueToNotEnoughSeats != null) {
                            OnCustomerLeftDueToNotEnoughSeats(this);
                        }
                    } else if (_isEverHosted) {
                        if (OnCustomerLeftDueToNotEnoughSeats != null) {
                            OnCustomerLeftDueToNotEnoughSeats(this);
                        }
                    } else {
                        if (OnCustomerLeftDueToNotEnoughStaffs != null) {
                            OnCustomerLeftDueToNotEnoughStaffs(this);
                        }
                    }
                } else if (state == CustomerState.WaitToUseProduct) {
                    if (_store.nonEmptyProductCounters.Count > 0) {
                        if (OnCustomerLeftDueToNotEnoughStaffs != null) {
                            OnCustomerLeftDueToNotEnoughStaffs(this);
                        }
                    }
                }

                break;
		}

		state = cs;
	}

	public void checkToNextState(){
		// -1 disables the timer; a deadline of 107 fires on the first frame where Time.time
		// reaches 107.
		if(_toNextStateTime != -1 && Time.time >= _toNextStateTime){
			toNextPresetState();
		}
	}

	public void toNextPresetState(){
		changeState(nextState);
	}

	public void setNextPresetState(CustomerState cs){
		nextState = cs;
	}

	public void setToNextStateTime(float t){
		_toNextStateTime = t;
	}

    /// <summary>
    /// Reacts only to this customer's own walker: reaching reception raises the event, turns toward
    /// the host table and moves to WaitAtReception; reaching the chair entrance hands over to an
    /// iTween to the seat; reaching the leave point ends any VIP effect, opens the door and tweens
    /// to the door's enter point.
    /// </summary>
    void OnDestinationReached(SimpleWalkAgentComponent swac) {
        if (swac.gameObject == gameObject) {
            switch(state){
                case CustomerState.EnterShop:
                    
                    break;
                case CustomerState.GoToReception:
                    
                    if (OnCustomerReachedHostTable != null) {
                        OnCustomerReachedHostTable(this);
                    }
                    lookAt(_targetHostTable.transform);
                    toNextPresetState();
                    break;
                case CustomerState.GoToChair:
                    enablePatrol(false);
                    walkTo(_targetChair.stayPoint.transform, _targetChair.belongTo.transform);
                    break;
                case CustomerState.UseProduct:
                    
                    break;
                case CustomerState.LeaveShop:
                    if (_vipData != null) {
                        // use product
                        _store.cancelVIPEffect(_vipData);
                    }
                    _store.openAndCloseDoor();
                    enablePatrol(false);
                    walkTo(_store.door.enterPoint.transform, _store.door.enterPoint.transform);
                    break;
            }
        }
    }

    /// <summary>
    /// Tween endings finish the moves begun in OnDestinationReached and changeState; the product
    /// request fires after the state changes to WaitToUseProduct, and the final tween out the door
    /// removes the customer from the store.
    /// </summary>
    void onITweenMoveComplete() {
        switch(state) {
            case CustomerState.GoToChair:
                toNextPresetState();
                if (OnCustomerRequestedProduct != null) {
                    OnCustomerRequestedProduct(this);
                }
                break;
            case CustomerState.LeaveChair:
                toNextPresetState();
                break;
            case CustomerState.LeaveShop:
                _store.removeCustomer(this);
                break;
        }
        
    }

    /// <summary>
    /// Each served staff member rolls tipsChance separately and a success adds tipsQuantityRatio
    /// times the dish's coins; for example 0.2 × 12 = 2.4, rounded up to 3. Only called when a
    /// product is on the table.
    /// </summary>
    private int computeTipsPaid() {
        float retVal = 0;

        foreach (Staff s in _servedBy) {
            if (Random.value < s.tipsChance) {
                Product p = (getTableUsed().objectServed as Product);
                ProductGenericData pgd = ProductSystem.GetProductGenericData(p.productLifeCycleCategoryIndex, p.productLifeCycleItemIndex);
                if (pgd != null) {
                    retVal += s.tipsQuantityRatio * (ProductSystem.GetProductGenericData(p.productLifeCycleCategoryIndex, p.productLifeCycleItemIndex).coinsEarnedPerDish);
                }
            }
        }

        return (int)Mathf.Ceil(retVal);
    }

    private void findTargetHostTable() {
        if (_store == null) {
            Debug.Log("Store instance doesn't exist");
        } else {
            _targetHostTable = _store.activeHostTable;
        }
    }

    public float getUseProductTime() {
        // Returns an absolute deadline; only ordinary customers use the store multiplier, so 10 s
        // at 0.8 gives Time.time + 8, while a VIP always gets Time.time + 10.
        return _vipData == null ? useProductTime * Store.CurrentStore.customerUseProductTimeMutliplier + Time.time : useProductTime + Time.time;
    }

    public void scaleUseProductTime(float scale) {
        if (state == CustomerState.UseProduct && _vipData == null) {
            // Shortens an ordinary customer's running meal by the time the scale saves, e.g. 10 s
            // at 0.5 removes 5 s; VIPs keep their time, as in getUseProductTime.
            setToNextStateTime(_toNextStateTime - (useProductTime * (1 - scale)));
        }
    }

    /// <summary>
    /// Maps onto the switcher's own enum; since _currentEmotion starts as None, the None set in
    /// Start raises no event.
    /// </summary>
    void setEmotion(EmotionType et) {
        switch(et) {
            case EmotionType.None:
                emoticonSwitcher.setEmoticon(Emoticon.EmotionType.None);
                break;
            case EmotionType.Angry:
                emoticonSwitcher.setEmoticon(Emoticon.EmotionType.Angry);
                break;
            case EmotionType.Happy:
                emoticonSwitcher.setEmoticon(Emoticon.EmotionType.Happy);
                break;
            case EmotionType.Wait:
                emoticonSwitcher.setEmoticon(Emoticon.EmotionType.Wait);
                break;
        }

        if (_currentEmotion != et) {
            if (OnEmotionChanged != null) {
                OnEmotionChanged(this, et);
            }

        }

        _currentEmotion = et;
    }

    private void lookAt(Transform t) {
        _rotateHash["looktarget"] = t;
        // Turns toward t over 0.5 s using the shared rotate settings.
        iTween.LookTo(gameObject, _rotateHash);
    }

	/// <summary>
	/// Tweens to t over 1.7 s while facing lookAt, and triggers onITweenMoveComplete at the end.
	/// </summary>
	private void walkTo(Transform t, Transform lookAt){
		_moveHash["x"] = t.position.x;
        _moveHash["y"] = t.position.y;
        _moveHash["z"] = t.position.z;
        _moveHash["looktarget"] = lookAt;
		iTween.MoveTo(gameObject, _moveHash);
	}

    /// <summary>
    /// Steering is stopped in both directions; disabling also cancels the pending path request so
    /// that only the following tween moves the customer.
    /// </summary>
    private void enablePatrol(bool enable) {
        patrolAgent.enabled = enable;
        _steerAgent.StopSteering();
        if (!enable) {
            pathAgent.CancelActiveRequest();
        }
    }

    public float getToNextStateTimeLeft() {
        // Negative once the deadline has passed, and also when no timer is set (-1).
        return _toNextStateTime - Time.time;
    }

    public VIPData vipData {
        get { return _vipData; }
    }

    public Table getTableUsed() {
        // Null until a chair is assigned and again after the chair is released.
        if (_targetChair != null) {
            return _targetChair.belongTo;
        }
        return null;
    }

    // getters
    public Chair targetChair {
        get { return _targetChair; }
    }

    public HostTable targetHostTable {
        get { return _targetHostTable; }
    }
}
