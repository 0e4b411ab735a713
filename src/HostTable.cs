using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// A host table that a staff member can serve and a customer can enter and stay at. Available
/// entrance points come from the checked, unblocked flags at init time. Duty state lives in
/// staffDutyStatus, where "on duty" means a staff member is assigned and "at site" also needs the
/// site flag.
/// </summary>
public class HostTable : NormalFacility, Enterable, Stayable, StaffServeable {
	
	public List<EntrancePoint> entrancePoints;
	public StayPoint stayPoint;
	public Transform focusPoint;

	[HideInInspector]public List<EntrancePoint> availableEntrancePoints;
	[HideInInspector]public EntrancePoint closestAvailableEntrancePointToDoor; 

	public StaffDutyStatus staffDutyStatus;
	
	public void init(){
		fetchAvailableEntrancePoints();
	}

	//Stayable

	public StayPoint getStayPoint(){
		return stayPoint;
	}

	//Enterable
	
	public List<EntrancePoint> getEntrancePoints(){
		return entrancePoints;
	}
	
	/// <summary>
	/// The same filtering as Chair. Points not yet checked for blocking are excluded.
	/// </summary>
	public void fetchAvailableEntrancePoints(){
		availableEntrancePoints = new List<EntrancePoint>();
		foreach(EntrancePoint ep in entrancePoints){
			if(ep.checkedBlocking && !ep.isBlocked){
				availableEntrancePoints.Add(ep);
			}
		}
	}
	public List<EntrancePoint> getAvailableEntrancePoints(){
		return availableEntrancePoints;
	}
	
	//Staffable
	
	public void setStaffOnDuty(Staff s,bool isAtSite){
		// Assigns the staff member and the at-site flag together. Passing null marks the table as
		// having no staff on duty.
		staffDutyStatus.staffOnDuty = s;
		staffDutyStatus.isDutyStaffAtSite = isAtSite;
	}
	
	public void setStaffAtSite(bool isAtSite){
		staffDutyStatus.isDutyStaffAtSite = isAtSite;
	}
	
	public bool isStaffAtSite(){
		// The at-site flag counts only while a staff member is assigned, so a stale true is
		// ignored after the staff member is cleared.
		return isStaffOnDuty() && staffDutyStatus.isDutyStaffAtSite;
	}
	
	public bool isStaffOnDuty(){
		return staffDutyStatus.staffOnDuty != null;
	}
}
