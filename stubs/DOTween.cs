// Stand-in for the DOTween tweening library: src only imports its namespace (using DG.Tweening) and calls nothing
// in it. (An empty namespace is not emitted, so it holds one internal marker type.)
namespace DG.Tweening { internal static class StandInMarker { } }
