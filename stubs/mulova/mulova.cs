// Stand-in for the mulova library that ShieldPlay imports: only the namespace, nothing in it.
namespace mulova
{
	internal static class NamespaceMarker
	{
	}
}
