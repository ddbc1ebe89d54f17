/*
 * Waits until the Animator's base layer reaches the end of its current state, then resets the
 * tutorial step to zero and loads the tutorial scene once.
 */
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;

public class OpeningController : MonoBehaviour
{
    Animator anim;

    bool isWaiting;

    // Use this for initialization
    void Start ()
    {
        anim = GetComponent<Animator>();
        isWaiting = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 && isWaiting)
        {
            TutorialManager.tutorialIndex = 0;
            LoadingSceneManager.LoadScene("Tutorial-Arctic");
            isWaiting = false;
        }
    }
}
