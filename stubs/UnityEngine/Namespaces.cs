// Stand-in for the Unity engine: namespaces that first-commit files name in a using directive
// without using anything from them. One internal marker type each lets the directives resolve.
namespace UnityEngine.Networking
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

namespace UnityEngine.Analytics
{
    internal static class NamespaceMarker
    {
    }
}
