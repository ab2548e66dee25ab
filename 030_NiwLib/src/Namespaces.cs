// Namespaces of NiwLib that other parts import but from which no caller uses a type. Each holds one
// internal marker type so that the using directives resolve; nothing else.
namespace NiwLib.Util { internal static class NamespaceMarker { } }
namespace NiwLib.Utility { internal static class NamespaceMarker { } }
namespace NiwLib.Misc { internal static class NamespaceMarker { } }
namespace NiwLib.Security { internal static class NamespaceMarker { } }
namespace NiwLib.OleDb { internal static class NamespaceMarker { } }
namespace NiwLib.CommonFuction { internal static class NamespaceMarker { } }
namespace NiwLib.CommonLIB.NiwConstraints { internal static class NamespaceMarker { } }
namespace NiwLib.Param.NiwCore { internal static class NamespaceMarker { } }
namespace NiwLib.Diagnostics.NIW { internal static class NamespaceMarker { } }
