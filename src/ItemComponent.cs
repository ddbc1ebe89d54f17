/// <summary>
/// What a pickup on the course gives when the rider's CollectorComponent takes it.
/// </summary>
public enum ItemType
{
    Fly, Rocket, CenterFly, BronzeCoin, SilverCoin, GoldCoin, Heart, Artifact, AdBox
}

/// <summary>
/// A pickup on a course section. Taking it hides it; it comes back when its section is reset
/// (the engine's resetable object, not the game's own of the same name).
/// </summary>
public class ItemComponent : MoreMountains.InfiniteRunnerEngine.ResetableGameObject
{
    public ItemType Type;
}
