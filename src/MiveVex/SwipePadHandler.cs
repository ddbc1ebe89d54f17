/*
 * Runs a short quick-time sequence of random direction prompts during an acrobatic jump.
 * StartSwipeHandling saves the camera rotation, puts the camera in its acrobatic state and eases
 * time to half speed. It then shows prompts one at a time; each waits for the matching Swipe call
 * or durationTime, fades out and starts the next. After swipeTotalCount prompts, or when
 * StopSwipeHandling is called from outside, the camera returns to following. Its rotation and the
 * time scale are then eased back and the object deactivates. Timed waits and lerps use
 * realtimeSinceStartup, so they ignore the time scale.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using MovementEffects;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex
{
    public class SwipePadHandler : Singleton<SwipePadHandler>
    {
        delegate bool InputTrigger();
        /// <summary>
        /// currentState is the direction the open prompt expects; ALREADY_INSERTED marks it as
        /// answered.
        /// </summary>
        public enum SwipeState { LEFT, RIGHT, UP, DOWN, ALREADY_INSERTED };

        public SwipeState currentState { get; private set; }

        public int swipeTotalCount = 4;
        public Image mine;

        public GameObject LeftSwipeImage;
        public GameObject RightSwipeImage;
        public GameObject UpSwipeImage;
        public GameObject DownSwipeImage;

        /// <summary>
        /// Prompts started so far in this sequence, compared with swipeTotalCount before each new
        /// one.
        /// </summary>
        int currentSwipeCount;

        bool swipeLeft;
        bool swipeRight;
        bool swipeUp;
        bool swipeDown;

        public bool isRunning = false;
        Quaternion cameraRotation;

        public float durationTime = 3f;

        /// <summary>
        /// Deactivates itself right after singleton setup; mine is the pad's own Image, whose
        /// raycastTarget gates touches on it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            this.gameObject.SetActive(false);

            mine = this.GetComponent<Image>();
        }

        public void StartSwipeHandling()
        {
            ConsoleProDebug.LogToFilter("Start Swipe Handling", "Swipe");
            cameraRotation = Camera.main.transform.rotation;
            // Random.Range(0, 2) gives 0 or 1, and 0 maps to true, so each turn direction has even
            // odds.
            CameraBehavior.Instance.isRightTurn = (UnityEngine.Random.Range(0, 2) != 0) ? false : true;
            CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.ACROBATIC_JUMP);

            isRunning = true;
            mine.raycastTarget = true;

            // Not started with 1, so the kill in StopSwipeHandling leaves this slow-down running.
            Timing.RunCoroutine(TimeLerpTo(0.5f, 0.5f));

            // Flags and arrows are cleared before the count resets, so no answer from an earlier
            // sequence carries over.
            Init();

            currentSwipeCount = 0;
            StartRandomSwipe();
        }

        public void StopSwipeHandling()
        {
            ConsoleProDebug.LogToFilter("End Swipe Handling", "Swipe");
            CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.FOLLOW);

            isRunning = false;
            mine.raycastTarget = false;

            // Ends the prompt coroutines, which StartRandomSwipe runs with 1.
            Timing.KillCoroutines(1);

            Init();

            Timing.RunCoroutine(ResumeCameraRotation(1.5f));
            Timing.RunCoroutine(CoStopSwipe());
        }

        /// <summary>
        /// interpolation grows by the whole time since start on every frame, and each step lerps
        /// from the current value; once duration has passed, the exact target is set. Example with
        /// duration 1.5: frames at 0.1 s and 0.2 s give fractions 0.1/1.5 and 0.3/1.5.
        /// </summary>
        IEnumerator<float> ResumeCameraRotation(float duration)
        {
            float startTime = Time.realtimeSinceStartup;
            float interpolation = 0f;

            while(true)
            {
                interpolation += Time.realtimeSinceStartup - startTime;

                if (startTime + duration <= Time.realtimeSinceStartup)
                {
                    Camera.main.transform.rotation = cameraRotation;
                    break;
                }

                Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, cameraRotation, interpolation / duration);
                yield return Timing.WaitForOneFrame;
            }
            
        }

        /// <summary>
        /// Deactivation waits for a 0.5 s pause plus the 1 s lerp back to a time scale of 1.
        /// </summary>
        IEnumerator<float> CoStopSwipe()
        {
            ConsoleProDebug.LogToFilter("Resume Start : " + Time.realtimeSinceStartup, "Swipe");
            yield return Timing.WaitForSeconds(0.5f);
            yield return Timing.WaitUntilDone(TimeLerpTo(1f, 1f));
            ConsoleProDebug.LogToFilter("Resume End : " + Time.realtimeSinceStartup, "Swipe");
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same stepping as ResumeCameraRotation, applied to Time.timeScale.
        /// </summary>
        IEnumerator<float> TimeLerpTo(float duration, float endTimeScale)
        {
            float startTime = Time.realtimeSinceStartup;
            float interpolation = 0f;

            while (true)
            {
                interpolation += Time.realtimeSinceStartup - startTime;

                if (startTime + duration <= Time.realtimeSinceStartup)
                {
                    Time.timeScale = endTimeScale;
                    break;
                }

                Time.timeScale = Mathf.Lerp(Time.timeScale, endTimeScale, interpolation / duration);
                yield return Timing.WaitForOneFrame;
            }
        }

        /// <summary>
        /// Each Swipe call records the answer and sets ALREADY_INSERTED, so AcrobaticJump ignores
        /// further input until the next prompt sets a direction.
        /// </summary>
        public void SwipeRight() { swipeRight = true; currentState = SwipeState.ALREADY_INSERTED; }
        public void SwipeLeft() { swipeLeft = true; currentState = SwipeState.ALREADY_INSERTED; }
        public void SwipeUp() { swipeUp = true; currentState = SwipeState.ALREADY_INSERTED; }
        public void SwipeDown() { swipeDown = true; currentState = SwipeState.ALREADY_INSERTED; }

        public bool IsSwipeRight() { return swipeRight; }
        public bool IsSwipeLeft() { return swipeLeft; }
        public bool IsSwipeUp() { return swipeUp; }
        public bool IsSwipeDown() { return swipeDown; }

        /// <summary>
        /// Hides all four arrows and clears the answers; StartRandomSwipe calls it before each
        /// prompt so an answer counts only for the prompt it was given to.
        /// </summary>
        void Init()
        {
            LeftSwipeImage.SetActive(false);
            RightSwipeImage.SetActive(false);
            UpSwipeImage.SetActive(false);
            DownSwipeImage.SetActive(false);

            swipeLeft = false;
            swipeRight = false;
            swipeUp = false;
            swipeDown = false;
        }

        void StartRandomSwipe()
        {
            Init();

            // The count is checked before the draw, so with the default of 4, prompts for counts 0
            // to 3 are shown and the fifth call stops the sequence.
            if (currentSwipeCount >= swipeTotalCount)
            {
                StopSwipeHandling();
                return;
            }

            // The int overload excludes 4, giving one of the four cases below.
            int rand = UnityEngine.Random.Range(0, 4);
            switch (rand)
            {
                case 0:
                    ConsoleProDebug.LogToFilter("Current : Right Swipe", "Swipe");
                    currentState = SwipeState.RIGHT;
                    Timing.RunCoroutine(WaitForSwipe(RightSwipeImage, IsSwipeRight), 1);
                    break;

                case 1:
                    ConsoleProDebug.LogToFilter("Current : Left Swipe", "Swipe");
                    currentState = SwipeState.LEFT;
                    Timing.RunCoroutine(WaitForSwipe(LeftSwipeImage, IsSwipeLeft), 1);
                    break;

                case 2:
                    ConsoleProDebug.LogToFilter("Current : Up Swipe", "Swipe");
                    currentState = SwipeState.UP;
                    Timing.RunCoroutine(WaitForSwipe(UpSwipeImage, IsSwipeUp), 1);
                    break;

                case 3:
                    ConsoleProDebug.LogToFilter("Current : Down Swipe", "Swipe");
                    currentState = SwipeState.DOWN;

                    Timing.RunCoroutine(WaitForSwipe(DownSwipeImage, IsSwipeDown), 1);
                    break;
            }

            currentSwipeCount += 1;
        }

        /// <summary>
        /// Shows the arrow and fades it in, then polls once per frame until the matching flag is
        /// set or durationTime real seconds pass. Either way it fades out and chains the next
        /// prompt, so a timeout only moves on.
        /// </summary>
        IEnumerator<float> WaitForSwipe(GameObject SwipeImageGO, InputTrigger inputTrigger)
        {
            SwipeImageGO.SetActive(true);
            Image image = SwipeImageGO.GetComponent<Image>();
            
            // The pad image ignores raycasts for one frame before taking input again.
            mine.raycastTarget = false;
            yield return Timing.WaitForOneFrame;
            mine.raycastTarget = true;

            yield return Timing.WaitUntilDone(FadeTo(image, 1f));

            float startTime = Time.realtimeSinceStartup;

            while(true)
            {
                if (startTime + durationTime <= Time.realtimeSinceStartup)
                {
                    break;
                }

                if(inputTrigger.Invoke())
                {
                    break;
                }

                yield return Timing.WaitForOneFrame;
            }
            yield return Timing.WaitUntilDone(FadeTo(image, 0f));

            StartRandomSwipe();
        }

        IEnumerator<float> FadeTo(Image image, float alphaGoal)
        {
            float fadeDuration = 0.3f;
            // progress advances by deltaTime / 0.3 and the loop stops at 0.3, after which the
            // exact goal alpha is set. At 60 fps with timeScale 1, each step is about 0.056, so
            // the fade takes about six frames; at timeScale 0.5 the steps halve.
            for (float progress = 0.0f; progress < fadeDuration; progress += Time.deltaTime / fadeDuration)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(image.color.a, alphaGoal, (progress / fadeDuration)));

                yield return Timing.WaitForOneFrame;
            }
            image.color = new Color(image.color.r, image.color.g, image.color.b, alphaGoal);
        }
    }
}
