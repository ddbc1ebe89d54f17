/*
 * Holds one reward's coin and jewel amounts and its board and character indices.
 */
using UnityEngine;

public class AdBoxReward
{
    public int coin;
    public int jewel;
    public int boardIndex;
    public int characterIndex;
}
