using UnityEngine;

public static class OptimizationUtils
{
	/// <summary>
	/// Frees unused assets once the managed heap has grown to memoryLimitMB.
	/// </summary>
	public static void UnloadResourceAssets(float memoryLimitMB)
	{
		if (System.GC.GetTotalMemory(false) / (1024f * 1024f) >= memoryLimitMB)
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
}
