/*
 * A chair finds which table it belongs to and which of its entrance points are open. Tables are
 * found with a physics sphere test at a point, where exactly one table must be hit. init stores
 * the door, filters entrance points to those already checked and not blocked, and then picks the
 * available point nearest the door. checkAndSetBelongTo links the chair and the table in front in
 * both directions, but only while the table still has room for another chair.
 */
using UnityEngine;
using System.Collections.Generic;


public class Chair : NormalFacility, Enterable{

	public Table belongTo;
	public bool isOccupied;

	[HideInInspector]public List<EntrancePoint> availableEntrancePoints;
	[HideInInspector]public EntrancePoint closestAvailableEntrancePointToDoor;
	public StayPoint stayPoint;
	public Transform tablePoint;
	public LayerMask checkTableMask;
	public List<EntrancePoint> entrancePoints;

	private Transform _door;

	public void init(Transform door){
		_door = door;
		fetchAvailableEntrancePoints();
		closestAvailableEntrancePointToDoor = findClosestAvailableEntrancePointTo(_door);
	}

	/// <summary>
	/// Links this chair to the table at tablePoint and adds it to that table's ownedChairs. If the
	/// table already owns maxNumChairsToOwn chairs, belongTo is left as it was. With no table in
	/// front, belongTo is cleared, but no table's list is changed.
	/// </summary>
	public void checkAndSetBelongTo(){
		Table t = getTableInFront();
		if (t) {
			if(t.ownedChairs.Count == t.maxNumChairsToOwn){
			} else {
				belongTo = t;
				t.ownedChairs.Add(this);
			}
		} else {
			belongTo = null;
		}
	}

	public Table getTableInFront(){
		return getTableAt(tablePoint.position);
	}

	/// <summary>
	/// Tries each entrance point position in list order and returns the first table found, or null.
	/// </summary>
	public Table getNonInFrontNeighbourTable(){
		foreach(EntrancePoint ep in entrancePoints){
			Table t = getTableAt(ep.transform.position);
			if(t){
				return t;
			}
		}
		return null;
	}

	public Table getFrontThenNeighbourTable(){
		Table t = getTableInFront();
		if(!t){
			t = getNonInFrontNeighbourTable();
		}
		return t;
	}

	/// <summary>
	/// Rebuilds the list on every call, so it reflects the current checkedBlocking and isBlocked
	/// flags. A point that has not been checked yet counts as unavailable.
	/// </summary>
	public void fetchAvailableEntrancePoints(){
		availableEntrancePoints = new List<EntrancePoint>();
		foreach(EntrancePoint ep in entrancePoints){
			if(ep.checkedBlocking && !ep.isBlocked){
				availableEntrancePoints.Add(ep);
			}
		}
	}
	/// <summary>
	/// Compares squared distances, which picks the same nearest point without a square root.
	/// Returns null when no entrance point is available.
	/// </summary>
	private EntrancePoint findClosestAvailableEntrancePointTo(Transform t){
		EntrancePoint minPoint = null;
		float minDist = float.PositiveInfinity;
		foreach(EntrancePoint ep in availableEntrancePoints){
			float d = Vector3.SqrMagnitude(ep.transform.position - t.position);
			if(d < minDist){
				minPoint = ep;
				minDist = d;
			}
		}
		return minPoint;
	}

	//Enterable

	public List<EntrancePoint> getEntrancePoints(){
		return entrancePoints;
	}
	public List<EntrancePoint> getAvailableEntrancePoints(){
		return availableEntrancePoints;
	}

	public Table getTableAt(Vector3 pt){
		// The radius is 0.3 of a grid cell, so the sphere only reaches colliders in the cell
		// around pt.
		Collider[] cs = Physics.OverlapSphere(pt, Store.GridSize * 0.3f, checkTableMask);

		List<Table> tbles = new List<Table>();
		foreach(Collider c in cs){
			Table t = c.GetComponent<Table>();
			if(t){
				tbles.Add(t);
			}
		}

		// Two or more tables at one point give null, the same result as no table at all.
		if(tbles.Count > 1){
			Debug.LogWarning("Is it even possible to have more than 1 table in the same tile?");
			return null;
		} else if(tbles.Count == 1){
			return tbles[0];
		} else {
			return null;
		}
	}
}
