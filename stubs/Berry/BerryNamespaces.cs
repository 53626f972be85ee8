// Replacement for the maker's network library: the namespaces Berry, Berry.Net and Berry.Net.Message, which the game only imports (one empty marker type each, so the using directives compile).
namespace Berry
{
    public static class BerryLibraryRootNamespaceMarker
    {
    }
}

namespace Berry.Net
{
    public static class BerryLibraryNetNamespaceMarker
    {
    }
}

namespace Berry.Net.Message
{
    public static class BerryLibraryNetMessageNamespaceMarker
    {
    }
}
