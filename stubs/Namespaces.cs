// Stand-ins for the namespaces that src imports and uses nothing of: Utils.CoroutineStateMachine (a coroutine
// state-machine library) and the maker's ElrevanTv20Lib, ElrevanVrSdk and ElrevanAppTvSdk libraries.
// A namespace is seen from another assembly only through a type in it: one internal type each.
namespace Utils.CoroutineStateMachine { internal static class NamespaceMarker { } }
namespace ElrevanTv20Lib { internal static class NamespaceMarker { } }
namespace ElrevanVrSdk { internal static class NamespaceMarker { } }
namespace ElrevanAppTvSdk { internal static class NamespaceMarker { } }
