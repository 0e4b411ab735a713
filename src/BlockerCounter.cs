/*
 * Keeps one global blocker count and an on/off flag in static members, so every caller shares the
 * same values without needing an instance.
 */
using UnityEngine;

public class BlockerCounter : MonoBehaviour {

    public static int blockerCount = 0;

    public static bool isBlockerOn = false;

    public static void IncreaseCountBlocker()
    {
        blockerCount++;
    }

    public static void DecreaseCountBlocker()
    {
        blockerCount--;

        // Clamps the count at zero, so an extra decrease never leaves it negative.
        blockerCount = Mathf.Max(blockerCount, 0);
    }

    public static void ActiveBlocker()
    {
        isBlockerOn = true;
    }

    public static void DeactiveBlocker()
    {
        isBlockerOn = false;
    }
}
