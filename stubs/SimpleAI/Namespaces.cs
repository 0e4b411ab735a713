// Stand-in for the path-finding plug-in: namespaces the game imports (Store.cs) without using any of
// their types.
namespace SimpleAI.Behaviours { }
namespace SimpleAI.Configs { }
