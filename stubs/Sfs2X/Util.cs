// Replacement for the SmartFox client API, written from its callers: the Sfs2X.Util namespace, which
// the game only names in `using` lines; a namespace needs a type to exist in a referenced assembly.

namespace Sfs2X.Util
{
    internal static class NamespaceMarker { }
}
