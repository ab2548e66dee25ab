// Namespaces of CommonLib that other parts import but from which no caller takes a type. Each
// holds one internal marker type so that the using directives resolve; nothing else.
// (CommonLib.Device, .Unit and .Log are not declared: inside CommonLib they would hide the
// types Device, Unit and Log; the files importing them take nothing from them.)
namespace CommonLib.Alarm { internal static class NamespaceMarker { } }
namespace CommonLib.Classes { internal static class NamespaceMarker { } }
namespace CommonLib.ClientServerInterface { internal static class NamespaceMarker { } }
namespace CommonLib.Configuration { internal static class NamespaceMarker { } }
namespace CommonLib.Container { internal static class NamespaceMarker { } }
namespace CommonLib.Dac { internal static class NamespaceMarker { } }
namespace CommonLib.DebugDefineInfo { internal static class NamespaceMarker { } }
namespace CommonLib.EventManage { internal static class NamespaceMarker { } }
namespace CommonLib.EventPush { internal static class NamespaceMarker { } }
namespace CommonLib.FBM { internal static class NamespaceMarker { } }
namespace CommonLib.Handle { internal static class NamespaceMarker { } }
namespace CommonLib.Handlers { internal static class NamespaceMarker { } }
namespace CommonLib.IPAutoScan { internal static class NamespaceMarker { } }
namespace CommonLib.Info { internal static class NamespaceMarker { } }
namespace CommonLib.Message { internal static class NamespaceMarker { } }
namespace CommonLib.PIP { internal static class NamespaceMarker { } }
namespace CommonLib.Parser.NVR { internal static class NamespaceMarker { } }
namespace CommonLib.Policy { internal static class NamespaceMarker { } }
namespace CommonLib.Port { internal static class NamespaceMarker { } }
namespace CommonLib.Profile { internal static class NamespaceMarker { } }
namespace CommonLib.Recoder { internal static class NamespaceMarker { } }
namespace CommonLib.Results { internal static class NamespaceMarker { } }
namespace CommonLib.Schedules { internal static class NamespaceMarker { } }
namespace CommonLib.SocketPacket { internal static class NamespaceMarker { } }
namespace CommonLib.Units.Ability { internal static class NamespaceMarker { } }
namespace CommonLib.Units.Event { internal static class NamespaceMarker { } }
namespace CommonLib.Util { internal static class NamespaceMarker { } }
namespace CommonLib.Utility { internal static class NamespaceMarker { } }
namespace CommonLib.Vnp { internal static class NamespaceMarker { } }
namespace CommonLib.Wizard { internal static class NamespaceMarker { } }
