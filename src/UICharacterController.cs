using UnityEngine;

/// <summary>
/// Drives the menu character's animator through its idle and dancing triggers.
/// </summary>
public class UICharacterController : MonoBehaviour
{
    public Animator uiCharacterAnimator;
    // Start is called before the first frame update

    public void Start()
    {
        // The character starts in idle as soon as it appears.
        uiCharacterAnimator.SetTrigger("UI Idle");
    }

    public void SetIdle()
    {
        uiCharacterAnimator.SetTrigger("UI Idle");
    }
    public void SetDancing()
    {
        uiCharacterAnimator.SetTrigger("UI Dancing");
    }
}
