namespace MiveVex.State
{
    /// <summary>
    /// The rider during a mini-game; the health drain pauses in it. Nothing in the game enters it
    /// at present.
    /// </summary>
    public class MinigameState : PlayerState
    {
    }
}
