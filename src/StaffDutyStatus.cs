/// <summary>
/// Which staff member serves a host table or table, and whether that staff member has reached it
/// yet. A staff member is set on duty when it sets off and at site when it arrives.
/// </summary>
[System.Serializable]
public class StaffDutyStatus {
	public Staff staffOnDuty;
	public bool isDutyStaffAtSite;
}
