// Stand-in for the path-finding plug-in: a path node tied to the id of the path checks it applies to.
namespace SimpleAI.Util
{
	public class NodePathPair
	{
		public string m_pathId;
		public int m_nodeIndex;

		public NodePathPair(string pathId, int nodeIndex)
		{
			m_pathId = pathId;
			m_nodeIndex = nodeIndex;
		}
	}
}
