// Stand-in for the path-finding plug-in: what a planner asks of the ground it plans on.
using System.Collections.Generic;
using UnityEngine;

namespace SimpleAI.Navigation
{
	public interface IPathTerrain
	{
		// -1 when pos is not on the terrain.
		int GetPathNodeIndex(Vector3 pos);
		Vector3 GetPathNodePos(int index);
		bool IsBlocked(int index);
		// Fills neighbors with the nodes one step away, blocked or not.
		void GetNeighbors(int index, List<int> neighbors);
	}
}
