// Stand-in for the path-finding plug-in: a solidity grid whose cell centres are path nodes,
// each joined to its eight surrounding cells.
using System.Collections.Generic;
using UnityEngine;

namespace SimpleAI.Navigation
{
	public class PathGrid : SolidityGrid, IPathTerrain
	{
		public PathGrid() : base() { }

		public int GetPathNodeIndex(Vector3 pos)
		{
			return GetCellIndex(pos);
		}

		public Vector3 GetPathNodePos(int index)
		{
			return GetCellCenter(index);
		}

		public void GetNeighbors(int index, List<int> neighbors)
		{
			neighbors.Clear();
			int col = GetColumn(index);
			int row = GetRow(index);
			for (int dr = -1; dr <= 1; dr++)
			{
				for (int dc = -1; dc <= 1; dc++)
				{
					if ((dr != 0 || dc != 0) && IsInBounds(col + dc, row + dr))
						neighbors.Add(GetCellIndex(col + dc, row + dr));
				}
			}
		}
	}
}
