/*
 * Persisted VIP state: the next allowed VIP time and appearance counts keyed by asset path.
 */
using UnityEngine;
using System;

public class VIPSaveData {
    public DateTime nextVIPTime;
    public SerializableDictionary<string, int> numAppearances;
}
