/// <summary>
/// Analytics event names; the tutorial ones are EventLogManager's constants under their newer names.
/// </summary>
public static class EventLogKeys
{
    public const string NEW_ONE_TUTORIAL_START = EventLogManager.tutorial_start;
    public const string NEW_ONE_TUTORIAL_SKIP = EventLogManager.tutorial_skip;
    public const string NEW_ONE_TUTORIAL_COMPLETE = EventLogManager.tutorial_complete;
}
