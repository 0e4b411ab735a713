/*
 * Per-staff settings read from XML/StaffData: hire and recovery prices, recovery time and
 * per-level data.
 */
using System;

[Serializable]
public class StaffData
{
	public string staffID;
	public string staffName;
	public string normalThumbnailPath;
	public string sleepThumbnailPath;
	public StaffLvData[] staffLvData;
	public CurrencyType currencyType;
	public int hirePrice;
	public CurrencyType recoverCurrenyType;
	public int recoverPrice;
	public int recoverNeedSec;
	/// <summary>
	/// Seconds of work each health point of the current level adds to the base working time.
	/// </summary>
	public int workSecPerHealth;
}
