// Stand-in for the path-finding plug-in: answers path requests with A* over the cells of its terrain
// that no footprint blocks. Requests are queued and answered in the next Update while enabled.
using System;
using System.Collections.Generic;
using SimpleAI.Navigation;
using SimpleAI.Planning;
using UnityEngine;

public class PathManagerComponent : MonoBehaviour
{
	// Taken from this object, or added to it, when not set.
	public PathTerrainComponent m_pathTerrainComponent;

	private List<PathRequest> m_requests = new List<PathRequest>();

	void Awake()
	{
		if (m_pathTerrainComponent == null)
			m_pathTerrainComponent = GetComponent<PathTerrainComponent>();
		if (m_pathTerrainComponent == null)
			m_pathTerrainComponent = gameObject.AddComponent<PathTerrainComponent>();
	}

	// onComplete gets the answered request; a start off the grid begins at the nearest cell, a goal
	// off the grid or in a solid cell (not in openNodes) has no path.
	public IPathRequestQuery RequestPathPlan(Vector3 startPos, Vector3 goalPos, ICollection<int> openNodes, Action<IPathRequestQuery> onComplete)
	{
		PathRequest request = new PathRequest(startPos, goalPos, openNodes, onComplete);
		m_requests.Add(request);
		return request;
	}

	public void CancelRequest(IPathRequestQuery request)
	{
		m_requests.Remove(request as PathRequest);
	}

	public void RemoveAllRequest()
	{
		m_requests.Clear();
	}

	void Update()
	{
		if (m_requests.Count == 0)
			return;
		List<PathRequest> requests = m_requests;
		m_requests = new List<PathRequest>();
		m_pathTerrainComponent.UpdateSolidity();
		foreach (PathRequest request in requests)
			request.Complete(Plan(request));
	}

	// World points: the start, the centres of the cells between, the goal.
	private Vector3[] Plan(PathRequest request)
	{
		PathGrid grid = m_pathTerrainComponent.PathGrid;
		Vector3 startPos = request.GetStartPos();
		Vector3 goalPos = request.GetGoalPos();
		int goal = grid.GetPathNodeIndex(goalPos);
		if (goal < 0)
			return null;
		bool startOnGrid = grid.GetPathNodeIndex(startPos) >= 0;
		List<int> nodes = AStarPlanner.Plan(grid, grid.GetNearestCellIndex(startPos), goal, request.OpenNodes);
		if (nodes == null)
			return null;

		List<Vector3> path = new List<Vector3>();
		path.Add(startPos);
		for (int i = startOnGrid ? 1 : 0; i < nodes.Count - 1; i++)
			path.Add(grid.GetPathNodePos(nodes[i]));
		path.Add(goalPos);
		return path.ToArray();
	}
}
