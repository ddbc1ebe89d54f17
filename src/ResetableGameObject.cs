using MiveVex;
using UnityEngine;

/// <summary>
/// A course object that is used again from the pool: it is reset each time its section is taken
/// out again (enabled) and told when it goes back (disabled).
/// </summary>
public class ResetableGameObject : MonoBehaviour, IResetable
{
    protected virtual void OnEnable()
    {
        OnRespawn();
    }

    protected virtual void OnDisable()
    {
        OnUnspawn();
    }

    public virtual void OnRespawn()
    {
    }

    public virtual void OnUnspawn()
    {
    }
}
