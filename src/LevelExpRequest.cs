/*
 * Serializable row giving the experience a level needs and that level's gift.
 */
using System;

[Serializable]
public class LevelExpRequest
{
	public int level;
	public int expNeed;
	public GiftInfo giftInfo;
}
