// The game's own namespaces that files only import: each needs one type to exist.
namespace DataSystem
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MiveVex.API
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MiveVex.Analytics
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MiveVex.Effect
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MiveVex.Notification
{
    internal static class NamespaceAnchor
    {
    }
}

namespace RewardSystem
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Tools.ResetableMono
{
    internal static class NamespaceAnchor
    {
    }
}
