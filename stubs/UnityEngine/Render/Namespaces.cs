// Stand-in for the UnityEngine.Rendering, UnityEngine.XR and UnityEngine.Windows namespaces (Unity engine): the scripts only name them in `using`; an internal marker makes each namespace exist for other assemblies without adding API.
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
namespace UnityEngine.XR { internal static class NamespaceMarker { } }
namespace UnityEngine.Windows { internal static class NamespaceMarker { } }
