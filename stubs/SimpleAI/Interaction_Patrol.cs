// Stand-in for the path-finding plug-in: sends the PathAgentComponent of its object to a node's
// position. A node set while disabled is gone to once the component is enabled again.
using UnityEngine;

public class Interaction_Patrol : MonoBehaviour
{
	private PathAgentComponent m_pathAgent;

	private GameObject m_pendingNode;

	void OnEnable()
	{
		if (m_pendingNode != null)
			setNode(m_pendingNode);
	}

	public void setNode(GameObject node)
	{
		m_pendingNode = null;
		if (m_pathAgent == null)
			m_pathAgent = GetComponent<PathAgentComponent>();
		if (enabled)
			m_pathAgent.RequestPath(node.transform.position);
		else
			m_pendingNode = node;
	}
}
