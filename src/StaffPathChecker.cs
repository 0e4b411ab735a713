using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Navigation;

/// <summary>
/// Finds out which of the store's stations a staff member can walk to from where it stands: the
/// active host table and each product counter. The path manager answers a frame later; then the
/// staff member is told and OnPathsChecked is raised (the staff book listens).
/// </summary>
public class StaffPathChecker {

	public delegate void StaffPathCheckerDelegate(StaffPathChecker spc);
	public static event StaffPathCheckerDelegate OnPathsChecked;

	public Staff staff;
	public bool canReachHostTable;
	public List<ProductCounter> reachableProductCounters = new List<ProductCounter>();

	private PathManagerComponent _pathManager;
	private Dictionary<IPathRequestQuery, Object> _requests = new Dictionary<IPathRequestQuery, Object>();

	public StaffPathChecker(Staff s) {
		staff = s;
	}

	public void check() {
		cancel();
		canReachHostTable = false;
		reachableProductCounters = new List<ProductCounter>();

		Store store = Store.CurrentStore;
		_pathManager = GetPathManager();
		if (store != null) {
			foreach (ProductCounter pc in store.productCounters) {
				if (pc && pc.gameObject.activeInHierarchy) {
					request(GetStandPosition(pc), pc);
				}
			}
			if (store.activeHostTable) {
				request(GetStandPosition(store.activeHostTable), store.activeHostTable);
			}
		}
		if (_requests.Count == 0) {
			finish();
		}
	}

	/// <summary>
	/// Without a path manager every station counts as reachable.
	/// </summary>
	void request(Vector3 goal, Object target) {
		if (_pathManager == null) {
			setReachable(target);
			return;
		}
		IPathRequestQuery q = _pathManager.RequestPathPlan(staff.transform.position, goal, GetOpenNodes(_pathManager, goal), onRequestCompleted);
		_requests[q] = target;
	}

	void onRequestCompleted(IPathRequestQuery q) {
		Object target;
		if (!_requests.TryGetValue(q, out target)) {
			return;
		}
		_requests.Remove(q);
		if (q.HasSuccessfullyCompleted()) {
			setReachable(target);
		}
		if (_requests.Count == 0) {
			finish();
		}
	}

	void setReachable(Object target) {
		if (target is HostTable) {
			canReachHostTable = true;
		}
		else {
			reachableProductCounters.Add(target as ProductCounter);
		}
	}

	public bool isChecking() {
		return _requests.Count > 0;
	}

	public void cancel() {
		if (_pathManager != null) {
			foreach (IPathRequestQuery q in _requests.Keys) {
				_pathManager.CancelRequest(q);
			}
		}
		_requests.Clear();
	}

	void finish() {
		if (staff) {
			staff.onPathsChecked();
		}
		if (OnPathsChecked != null) {
			OnPathsChecked(this);
		}
	}

	public static PathManagerComponent GetPathManager() {
		if (GameController.PathManager) {
			return GameController.PathManager;
		}
		return Object.FindObjectOfType(typeof(PathManagerComponent)) as PathManagerComponent;
	}

	/// <summary>
	/// Lets a path end in the goal's cell even when a footprint covers it (a stand point by a
	/// station).
	/// </summary>
	public static List<int> GetOpenNodes(PathManagerComponent pathManager, Vector3 goal) {
		int node = pathManager.m_pathTerrainComponent.PathGrid.GetPathNodeIndex(goal);
		return node >= 0 ? new List<int> { node } : null;
	}

	public static Vector3 GetStandPosition(HostTable ht) {
		return ht.stayPoint ? ht.stayPoint.transform.position : front(ht.transform);
	}

	public static Vector3 GetStandPosition(ProductCounter pc) {
		return pc.stayPoint ? pc.stayPoint.transform.position : front(pc.transform);
	}

	/// <summary>
	/// Beside a seated customer's chair, where the customer came from.
	/// </summary>
	public static Vector3 GetStandPosition(Customer c) {
		Chair chair = c.targetChair;
		if (chair == null) {
			return c.transform.position;
		}
		return chair.closestAvailableEntrancePointToDoor ? chair.closestAvailableEntrancePointToDoor.transform.position : chair.transform.position;
	}

	static Vector3 front(Transform t) {
		return t.position + t.forward * Store.GridSize;
	}
}
