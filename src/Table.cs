using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A table that owns up to maxNumChairsToOwn chairs, holds at most one served object at its attach
/// point, and records which staff member serves it. Chairs add themselves to ownedChairs, and init
/// clears the list. Placing an object parents it to the attach point, and removing it destroys the
/// object.
/// </summary>
public class Table : NormalFacility, StaffServeable {
	
	[HideInInspector]public TablePlaceable objectServed;
	public AttachPoint attachPoint;
	
	/// <summary>
	/// Chair.checkAndSetBelongTo stops adding chairs once ownedChairs reaches this count.
	/// </summary>
	public int maxNumChairsToOwn = 1;
	[HideInInspector]public List<Chair> ownedChairs = new List<Chair>();

	public StaffDutyStatus staffDutyStatus;
	
	public void init(){
		ownedChairs = new List<Chair>();
	}
	
	public bool doesTableHaveAnyChair(){
		return ownedChairs != null && ownedChairs.Count > 0;
	}
	
	//object values
	public void putObjectOnTable(TablePlaceable tp){

		// A second object is refused while one is being served, and the first stays in place.
		if(objectServed != null){
			Debug.LogWarning("Table already serving object");
			return;
		}

		Transform t = tp.getTransform();
		// After parenting, the zero local rotation and position snap the object exactly onto the
		// attach point.
		t.parent = attachPoint.transform;

		t.localEulerAngles = Vector3.zero;
		t.localPosition = Vector3.zero;

		objectServed = tp;
	}
	
	public void removeObjectFromTable(){
		if(objectServed != null){
			// Destroys the served object rather than detaching it. Calling this with nothing
			// served does nothing.
			objectServed.destroy();
			objectServed = null;
		} else {
		
		}
	}
	
	//Staffable
	
	public void setStaffOnDuty(Staff s,bool isAtSite){
		staffDutyStatus.staffOnDuty = s;
		staffDutyStatus.isDutyStaffAtSite = isAtSite;
	}
	
	public void setStaffAtSite(bool b){
		staffDutyStatus.isDutyStaffAtSite = b;
	}
	
	public bool isStaffAtSite(){
		// True only when a staff member is assigned and the at-site flag is set.
		return isStaffOnDuty() && staffDutyStatus.isDutyStaffAtSite;
	}
	
	public bool isStaffOnDuty(){
		return staffDutyStatus.staffOnDuty != null;
	}
}
