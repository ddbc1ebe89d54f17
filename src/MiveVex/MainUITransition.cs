/*
 * Drives the main menu's overlay transitions through one Animator and a static CURRENT_OVERLAY
 * code shared by every instance. Button handlers call Switch or the Trigger methods. Switch either
 * closes an open shop or settings panel by toggling it, or records the requested overlay, runs
 * that overlay's setup, and writes the code to the animator's "Mode" integer. Shop and settings
 * use animator triggers instead, so their open state lives only in CURRENT_OVERLAY and each
 * Trigger call flips it.
 */
using MiveVex.Snippet;
using MiveVex.UI;
using UnityEngine;

namespace MiveVex
{
    public class MainUITransition : MonoBehaviour
    {
        /// <summary>
        /// Holds one of the codes below, or -1 before any switch. It is static, so every instance
        /// and other classes read and write the same value.
        /// </summary>
        public static int CURRENT_OVERLAY = -1;

        public static readonly int MAIN = 0;
        public static readonly int STAGE = 1;
        public static readonly int GALLERY = 2;
        public static readonly int BOARD = 3;
        public static readonly int CHARACTER = 4;
        public static readonly int BOX = 6;
        public static readonly int SETTING = 7;
        public static readonly int SHOP = 8;
        public static readonly int INFINITE_RANK = 9;
        public static readonly int NEED_PURCHASE = 10;
        public static readonly int SHOW_INFINITE_BADGE = 11;
       

        /// <summary>
        /// Its "Mode" integer takes the overlay code from Switch. Its "ShopTrigger",
        /// "SettingTrigger" and "IsInfiniteShow" parameters are set by the other handlers.
        /// </summary>
        public Animator mainAnimator;
        public BoxOpenOverlay boxOpenOverlay;
        
        private int paramModeId;
        private int paramOverlayId;

        private MainUIController mainUIController;
        private CharacterShop characterShop;
        private BoardShop boardShop;

        #region Unity Methods
        void Awake()
        {
            // Resets the shared overlay so a value left by an earlier instance doesn't carry over.
            CURRENT_OVERLAY = -1;
            mainUIController = GetComponent<MainUIController>();
            paramModeId = Animator.StringToHash("Mode");
            // Either lookup can return null when no such object is in the scene, so Switch checks
            // for null before syncing indices.
            characterShop = FindObjectOfType<CharacterShop>();
            boardShop = FindObjectOfType<BoardShop>();
        }

        #endregion

        #region Event Method

        public void BackToMain()
        {
            Switch(MAIN);
        }

        public void TriggerShop()
        {
            // Toggles between SHOP and MAIN whatever overlay was open before, e.g. calling it
            // while BOX is open records SHOP.
            if (CURRENT_OVERLAY == SHOP)
                CURRENT_OVERLAY = MAIN;
            else
                CURRENT_OVERLAY = SHOP;

            mainAnimator.SetTrigger("ShopTrigger");
        }

        public void TriggerBox()
        {
            if (CURRENT_OVERLAY == BOX)
            {
                Switch(MAIN);
                return;
            }
            Switch(BOX);
        }

        public void TriggerSettings()
        {
            if (CURRENT_OVERLAY == SETTING)
                CURRENT_OVERLAY = MAIN;
            else
                CURRENT_OVERLAY = SETTING;

            mainAnimator.SetTrigger("SettingTrigger");

            // The settings buttons are refreshed on every toggle, whether opening or closing.
            MainSetting.Instance.UpdateBtns();
        }

        /// <summary>
        /// Call when user switch from one overlay to another.
        /// Call this method before closing current overlay.
        /// </summary>
        /// <param name="type">Type.</param>
        public void Switch(int type)
        {
            // if shopPanel is opened, there must be a change
            if (CURRENT_OVERLAY == SHOP)
            {
                // With shop or settings open, the requested type is ignored. The panel is toggled
                // shut, Mode is not written and the badge check below does not run.
                TriggerShop();
                return;
            }
            else if (CURRENT_OVERLAY == SETTING)
            {
                TriggerSettings();
                return;
            }
            else
            {
                if (type == STAGE)
                {
                    CURRENT_OVERLAY = STAGE;
                }
                else if (type == MAIN)
                {
                    CURRENT_OVERLAY = MAIN;
                    mainUIController.TutorialPanelCheck();
                }
                else if (type == GALLERY)
                {
                    mainUIController.SetGallery();
                    CURRENT_OVERLAY = GALLERY;
                }
                else if (type == BOARD)
                {
                    if (boardShop != null && GameDataManager.IsExist())
                    {
                        boardShop.SetCurrentIndex(GameDataManager.Instance.GetEquipedBoard().index);
                    }

                    CURRENT_OVERLAY = BOARD;
                }
                else if (type == NEED_PURCHASE)
                {
                    CURRENT_OVERLAY = NEED_PURCHASE;
                }
                else if (type == CHARACTER)
                {
                    if (characterShop != null && GameDataManager.IsExist())
                    {
                        characterShop.SetCurrentIndex(GameDataManager.Instance.GetEquipedCharacter().index);
                    }

                    CURRENT_OVERLAY = CHARACTER;

                    // Check if levelup availale and help user know about it.
                    if (!MyPlayerPrefs.HaveSeenLevelUpTutorial && GameDataManager.IsExist() &&
                        GameDataManager.Instance.IsLevelUpAvailable())
                    {
                        // The flag is set before the panel opens, so later visits to this overlay
                        // skip the hint. The panel's callback runs the shop's level-up click.
                        MyPlayerPrefs.HaveSeenLevelUpTutorial = true;
                        mainUIController.CharacterLvUp2Panel.OpenPanel(() => { characterShop.OnLevelupClick(); });
                    }
                }
                else if (type == BOX)
                {
                    CURRENT_OVERLAY = BOX;
                    if (!MyPlayerPrefs.HaveSeenTutorialBoxOpen && GameDataManager.IsExist() &&
                        GameDataManager.Instance.CurrentAdBox.IsOpenable())
                    {
                        MyPlayerPrefs.HaveSeenTutorialBoxOpen = true;
                        // Follows the same once-only pattern as the level-up hint and is shown
                        // only when the current ad box can be opened.
                        mainUIController.OpenAdsBoxPanel.OpenPanel(() => { boxOpenOverlay.OnBoxOpenClick(); });
                    }
                }
                else if (type == INFINITE_RANK)
                {
                    CURRENT_OVERLAY = INFINITE_RANK;
                }

                // Written for any type, including codes with no branch above; in that case
                // CURRENT_OVERLAY keeps its previous value.
                mainAnimator.SetInteger(paramModeId, type);
            }

            // Check badge condition
            if (CURRENT_OVERLAY == MAIN && mainUIController.currentStageIdx == 1)
                ShowInfiniteBadge(true);
            else
                ShowInfiniteBadge(false);
        }

        /// <summary>
        /// Sets the animator's "IsInfiniteShow" bool. Switch passes true only on MAIN while the
        /// controller's currentStageIdx is 1.
        /// </summary>
        public void ShowInfiniteBadge(bool isShow)
        {
            mainAnimator.SetBool("IsInfiniteShow", isShow);
        }

        public void ClickInfiniteBadge()
        {
            mainUIController.ForceToInfiniteStage();
        }

        #endregion
    }
}
