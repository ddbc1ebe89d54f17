// Stand-in for the Guavaman Rewired input asset: the two interfaces src's Rewired files build on.
namespace Rewired
{
    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }
}

namespace Rewired.Data
{
    // Imported only; the namespace needs one type to exist.
    internal static class NamespaceAnchor
    {
    }
}
