using System.Collections.Generic;
using SimpleAI.Util;

/// <summary>
/// Path nodes forced open for the path checks of a given path id, even where a footprint makes them
/// solid. Kept until Reset().
/// </summary>
public static class WorldPresetData {

	private static List<NodePathPair> _ForcedOpenNodes = new List<NodePathPair>();

	public static void AddForcedOpenNode(NodePathPair pair){
		_ForcedOpenNodes.Add(pair);
	}

	public static List<int> GetForcedOpenNodes(string pathId){
		List<int> nodes = new List<int>();
		foreach(NodePathPair pair in _ForcedOpenNodes){
			if(pair.m_pathId == pathId){
				nodes.Add(pair.m_nodeIndex);
			}
		}
		return nodes;
	}

	public static void Reset(){
		_ForcedOpenNodes = new List<NodePathPair>();
	}
}
