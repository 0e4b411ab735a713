using System.Xml.Serialization;


/// <summary>
/// One reward of a quest; the reward type string is matched exactly, e.g. "coins", "pCoins", "exp"
/// or "item".
/// </summary>
[System.Serializable]
public class RewardData
{
	// Coins / pCoins / Item / EXP / EnergyBar(physical energy)
	public string		rewardType;
	public float		amount;
	public string		additionalInfo;
	
	public RewardData(){}
}
