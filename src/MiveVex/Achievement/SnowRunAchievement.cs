using System;

namespace MiveVex.Achievement
{
    /// <summary>
    /// One selected mission: the run event it counts, its progress and target, its level (the
    /// stars it gives), and whether its reward was paid. Saved with JsonUtility.
    /// </summary>
    [Serializable]
    public class SnowRunAchievement
    {
        public AchievementGameEventType eventType;
        public float ProgressCurrent;
        public float ProgressTarget;
        public int MissionLevel;
        public bool isRewarded;

        public bool IsClear()
        {
            return ProgressCurrent >= ProgressTarget;
        }

        /// <summary>
        /// Adds the value to the progress or replaces it. A cleared mission keeps its progress.
        /// Returns true when this change clears it.
        /// </summary>
        public bool UpdateProgress(float value, AchievementTypes type)
        {
            if (IsClear())
            {
                return false;
            }
            ProgressCurrent = type == AchievementTypes.AddProgress ? ProgressCurrent + value : value;
            return IsClear();
        }
    }
}
