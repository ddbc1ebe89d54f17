/*
 * Holds no behaviour; only requires a Collider on its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using MiveVex;
using MoreMountains.Tools;

[RequireComponent(typeof(Collider))]
public class AdBalloonBtn : MonoBehaviour
{
    public AdBalloonBtn()
    {

    }
}
