namespace MiveVex.State
{
    /// <summary>
    /// A fly that holds the course's middle line.
    /// </summary>
    public class FlyCenterState : FlyState
    {
        public FlyCenterState(SnowBoardPlayer player)
            : base(player, false, false)
        {
        }

        protected override bool IsCentered()
        {
            return true;
        }

        protected override void PlayAnimation()
        {
            player.OnFlyCenterAnimation();
        }
    }
}
