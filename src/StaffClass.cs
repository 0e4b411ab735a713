/*
 * Plain data holders for staff: per-ability limits, per-level stats with the price to train from
 * that level, and the saved per-staff level, duty state and timers.
 */
using System;
using UnityEngine; 

public class StaffAbilityLimitData{
    public StaffAbilityType abilityType;
    public float minAbility;
    public float maxAbility;
    public int maxLv;
}

public class StaffLvData{
    public int speed;
    public int bonusTips;
    public int bonusHappiness;
    public int health;
    public CurrencyType currencyType;
    public int upgradePrice;
}
public class StaffSaveData{
    public string staffID;
    public int currentLv;
    public DateTime workFinishTime;
    public DateTime restFinishTime;
    public int workRemainingTime;
    public StaffDutyState staffDutyState;
    public bool isOnDuty;
    public bool isFirstTimeOnDuty;
}
