// Stand-in for the path-finding plug-in: makes the cells under its object solid for path
// planning while it is enabled.
using System.Collections.Generic;
using SimpleAI;
using UnityEngine;

public class FootprintComponent : MonoBehaviour
{
	public static readonly List<FootprintComponent> ActiveFootprints = new List<FootprintComponent>();

	void OnEnable()
	{
		if (!ActiveFootprints.Contains(this))
			ActiveFootprints.Add(this);
	}

	void OnDisable()
	{
		ActiveFootprints.Remove(this);
	}

	void OnDestroy()
	{
		ActiveFootprints.Remove(this);
	}

	// The cells the object's collider bounds reach into (a bound lying on a cell edge doesn't count),
	// or the cell under its position when it has no collider.
	public void MarkSolid(SolidityGrid grid)
	{
		Collider c = GetComponentInChildren<Collider>();
		Vector3 min = transform.position;
		Vector3 max = transform.position;
		if (c != null)
		{
			float inset = grid.CellSize * 0.01f;
			Bounds b = c.bounds;
			min = b.min + new Vector3(inset, 0, inset);
			max = b.max - new Vector3(inset, 0, inset);
			if (min.x > max.x)
				min.x = max.x = b.center.x;
			if (min.z > max.z)
				min.z = max.z = b.center.z;
		}
		int colMin = Mathf.Max(grid.GetColumnAt(min.x), 0);
		int colMax = Mathf.Min(grid.GetColumnAt(max.x), grid.NumColumns - 1);
		int rowMin = Mathf.Max(grid.GetRowAt(min.z), 0);
		int rowMax = Mathf.Min(grid.GetRowAt(max.z), grid.NumRows - 1);
		for (int row = rowMin; row <= rowMax; row++)
		{
			for (int col = colMin; col <= colMax; col++)
				grid.SetSolidity(grid.GetCellIndex(col, row), true);
		}
	}
}
