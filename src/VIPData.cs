/*
 * One VIP definition: reward values, multipliers that default to 1, and names. The localized name
 * and description are looked up in the "VIP" section, using vipName and "DESC_" plus vipName as
 * keys.
 */
using UnityEngine;

public class VIPData {
    public string assetPath;
    public int unlockedLevel;
    public int productBuyTips;
    public int expReward;
    public float customerGenerationFreqMultiplier = 1;
	public float customerUseProductTimeMutliplier = 1;
	public float productPoolQuantityMultiplier = 1;
    public string vipName;
    public string description;
	public string thumbnailPath;

    public string localizedName {
        get {
            return Language.Get(vipName, "VIP");
        }
    }

    public string localizedDesc {
        get {
            return Language.Get("DESC_" + vipName, "VIP");
        }
    }
}
