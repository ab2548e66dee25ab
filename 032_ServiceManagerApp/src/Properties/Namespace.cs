// The form imports ServiceManagerApp.Properties but uses no type from it (its images come from
// PropertiesForm.resx). One internal marker type so that the using directive resolves; nothing else.
namespace ServiceManagerApp.Properties { internal static class NamespaceMarker { } }
