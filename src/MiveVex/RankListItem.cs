/*
 * Shows one leaderboard row of rank, id and score text, with highlight colors and an image for a
 * flagged row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex
{
    public class RankListItem : MonoBehaviour
    {
        public Image HighlightImage;
        public Color HighlightTextColor;
        public TextMeshProUGUI RankText;
        public Text IDText;
        public TextMeshProUGUI ScoreText;

        public void SetText(string rank, string id, string score, bool isHighlighted = false)
        {
            RankText.text = rank;
            IDText.text = id;
            ScoreText.text = score;
            // Only the highlighted case touches the image and colors; a false flag leaves them as
            // they were.
            if (isHighlighted)
            {
                HighlightImage.enabled = true;
                RankText.color = HighlightTextColor;
                IDText.color = HighlightTextColor;
                ScoreText.color = HighlightTextColor;
            }
        }
    }
}
