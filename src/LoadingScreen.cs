/*
 * Shows or hides a singleton loading screen by toggling its own GameObject, which is cached in
 * Awake after the base singleton setup.
 */
using UnityEngine;
using MoreMountains.Tools;

public class LoadingScreen : Singleton<LoadingScreen>
{
    private GameObject ownObject;

    protected override void Awake()
    {
        base.Awake();
        this.ownObject = this.gameObject;
    }

    public void Show()
    {
        this.ownObject.SetActive(true);
    }

    public void Hide()
    {
        this.ownObject.SetActive(false);
    }
}
