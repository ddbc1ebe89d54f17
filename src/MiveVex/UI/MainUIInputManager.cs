using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MiveVex.UI
{
    /// <summary>
    /// The menu's input: passes the touch screen to the chapter carousel, runs the back key's jobs,
    /// and opens the overlays asked for from the level scene once the menu has set itself up.
    /// </summary>
    public class MainUIInputManager : Singleton<MainUIInputManager>
    {
        /// <summary>
        /// Close jobs of the open popups, newest on top; the back key pops and runs the top one.
        /// </summary>
        public static Stack<Action> backBtnJobStack = new Stack<Action>();

        private MainUIController controller;
        private MainUITransition transition;
        private bool wasTouching;
        private float touchStartX;
        private int pendingOverlay = -1;

        protected override void Awake()
        {
            base.Awake();
            // Jobs left by an earlier menu scene belong to destroyed popups.
            backBtnJobStack.Clear();
        }

        void Start()
        {
            controller = FindObjectOfType<MainUIController>();
            if (controller != null)
            {
                transition = controller.GetComponent<MainUITransition>();
            }
        }

        void Update()
        {
            if (controller == null)
            {
                return;
            }

            // Runs after every Start of the frame, so the controller's own first Switch is already done.
            if (pendingOverlay >= 0)
            {
                transition.Switch(pendingOverlay);
                pendingOverlay = -1;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackKey();
            }

            bool isTouching;
            float x;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                isTouching = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
                x = touch.position.x;
            }
            else
            {
                isTouching = Input.GetMouseButton(0);
                x = Input.mousePosition.x;
            }
            if (isTouching && !wasTouching)
            {
                touchStartX = x;
            }
            wasTouching = isTouching;

            // The carousel gets the drag since touch-down as a share of the screen width (finger to
            // the left is negative: next chapter); off the main view, or under a popup or a hint panel, a touch
            // counts as released.
            // Called every frame, because the auto swipe runs in the controller's state update.
            bool isTouchDown = isTouching && IsCarouselFree();
            controller.InputUpdate(isTouchDown, isTouchDown ? (x - touchStartX) / Screen.width : 0f);
        }

        private bool IsMainView()
        {
            int overlay = MainUITransition.CURRENT_OVERLAY;
            return overlay == MainUITransition.MAIN || overlay == MainUITransition.NEED_PURCHASE;
        }

        private bool IsCarouselFree()
        {
            return IsMainView()
                && backBtnJobStack.Count == 0
                && !(UIPopup.IsExist() && UIPopup.Instance.IsShowing)
                && FindObjectOfType<TutorialPanelConnector>() == null;
        }

        /// <summary>
        /// Closes the top popup, else the message popup, else the open overlay.
        /// </summary>
        private void OnBackKey()
        {
            if (backBtnJobStack.Count > 0)
            {
                backBtnJobStack.Pop()();
            }
            else if (UIPopup.IsExist() && UIPopup.Instance.IsShowing)
            {
                UIPopup.Instance.Close();
            }
            else if (!IsMainView())
            {
                // Back to the main view (or the purchase view of a locked chapter).
                controller.CheckCurrentStage();
            }
        }

        public void OpenGalleryByCurrentChapter()
        {
            // The menu opens on the selected chapter, so its gallery is the one shown.
            pendingOverlay = MainUITransition.GALLERY;
        }

        public void OpenCharacterShop()
        {
            pendingOverlay = MainUITransition.CHARACTER;
        }
    }
}
