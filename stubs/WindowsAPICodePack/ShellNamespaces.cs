// Stand-in for the namespaces Microsoft.WindowsAPICodePack.Shell, .Shell.PropertySystem and .Taskbar
// (Windows API Code Pack). The program imports them but uses no type of theirs; a namespace exists in
// an assembly only through a type, so each holds one internal, empty marker.
namespace Microsoft.WindowsAPICodePack.Shell
{
    internal static class NamespaceMarker { }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    internal static class NamespaceMarker { }
}

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    internal static class NamespaceMarker { }
}
