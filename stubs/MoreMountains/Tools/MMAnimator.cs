// Stand-in for the More Mountains MMTools MMAnimator (Infinite Runner Engine asset, outside code): animator helpers
// that skip a missing animator.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMAnimator
    {
        public static void UpdateAnimatorFloat(Animator animator, string parameterName, float value)
        {
            if (animator != null)
            {
                animator.SetFloat(parameterName, value);
            }
        }

        public static void UpdateAnimatorBool(Animator animator, string parameterName, bool value)
        {
            if (animator != null)
            {
                animator.SetBool(parameterName, value);
            }
        }

        public static void SetAnimatorTrigger(Animator animator, string parameterName)
        {
            if (animator != null)
            {
                animator.SetTrigger(parameterName);
            }
        }
    }
}
