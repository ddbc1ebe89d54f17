using MiveVex.Achievement;

namespace MiveVex.Event
{
    /// <summary>
    /// A run event for the missions: which event, by how much, and whether the value is added to
    /// the progress or replaces it.
    /// </summary>
    public struct AchievementEvent
    {
        public AchievementGameEventType eventType;
        public float value;
        public AchievementTypes achievementType;

        public AchievementEvent(AchievementGameEventType eventType, float value, AchievementTypes achievementType)
        {
            this.eventType = eventType;
            this.value = value;
            this.achievementType = achievementType;
        }
    }
}
