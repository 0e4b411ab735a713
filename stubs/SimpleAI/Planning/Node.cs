// Stand-in for the path-finding plug-in: one path node as the planner sees it while searching.
namespace SimpleAI.Planning
{
	public class Node
	{
		public int Index;
		public Node Parent;
		// Cost from the start, and that cost plus the estimate to the goal.
		public float G;
		public float F;
		public bool Closed;

		public Node(int index)
		{
			Index = index;
		}
	}
}
