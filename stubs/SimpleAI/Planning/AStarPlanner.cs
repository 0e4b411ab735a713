// Stand-in for the path-finding plug-in: A* search over an IPathTerrain.
using System.Collections.Generic;
using SimpleAI.Navigation;
using UnityEngine;

namespace SimpleAI.Planning
{
	public static class AStarPlanner
	{
		// The node indexes from start to goal, or null when the goal can't be reached. The start node
		// may be blocked; every other node must be open or listed in openNodes. A diagonal step needs
		// both cells beside it open, so paths don't cut the corners of blocked cells.
		public static List<int> Plan(IPathTerrain terrain, int startIndex, int goalIndex, ICollection<int> openNodes)
		{
			Dictionary<int, Node> nodes = new Dictionary<int, Node>();
			List<Node> open = new List<Node>();
			List<int> neighbors = new List<int>();
			Vector3 goalPos = terrain.GetPathNodePos(goalIndex);

			Node goal = new Node(goalIndex);
			nodes[goalIndex] = goal;
			ReachedGoalNode_SuccessCondition success = new ReachedGoalNode_SuccessCondition();
			success.Awake(goal);

			Node start = goalIndex == startIndex ? goal : new Node(startIndex);
			nodes[startIndex] = start;
			start.F = Vector3.Distance(terrain.GetPathNodePos(startIndex), goalPos);
			open.Add(start);

			while (open.Count > 0)
			{
				Node current = open[0];
				foreach (Node n in open)
				{
					if (n.F < current.F)
						current = n;
				}
				open.Remove(current);
				current.Closed = true;

				if (success.Evaluate(current))
				{
					List<int> path = new List<int>();
					for (Node n = current; n != null; n = n.Parent)
						path.Insert(0, n.Index);
					return path;
				}

				Vector3 currentPos = terrain.GetPathNodePos(current.Index);
				terrain.GetNeighbors(current.Index, neighbors);
				foreach (int index in neighbors)
				{
					if (!IsOpen(terrain, index, openNodes))
						continue;
					Vector3 pos = terrain.GetPathNodePos(index);
					bool diagonal = Mathf.Abs(pos.x - currentPos.x) > 0.001f && Mathf.Abs(pos.z - currentPos.z) > 0.001f;
					if (diagonal && (!IsOpen(terrain, terrain.GetPathNodeIndex(new Vector3(pos.x, currentPos.y, currentPos.z)), openNodes) ||
						!IsOpen(terrain, terrain.GetPathNodeIndex(new Vector3(currentPos.x, currentPos.y, pos.z)), openNodes)))
						continue;

					Node next;
					if (!nodes.TryGetValue(index, out next))
					{
						next = new Node(index);
						nodes[index] = next;
					}
					else if (next.Closed)
					{
						continue;
					}

					float g = current.G + Vector3.Distance(currentPos, pos);
					bool queued = open.Contains(next);
					if (queued && g >= next.G)
						continue;
					next.Parent = current;
					next.G = g;
					next.F = g + Vector3.Distance(pos, goalPos);
					if (!queued)
						open.Add(next);
				}
			}
			return null;
		}

		private static bool IsOpen(IPathTerrain terrain, int index, ICollection<int> openNodes)
		{
			if (index < 0)
				return false;
			return !terrain.IsBlocked(index) || (openNodes != null && openNodes.Contains(index));
		}
	}
}
