using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Navigation;

/// <summary>
/// A staff member on duty in the store. Idle, it hosts at the active host table, where customers
/// are seated. Given a serving task it walks to a product counter, takes a dish (taking
/// productPreparationTime), carries it to the customer's table and waits there until the customer
/// has taken productBeingCarried. A sleeping staff member does nothing. Its abilities come from its
/// level's values through GetAbility and StaffManager.StaffAbilityLimitDatas.
/// </summary>
public class Staff : MonoBehaviour {

	public StaffData staffData;
	public StaffState state = StaffState.Init;
	public Animation animationStaff;
	/// <summary>
	/// Where a carried dish sits; above the staff member's hands when not set.
	/// </summary>
	public Transform carryPoint;

	[HideInInspector]
	public Product productBeingCarried;

	[HideInInspector]
	public float speed, productPreparationTime, tipsChance, tipsQuantityRatio, makeCustomerHappyChance, makeCustomerHappyPower;

	private SimpleWalkAgentComponent _walker;
	private StaffPathChecker _pathChecker;
	private StaffServiceManager.ServiceTask _task;
	private StaffServeable _site;
	private StaffDutyStatus _siteStatus;
	private PathManagerComponent _pathManager;
	private IPathRequestQuery _pathRequest;
	private Vector3 _goal;
	private float _retryTime = -1, _preparedTime;
	private bool _isSleeping, _isPathChecked, _isGoingToWait;

	/// <summary>
	/// A value of the staff's level table (0..maxLv) as an ability between the limits, e.g. speed 2
	/// of maxLv 4 with limits 1 and 3 gives 2.
	/// </summary>
	public static float GetAbility(int lvValue, StaffAbilityLimitData limitData) {
		if (limitData.maxLv <= 0) {
			return limitData.minAbility;
		}
		return Mathf.Lerp(limitData.minAbility, limitData.maxAbility, (float)lvValue / limitData.maxLv);
	}

	void Awake() {
		_walker = GetComponent<SimpleWalkAgentComponent>();
		if (_walker == null) {
			_walker = gameObject.AddComponent<SimpleWalkAgentComponent>();
		}
		if (animationStaff == null) {
			animationStaff = GetComponentInChildren<Animation>();
		}
		_pathChecker = new StaffPathChecker(this);
	}

	void OnEnable() {
		SimpleWalkAgentComponent.OnNodeArrived += onNodeArrived;
	}

	void OnDisable() {
		SimpleWalkAgentComponent.OnNodeArrived -= onNodeArrived;
	}

	void OnDestroy() {
		stop();
	}

	public void init(StaffData sd) {
		staffData = sd;
		updateAbilities();
		onDutyStateChanged(StaffManager.StaffSaveDatas[sd.staffID].staffDutyState);
	}

	public void updateAbilities() {
		StaffSaveData ssd;
		if (!StaffManager.StaffSaveDatas.TryGetValue(staffData.staffID, out ssd)) {
			return;
		}
		StaffLvData lv = staffData.staffLvData[Mathf.Clamp(ssd.currentLv, 0, staffData.staffLvData.Length - 1)];
		speed = getAbility(lv.speed, StaffAbilityType.Speed);
		productPreparationTime = getAbility(lv.speed, StaffAbilityType.ProductPreparationTime);
		tipsChance = getAbility(lv.bonusTips, StaffAbilityType.TipsChance);
		tipsQuantityRatio = getAbility(lv.bonusTips, StaffAbilityType.TipsQuantityRatio);
		makeCustomerHappyChance = getAbility(lv.bonusHappiness, StaffAbilityType.MakeCustomerHappyChance);
		makeCustomerHappyPower = getAbility(lv.bonusHappiness, StaffAbilityType.MakeCustomerHappyPower);
		if (speed > 0) {
			_walker.m_maxSpeed = speed;
		}
	}

	float getAbility(int lvValue, StaffAbilityType abilityType) {
		StaffAbilityLimitData limitData;
		return StaffManager.StaffAbilityLimitDatas.TryGetValue(abilityType, out limitData) ? GetAbility(lvValue, limitData) : 0;
	}

	#region duty
	/// <summary>
	/// Asks which stations can be reached from here; the staff member waits until the answer.
	/// </summary>
	public void checkPaths() {
		stop();
		state = StaffState.Init;
		_isPathChecked = false;
		_pathChecker.check();
	}

	public void cancelPathCheck() {
		_pathChecker.cancel();
	}

	public void onPathsChecked() {
		_isPathChecked = true;
		if (state == StaffState.Init) {
			state = _isSleeping ? StaffState.Sleeping : StaffState.Idle;
		}
	}

	public List<ProductCounter> getReachableProductCounters() {
		return _pathChecker.reachableProductCounters;
	}

	/// <summary>
	/// Sleeping and waiting to be woken, the staff member gives up its work; awake, it starts again.
	/// </summary>
	public void onDutyStateChanged(StaffDutyState sds) {
		_isSleeping = sds == StaffDutyState.Sleeping || sds == StaffDutyState.WaitWakeUp;
		if (state == StaffState.Init || state == StaffState.None) {
			return;
		}
		if (_isSleeping && state != StaffState.Sleeping) {
			dropTask(true);
			leaveSite();
			stopWalking();
			state = StaffState.Sleeping;
		}
		else if (!_isSleeping && state == StaffState.Sleeping) {
			state = StaffState.Idle;
		}
	}

	/// <summary>
	/// Stops all work and walking where it stands (design mode, going off duty).
	/// </summary>
	public void stop() {
		dropTask(false);
		leaveSite();
		stopWalking();
		state = StaffState.None;
	}

	public bool canServe() {
		return _isPathChecked && !_isSleeping && _task == null
			&& (state == StaffState.Idle || state == StaffState.GoToHostTable || state == StaffState.DoingReception);
	}
	#endregion

	#region tasks
	public void goToHostTable() {
		HostTable ht = getHostTable();
		if (ht == null || !_pathChecker.canReachHostTable || ht.isStaffOnDuty()) {
			return;
		}
		takeSite(ht, ht.staffDutyStatus);
		walkTo(StaffPathChecker.GetStandPosition(ht), StaffState.GoToHostTable);
	}

	/// <summary>
	/// With someone else at the host table, an idle staff member waits by a counter it can reach.
	/// </summary>
	void goToWait() {
		List<ProductCounter> counters = _pathChecker.reachableProductCounters;
		if (counters.Count == 0 || !counters[0]) {
			return;
		}
		_goal = StaffPathChecker.GetStandPosition(counters[0]);
		requestPath();
		_isGoingToWait = true;
	}

	HostTable getHostTable() {
		return Store.CurrentStore ? Store.CurrentStore.activeHostTable : null;
	}

	public void takeTask(StaffServiceManager.ServiceTask task) {
		leaveSite();
		_task = task;
		takeSite(task.table, task.table.staffDutyStatus);
		walkTo(StaffPathChecker.GetStandPosition(task.counter), StaffState.GoToProductCounter);
	}

	bool isTaskValid() {
		return _task != null && StaffServiceManager.IsWaiting(_task);
	}

	void pickUpProduct() {
		Product p = _task.counter ? _task.counter.takeProduct() : null;
		if (p == null) {
			ProductCounter pc = StaffServiceManager.FindProductCounter(this);
			if (pc != null) {
				_task.counter = pc;
				walkTo(StaffPathChecker.GetStandPosition(pc), StaffState.GoToProductCounter);
			}
			else {
				dropTask(true);
			}
			return;
		}
		_task.isProductTaken = true;
		productBeingCarried = p;
		Transform t = p.getTransform();
		t.parent = carryPoint ? carryPoint : transform;
		t.localPosition = carryPoint ? Vector3.zero : new Vector3(0, 1, 0.3f);
		walkTo(StaffPathChecker.GetStandPosition(_task.customer), StaffState.GoToCustomerTable);
	}

	/// <summary>
	/// Ends the task: a dish still carried goes back to its counter (or is thrown away), the table
	/// is freed and, with requeue, a customer still waiting gets the task back in the queue.
	/// </summary>
	public void dropTask(bool requeue) {
		if (_task == null) {
			return;
		}
		StaffServiceManager.ServiceTask t = _task;
		_task = null;
		if (productBeingCarried != null) {
			if (!t.counter || !t.counter.putBackProduct(productBeingCarried)) {
				productBeingCarried.destroy();
			}
			productBeingCarried = null;
		}
		leaveSite();
		stopWalking();
		StaffServiceManager.RemoveTask(t, requeue);
		state = _isSleeping ? StaffState.Sleeping : StaffState.Idle;
	}

	void takeSite(StaffServeable site, StaffDutyStatus status) {
		leaveSite();
		_site = site;
		_siteStatus = status;
		site.setStaffOnDuty(this, false);
	}

	void leaveSite() {
		if (_site != null && _siteStatus.staffOnDuty == this) {
			_site.setStaffOnDuty(null, false);
		}
		_site = null;
		_siteStatus = null;
	}
	#endregion

	void Update() {
		if (_retryTime >= 0 && Time.time >= _retryTime) {
			requestPath();
		}

		switch (state) {
		case StaffState.Idle:
			if (StaffServiceManager.IsEnabled) {
				goToHostTable();
				if (state == StaffState.Idle && !_isGoingToWait) {
					goToWait();
				}
			}
			break;
		case StaffState.GoToHostTable:
		case StaffState.DoingReception:
			if (!getHostTable() || (Object)_site != getHostTable()) {
				leaveSite();
				stopWalking();
				state = StaffState.Idle;
			}
			break;
		case StaffState.GoToProductCounter:
		case StaffState.GoToCustomerTable:
			if (!isTaskValid()) {
				dropTask(false);
			}
			break;
		case StaffState.ProductPreparation:
			if (!isTaskValid()) {
				dropTask(false);
			}
			else if (Time.time >= _preparedTime) {
				pickUpProduct();
			}
			break;
		case StaffState.StayAtCustomerTable:
			// The customer takes the dish from productBeingCarried.
			if (productBeingCarried == null || !isTaskValid()) {
				dropTask(false);
			}
			break;
		}

		animate();
	}

	void animate() {
		if (!animationStaff) {
			return;
		}
		switch (state) {
		case StaffState.GoToHostTable:
		case StaffState.GoToProductCounter:
		case StaffState.GoToCustomerTable:
			animationStaff.CrossFade("walk0");
			break;
		case StaffState.Sleeping:
			animationStaff.CrossFade("sleep0");
			break;
		default:
			animationStaff.CrossFade("idle0");
			break;
		}
	}

	#region walking
	void walkTo(Vector3 goal, StaffState walkState) {
		state = walkState;
		_goal = goal;
		requestPath();
	}

	/// <summary>
	/// Without a path manager the staff member steps straight there. A goal with no path yet is
	/// asked for again a second later.
	/// </summary>
	void requestPath() {
		stopWalking();
		_pathManager = StaffPathChecker.GetPathManager();
		if (_pathManager == null) {
			transform.position = _goal;
			onArrived();
			return;
		}
		_pathRequest = _pathManager.RequestPathPlan(transform.position, _goal, StaffPathChecker.GetOpenNodes(_pathManager, _goal), onPathPlanned);
	}

	void onPathPlanned(IPathRequestQuery q) {
		if (q != _pathRequest || this == null) {
			return;
		}
		_pathRequest = null;
		if (q.HasSuccessfullyCompleted()) {
			_walker.SteerAlongPath(q.GetSolutionPath(), _pathManager.m_pathTerrainComponent.PathGrid);
		}
		else {
			_retryTime = Time.time + 1;
		}
	}

	void stopWalking() {
		if (_pathRequest != null && _pathManager) {
			_pathManager.CancelRequest(_pathRequest);
		}
		_pathRequest = null;
		_retryTime = -1;
		_isGoingToWait = false;
		if (_walker) {
			_walker.StopSteering();
		}
	}

	void onNodeArrived(SimpleWalkAgentComponent swac) {
		if (swac.gameObject == gameObject) {
			onArrived();
		}
	}

	void onArrived() {
		switch (state) {
		case StaffState.GoToHostTable:
			_site.setStaffAtSite(true);
			state = StaffState.DoingReception;
			break;
		case StaffState.GoToProductCounter:
			_preparedTime = Time.time + productPreparationTime;
			state = StaffState.ProductPreparation;
			break;
		case StaffState.GoToCustomerTable:
			_site.setStaffAtSite(true);
			state = StaffState.StayAtCustomerTable;
			break;
		}
	}
	#endregion
}
