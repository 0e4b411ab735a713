using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The queue of serving tasks. A customer who reaches a host table with no staff there asks for
/// reception; a seated customer asking for a product asks for a dish. Each frame (StaffManager's
/// Update) the pending tasks are handed out in order to free staff on duty: reception to an idle
/// one, a dish to the nearest free one that can reach a counter with a dish nobody has claimed yet,
/// one dish at a time per table. A customer who leaves angry takes its tasks away.
/// </summary>
public class StaffServiceManager {

	public class ServiceTask {
		public ServiceType serviceType;
		public Customer customer;
		public Table table;
		public ProductCounter counter;
		public Staff staff;
		public bool isProductTaken;
	}

	public static bool IsEnabled = true;

	private static List<ServiceTask> _PendingTasks = new List<ServiceTask>();
	private static List<ServiceTask> _AssignedTasks = new List<ServiceTask>();

	public static void AddListeners() {
		RemoveListeners();
		Customer.OnCustomerReachedHostTable += onCustomerReachedHostTable;
		Customer.OnCustomerRequestedProduct += onCustomerRequestedProduct;
		Customer.OnEmotionChanged += onEmotionChanged;
	}

	public static void RemoveListeners() {
		Customer.OnCustomerReachedHostTable -= onCustomerReachedHostTable;
		Customer.OnCustomerRequestedProduct -= onCustomerRequestedProduct;
		Customer.OnEmotionChanged -= onEmotionChanged;
	}

	static void onCustomerReachedHostTable(Customer c) {
		if (c.targetHostTable && !c.targetHostTable.isStaffOnDuty()) {
			addTask(ServiceType.Reception, c, null);
		}
	}

	static void onCustomerRequestedProduct(Customer c) {
		if (c.getTableUsed()) {
			addTask(ServiceType.ProductServing, c, c.getTableUsed());
		}
	}

	static void onEmotionChanged(Customer c, EmotionType et) {
		if (et == EmotionType.Angry) {
			_PendingTasks.RemoveAll(t => t.customer == c);
		}
	}

	static void addTask(ServiceType st, Customer c, Table t) {
		ServiceTask task = new ServiceTask();
		task.serviceType = st;
		task.customer = c;
		task.table = t;
		_PendingTasks.Add(task);
	}

	/// <summary>
	/// Whether the task's customer still waits for it.
	/// </summary>
	public static bool IsWaiting(ServiceTask t) {
		if (t.customer == null) {
			return false;
		}
		if (t.serviceType == ServiceType.Reception) {
			return t.customer.state == CustomerState.GoToReception || t.customer.state == CustomerState.WaitAtReception || t.customer.state == CustomerState.AskForChair;
		}
		return t.table && t.customer.state == CustomerState.WaitToUseProduct;
	}

	public static void AssignTasks() {
		if (!IsEnabled) {
			return;
		}
		for (int i = 0; i < _PendingTasks.Count; i++) {
			ServiceTask t = _PendingTasks[i];
			if (!IsWaiting(t) || (t.serviceType == ServiceType.Reception && (!t.customer.targetHostTable || t.customer.targetHostTable.isStaffOnDuty()))) {
				_PendingTasks.RemoveAt(i--);
				continue;
			}

			if (t.serviceType == ServiceType.Reception) {
				foreach (Staff s in StaffManager.GetStaffsOnDuty()) {
					if (s.state == StaffState.Idle && s.canServe()) {
						_PendingTasks.RemoveAt(i--);
						s.goToHostTable();
						break;
					}
				}
				continue;
			}

			if (t.table.isStaffOnDuty() || t.table.objectServed != null) {
				continue;
			}
			Staff staff = null;
			ProductCounter counter = null;
			float minDist = float.PositiveInfinity;
			foreach (Staff s in StaffManager.GetStaffsOnDuty()) {
				ProductCounter pc = s.canServe() ? FindProductCounter(s) : null;
				if (pc == null) {
					continue;
				}
				// Staff free of the host table go first.
				float d = (pc.transform.position - s.transform.position).sqrMagnitude + (s.state == StaffState.Idle ? 0 : 10000);
				if (d < minDist) {
					minDist = d;
					staff = s;
					counter = pc;
				}
			}
			if (staff == null) {
				if (Store.CurrentStore && Store.CurrentStore.nonEmptyProductCounters.Count == 0) {
					TutorSystem.ShowGameTips(TipsType.NoProduct);
				}
				continue;
			}
			_PendingTasks.RemoveAt(i--);
			t.counter = counter;
			t.staff = staff;
			_AssignedTasks.Add(t);
			staff.takeTask(t);
		}
	}

	/// <summary>
	/// The nearest counter the staff member can reach that still has a dish no other task has
	/// claimed.
	/// </summary>
	public static ProductCounter FindProductCounter(Staff s) {
		ProductCounter best = null;
		float minDist = float.PositiveInfinity;
		foreach (ProductCounter pc in s.getReachableProductCounters()) {
			if (!pc || pc.productPool == null || pc.productPool.quantity <= numClaims(pc)) {
				continue;
			}
			float d = (pc.transform.position - s.transform.position).sqrMagnitude;
			if (d < minDist) {
				minDist = d;
				best = pc;
			}
		}
		return best;
	}

	static int numClaims(ProductCounter pc) {
		int n = 0;
		foreach (ServiceTask t in _AssignedTasks) {
			if (t.counter == pc && !t.isProductTaken) {
				n++;
			}
		}
		return n;
	}

	/// <summary>
	/// A staff member is done with its task; a task given up while its customer still waits goes
	/// back to the front of the queue when requeue is set.
	/// </summary>
	public static void RemoveTask(ServiceTask t, bool requeue) {
		_AssignedTasks.Remove(t);
		t.staff = null;
		t.counter = null;
		t.isProductTaken = false;
		if (requeue && IsWaiting(t)) {
			_PendingTasks.Insert(0, t);
		}
	}

	public static void RemoveTasksAssignedFromAllStaffs() {
		foreach (ServiceTask t in _AssignedTasks.ToArray()) {
			if (t.staff) {
				t.staff.dropTask(false);
			}
		}
		_AssignedTasks.Clear();
	}

	public static void RemoveAllPendingTasks() {
		_PendingTasks.Clear();
	}

	public static void Reset() {
		_PendingTasks.Clear();
		_AssignedTasks.Clear();
		IsEnabled = true;
	}
}
