namespace TelteVel.Interface
{
    /// <summary>
    /// Plain data holder. The defaults keep strings non-null and the step counts at zero.
    /// </summary>
    public class Achievement
    {
        public Achievement()
        {
            Id = string.Empty;
            Name = string.Empty;
            Description = string.Empty;
            State = AchievementState.Revealed;
            Type = AchievementType.Standard;
            CurrentStep = 0;
            TotalSteps = 0;
        }

        /// External Id - using in external store.
        public string Id { get; internal set; }

        /// Name of achievement
        public string Name { get; internal set; }

        /// Description of achievement
        public string Description { get; internal set; }

        /// If achievement unlocked - then value are HIDDEN or REVEALED
        public AchievementState State { get; internal set; }

        /// Type of achievement
        public AchievementType Type { get; internal set; }

        /// If achievement of INCREMENTAL type then this value is a number of current steps.
        public int CurrentStep { get; internal set; }

        /// If achievement of INCREMENTAL type then this value is a number of total steps to achieved achievement.
        public int TotalSteps { get; internal set; }
    }
}
