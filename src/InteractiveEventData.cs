/*
 * Serializable definition of one interactive event: its model and animations, premium-coin chance,
 * gifts and appear places.
 */
using System;

[Serializable]
public class InteractiveEventData
{
	public string ID;
	public string modelPath;
	public string activeAnimation;
	public string idleAnimation;
	public int chanceToGetPremiumCoins;
	public GiftInfo[] interactiveEventGift;
	public InteractiveEventAppearPlaceInfo[] interactiveEventAppearPlaceInfo;
}
