/*
 * Serializable player save: currencies, level and experience, owned product-creator slots, likes,
 * and first login and last logout times.
 */
using System;

[Serializable]
public class PlayerData
{
	public string ID;
	public int basicCoins;
	public int premiumCoins;
	public int playerLevel;
	public int playerExp;
	public int ownProductCreatorSlot;
	public int numBeingLikes;
	public int numLikesToClaim;
	public DateTime lastLogoutTime;
	public DateTime FirstLoginTime;
}
