// Stand-in for the path-finding plug-in: checks whether paths lead from this object's position to
// target objects. Each check carries a path id; the nodes WorldPresetData forces open under that id
// count as open for it.
using System.Collections.Generic;
using SimpleAI.Navigation;
using UnityEngine;

namespace SimpleAI.Util
{
	public class CheckPathHelper : MonoBehaviour
	{
		public delegate void RequestBoolDelegate(IPathRequestQuery request, bool succeed);
		public delegate void Vector3Delegate(Vector3 pos);

		public event RequestBoolDelegate OnPathRequestComplete;
		// Raised, before OnPathRequestComplete, for a failed check whose target cell is blocked.
		public event Vector3Delegate OnTargetCellBlocked;

		// The path manager asked; when not set, the first one in the scene.
		public PathManagerComponent m_pathManager;

		public void addPathToCheck(GameObject target, string pathId)
		{
			if (m_pathManager == null)
				m_pathManager = FindObjectOfType(typeof(PathManagerComponent)) as PathManagerComponent;
			List<int> openNodes = WorldPresetData.GetForcedOpenNodes(pathId);
			m_pathManager.RequestPathPlan(transform.position, target.transform.position, openNodes, request =>
			{
				bool succeed = request.HasSuccessfullyCompleted();
				PathGrid grid = m_pathManager.m_pathTerrainComponent.PathGrid;
				int goal = grid.GetPathNodeIndex(request.GetGoalPos());
				if (!succeed && OnTargetCellBlocked != null && grid.IsBlocked(goal) && !openNodes.Contains(goal))
					OnTargetCellBlocked(request.GetGoalPos());
				if (OnPathRequestComplete != null)
					OnPathRequestComplete(request, succeed);
			});
		}
	}
}
