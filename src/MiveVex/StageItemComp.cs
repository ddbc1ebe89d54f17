/*
 * Sets a stage caption's name, a row of difficulty sprites and an optional "new" badge.
 * ScrollRectTransform calls Init once for each caption it spawns.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MiveVex
{
    /// <summary>
    /// Stage Item UI 중 일부분.
    /// Stage 이름 표시 및 해당 Stage에 대한 정보(Level??)를 표시해 준다.
    /// </summary>
    public class StageItemComp : MonoBehaviour
    {
        public TextMeshProUGUI CityNameText;
        public TextMeshProUGUI DifficultyText;
        public GameObject NewBadge;
        public Sprite InfiniteSprite;

        string cityName;
        string diffString;

        #region Public methods
        public void Init(string text, int difficulty, bool newBadge)
        {
            cityName = text;

            if (CityNameText)
            {
                CityNameText.text = text;
            }

            string difficultyIcons = "";
            // Adds one TextMeshPro sprite tag per difficulty point, e.g. 3 gives three tags; 0
            // leaves the text empty.
            for (int i = 0; i < difficulty; i++)
            {
                difficultyIcons += "<sprite=7>";
            }
            if (DifficultyText)
            {
                DifficultyText.text = difficultyIcons;
            }

            if (newBadge)
            {
                NewBadge.SetActive(true);
                var img = NewBadge.GetComponent<Image>();
                // A new chapter with difficulty 0 uses InfiniteSprite for its badge, and
                // SetNativeSize then resizes the badge to its sprite.
                if (difficulty == 0)
                {
                    img.sprite = InfiniteSprite;
                }

                img.SetNativeSize();
            }
            else
                NewBadge.SetActive(false);
        }
        #endregion

    }
}
