/*
 * Estimates the coins a store earns while the game isn't running. ComputeOfflineEarning refreshes
 * the snapshot of staff work time first. It returns 0 unless the store can open and has chairs,
 * stocked counters and staff. It then averages per-dish profit over the stocked product types, and
 * tip bonus and serving speed over on-duty staff. The time-based estimate is capped by the value
 * of all stock, scaled by EarningModifier and rounded, and the count of products sold goes back
 * through the ref parameter.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfflineEarningController : MonoBehaviour
{
	/// <summary>
	/// Maps each staff ID to its workRemainingTime at the last snapshot. It stays null until the
	/// first fetch, and while it is null ComputeOfflineEarning returns 0.
	/// </summary>
	public static Dictionary<string, int> LastWorkRemaingTimes;
	public static float EarningModifier = 0.87f;
	
	public static float AvgCustomerWalkTimeAtSmallestStore = 5f;
	public static float CustomerWalkTimeToStoreSizeIncreaseRatio = 0.4f;
	public static float AvgCustomerWaitAtTableTime = 8f;
	public static float AvgCustomerUseProductTime = 35f;
    /// <summary>
    /// The number of tables one on-duty staff member can serve grows linearly from 3 at speed 0 to
    /// 7 when speed equals the maximum level.
    /// </summary>
    public static int NumTablesCapableToServeAtMinSpeedLv = 3;
    public static int NumTablesCapableToServeAtMaxSpeedLv = 7;

	void Awake()
	{
		StaffManager.OnXMLInited += FetchStaffsWorkHoursLeft;
	}

	public static void FetchStaffsWorkHoursLeft()
	{
		LastWorkRemaingTimes = new Dictionary<string, int>();
		
		if (StaffManager.StaffSaveDatas != null)
		{
			foreach (KeyValuePair<string, StaffSaveData> kv in StaffManager.StaffSaveDatas)
			{
				LastWorkRemaingTimes[kv.Key] = kv.Value.workRemainingTime;
			}
		}
	}
	
	public static int ComputeOfflineEarning(float timeSpan, ref int numProductsSold)
	{
		if (LastWorkRemaingTimes == null)
		{
			Debug.LogWarning("Staff data not inited yet");
			return 0;
		}
		
		Store s = Store.CurrentStore;
		
		FetchStaffsWorkHoursLeft();
		
		if (!s.canOpenStore)
		{
			return 0;
		}
		if (s.initialNumAvailableChairs == 0)
		{
			return 0;
		}
		if (s.nonEmptyProductCounters.Count == 0)
		{
			return 0;
		}
		if (StaffManager.StaffSaveDatas.Count == 0)
		{
			return 0;
		}
		
		float avgProfitPerDish = 0;
		float potentialProfit = 0f;
	    float potentialProfitHelper = 0;
		int numDishesIfSellOut = 0;
		int numProductTypes = 0;

		foreach (ProductCounter pc in s.nonEmptyProductCounters)
		{
			// Counters with a missing pool or zero quantity add nothing, and products without
			// generic data are skipped and are not counted as a type.
			if (pc.productPool != null && pc.productPool.quantity > 0)
			{
                if (ProductSystem.GetProductGenericData(pc.productPool.product.productLifeCycleCategoryIndex, pc.productPool.product.productLifeCycleItemIndex) != null)
                {
                    float earningPerDish = ProductSystem.GetProductGenericData(pc.productPool.product.productLifeCycleCategoryIndex, pc.productPool.product.productLifeCycleItemIndex).coinsEarnedPerDish;

                    // The helper adds each type's per-dish earning once, so the average ignores
                    // quantity, while potentialProfit is the value of all stock. With types
                    // earning 10 and 20 and 5 and 1 in stock, the average is 15 and the potential
                    // profit is 70.
                    potentialProfitHelper += earningPerDish;
                    potentialProfit += pc.productPool.quantity * ProductSystem.GetProductGenericData(pc.productPool.product.productLifeCycleCategoryIndex, pc.productPool.product.productLifeCycleItemIndex).coinsEarnedPerDish;
                    numDishesIfSellOut += pc.productPool.quantity;
                    numProductTypes++;
                }
                else
                {
                    Debug.LogWarning("Product data not exist, ignore.");
                }
			}
		}

		float avgTipsBonus = 0;
		float avgSpeedRatio = 0;
        int numStaffOnDuty = 0;
		
		StaffAbilityLimitData tipsChanceLimitData = StaffManager.StaffAbilityLimitDatas[StaffAbilityType.TipsChance];
		StaffAbilityLimitData tipsQuantityLimitData = StaffManager.StaffAbilityLimitDatas[StaffAbilityType.TipsQuantityRatio];
		StaffAbilityLimitData speedLimitData = StaffManager.StaffAbilityLimitDatas[StaffAbilityType.Speed];
		
		StaffSaveData ssd;
		//Here for loop iterates all the staffs in the game (no matter on duty or not). Inner layer does filter.
		foreach (KeyValuePair<string, StaffSaveData> kv in StaffManager.StaffSaveDatas)
		{
			ssd = kv.Value;
			
			if (ssd.isOnDuty == false)
			{
				continue;
			}
			
			if (StaffManager.StaffDatasMap.ContainsKey(ssd.staffID))
			{
				StaffLvData lvData = StaffManager.StaffDatasMap[ssd.staffID].staffLvData[ssd.currentLv];
				// Each staff member adds the product of two abilities derived from bonusTips; this
				// sum is divided by the on-duty count below.
				avgTipsBonus += Staff.GetAbility(lvData.bonusTips, tipsQuantityLimitData) * Staff.GetAbility(lvData.bonusTips, tipsChanceLimitData);
				// Work share times servable tables: 30 remaining out of a 60 time span gives 0.5 ×
				// tables.
				avgSpeedRatio += Mathf.Clamp(LastWorkRemaingTimes[ssd.staffID] / timeSpan, 0, 1) //clamped between 0 and 1 to prevent letting the staff be "too off duty" before his worktime fill up before he starts serving
					* (NumTablesCapableToServeAtMinSpeedLv + (NumTablesCapableToServeAtMaxSpeedLv-NumTablesCapableToServeAtMinSpeedLv) * lvData.speed / speedLimitData.maxLv);
				numStaffOnDuty++;	
			}
			else
			{
				Debug.LogWarning("Staff data not exist, ignore.");
			}
		}

		// Guards the divisions below, which would otherwise divide by zero.
		if (numStaffOnDuty == 0 || numProductTypes == 0)
		{
			return 0;
		}

		avgTipsBonus = avgTipsBonus / numStaffOnDuty;
		

		avgProfitPerDish = (potentialProfitHelper / numProductTypes) * (1 + avgTipsBonus);
		
		// Capped at 1, so staff who could serve 10 tables in a store with 6 chairs count as full
		// capacity.
		float servingCapacityRatio = Mathf.Min(avgSpeedRatio / s.initialNumAvailableChairs, 1);
		// The inverse of the seconds per customer: use time, plus wait time, plus walk time. Walk
		// time grows by 40% for each MinArea of extra store area. At twice MinArea the walk is 5 ×
		// 1.4 = 7, giving a 50 s cycle and 0.02 customers per second.
		float maxServingCapacityPerTablePerSec = 1 / (AvgCustomerUseProductTime + AvgCustomerWaitAtTableTime + (AvgCustomerWalkTimeAtSmallestStore * (1 + CustomerWalkTimeToStoreSizeIncreaseRatio * (s.storeData.numCols * s.storeData.numRow - Store.MinArea) / Store.MinArea)));
		float avgCustomerGenerationPerMinPerChair = Mathf.Min(s.getCustomerGenerationPerMin(1f) / 60f / s.initialNumAvailableChairs, maxServingCapacityPerTablePerSec);
		float avgProductSoldPerMin = avgCustomerGenerationPerMinPerChair * s.initialNumAvailableChairs * servingCapacityRatio;
        float avgHourlyProfit = avgProfitPerDish * avgProductSoldPerMin;
		
		//use product sold to compute on-duty staff tips bonus
		float offlineEstimateEarning = Mathf.Min(avgHourlyProfit * timeSpan, potentialProfit * (1 + avgTipsBonus));

		float retVal = EarningModifier * offlineEstimateEarning;
		// Rounds the sold count up, so a return of 100 coins at 30 per dish reports 4 products.
		numProductsSold = (int)Mathf.Ceil(retVal / avgProfitPerDish);
		return (int)Mathf.Round(retVal);
	}
}
