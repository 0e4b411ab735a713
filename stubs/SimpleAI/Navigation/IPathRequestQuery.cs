// Stand-in for the path-finding plug-in: what a finished path request tells its asker.
using UnityEngine;

namespace SimpleAI.Navigation
{
	public interface IPathRequestQuery
	{
		Vector3 GetStartPos();
		Vector3 GetGoalPos();
		bool HasSuccessfullyCompleted();
		// World points from the start position to the goal position; null when no path was found.
		Vector3[] GetSolutionPath();
	}
}
