/*
 * Holds the flags for tips shown only once; TutorSystem reads and writes it as XML.
 */
using UnityEngine;

public class TutorTipsSaveData
{
	public bool isCookerTipsShown = false;
	public bool isDesignExpTipsShown = false;
	public bool isStaffUpgradeTipsShown = false;
	public bool isHireTipsShown = false;
}
