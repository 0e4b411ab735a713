/*
 * Goal tests for planning: a SuccessCondition decides whether a node finishes the search, and the
 * reached-goal variant succeeds only on the node given to Awake.
 */
namespace SimpleAI.Planning
{
    public abstract class SuccessCondition
    {
        public abstract bool Evaluate(Node currentNode);
    }

    public class ReachedGoalNode_SuccessCondition : SuccessCondition
    {       
        private Node m_goalNode;

        public void Awake(Node goalNode) { m_goalNode = goalNode; }

        public override bool Evaluate(Node currentNode)
        {
            if (m_goalNode == currentNode)
                return true;
            else
                return false;
        }
    };
}
