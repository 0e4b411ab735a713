// Stand-in for the path-finding plug-in: asks its path manager (m_pathManager, else the first one in the
// scene) for a path to a goal and hands the path to the SimplePathSteerable component of the same
// object. A goal with no path yet is asked for again every m_retryDelay seconds until cancelled.
using SimpleAI.Navigation;
using UnityEngine;

public class PathAgentComponent : MonoBehaviour
{
	public PathManagerComponent m_pathManager;
	public float m_retryDelay = 1.0f;

	private SimplePathSteerable m_steerable;
	private IPathRequestQuery m_activeRequest;
	private Vector3 m_goalPos;
	private float m_retryTime = -1;

	public void RequestPath(Vector3 goalPos)
	{
		CancelActiveRequest();
		m_goalPos = goalPos;
		if (m_pathManager == null)
			m_pathManager = FindObjectOfType(typeof(PathManagerComponent)) as PathManagerComponent;
		if (m_pathManager == null)
		{
			Debug.LogWarning(name + ": no PathManagerComponent to ask for a path");
			return;
		}
		m_activeRequest = m_pathManager.RequestPathPlan(transform.position, goalPos, null, OnRequestComplete);
	}

	public void CancelActiveRequest()
	{
		if (m_activeRequest != null && m_pathManager != null)
			m_pathManager.CancelRequest(m_activeRequest);
		m_activeRequest = null;
		m_retryTime = -1;
	}

	private void OnRequestComplete(IPathRequestQuery request)
	{
		if (request != m_activeRequest || this == null)
			return;
		m_activeRequest = null;
		if (m_steerable == null)
			m_steerable = GetComponent(typeof(SimplePathSteerable)) as SimplePathSteerable;
		if (!request.HasSuccessfullyCompleted())
		{
			m_retryTime = Time.time + m_retryDelay;
		}
		else if (m_steerable != null)
		{
			m_steerable.SteerAlongPath(request.GetSolutionPath(), m_pathManager.m_pathTerrainComponent.PathGrid);
		}
	}

	void Update()
	{
		if (m_retryTime >= 0 && Time.time >= m_retryTime)
			RequestPath(m_goalPos);
	}

	void OnDestroy()
	{
		CancelActiveRequest();
	}
}
