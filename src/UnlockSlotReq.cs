/*
 * Holds two public integers, level and UnlockProductCreator, with no behavior.
 */
using UnityEngine;

public class UnlockSlotReq
{
    public int level;
    public int UnlockProductCreator;
}
