// Stand-in for the engine's UI namespace (UnityEngine.UI): ScoregroundPlugin imports it and uses
// nothing from it, so it holds no members.
namespace UnityEngine.UI
{
	static class Namespace { }
}
