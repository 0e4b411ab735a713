// Stand-in for the path-finding plug-in: one queued path request of a PathManagerComponent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleAI.Navigation
{
	public class PathRequest : IPathRequestQuery
	{
		private Vector3 m_startPos;
		private Vector3 m_goalPos;
		private ICollection<int> m_openNodes;
		private Action<IPathRequestQuery> m_onComplete;
		private Vector3[] m_solutionPath;

		// openNodes (may be null) are crossed even when the grid marks them solid.
		public PathRequest(Vector3 startPos, Vector3 goalPos, ICollection<int> openNodes, Action<IPathRequestQuery> onComplete)
		{
			m_startPos = startPos;
			m_goalPos = goalPos;
			m_openNodes = openNodes;
			m_onComplete = onComplete;
		}

		public Vector3 GetStartPos() { return m_startPos; }
		public Vector3 GetGoalPos() { return m_goalPos; }
		public bool HasSuccessfullyCompleted() { return m_solutionPath != null; }
		public Vector3[] GetSolutionPath() { return m_solutionPath; }

		public ICollection<int> OpenNodes { get { return m_openNodes; } }

		public void Complete(Vector3[] solutionPath)
		{
			m_solutionPath = solutionPath;
			if (m_onComplete != null)
				m_onComplete(this);
		}
	}
}
