// Stand-in for namespaces of outside code that src imports but takes no type from; each needs one type to exist.
namespace GoogleSheetCSVParser
{
    internal static class NamespaceAnchor
    {
    }
}

namespace PathologicalGames
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MoreMountains.CorgiEngine
{
    internal static class NamespaceAnchor
    {
    }
}

namespace SoftCore.Hashed
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.UI.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Analytics
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.PlayerLoop
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal static class NamespaceAnchor
    {
    }
}
