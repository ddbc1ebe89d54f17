using UnityEngine;

/// <summary>
/// The rider's board effects: the rail sparks and the board dust.
/// </summary>
public class PlayerEffectComp : MonoBehaviour
{
    public ParticleSystem LineRunParticle;
    public ParticleSystem BoardDustParticle;

    public void BoardDust(bool on)
    {
        if (on)
        {
            BoardDustParticle.Play();
        }
        else
        {
            BoardDustParticle.Stop();
        }
    }
}
