// Stand-in for the More Mountains MMTools MMEventListenerBase (Infinite Runner Engine asset, outside code): the marker
// every MMEventListener<T> shares.
namespace MoreMountains.Tools
{
    public interface MMEventListenerBase
    {
    }
}
