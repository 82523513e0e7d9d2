// Stand-in for the UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.SceneManagement namespaces, which src imports but
// takes no type from; each holds one internal marker type so the namespace exists.
namespace UnityEngine.UI
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.EventSystems
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.SceneManagement
{
	internal static class NamespaceMarker
	{
	}
}
