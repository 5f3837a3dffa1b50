// Stand-in for the engine's analytics service: src only imports its namespace (using UnityEngine.Analytics) and
// calls nothing in it. (An empty namespace is not emitted, so it holds one internal marker type.)
namespace UnityEngine.Analytics { internal static class StandInMarker { } }
