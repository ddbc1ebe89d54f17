namespace MiveVex.Event
{
    /// <summary>
    /// Marker for every EventListener&lt;T&gt;, so listeners of all event types share one list.
    /// </summary>
    public interface EventListenerBase
    {
    }
}
