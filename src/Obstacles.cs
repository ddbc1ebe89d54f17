/*
 * Component holding one inspector-set integer amount, shown after a spacer.
 */
using Tools.ResetableMono;
using UnityEngine;
using UnityEngine.PlayerLoop;

public class Obstacles : MonoBehaviour
{
    [Space]
    public int amount;
}
