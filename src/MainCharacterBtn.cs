/*
 * Keeps the main character button's image, level text and level-up badge in step with the selected
 * character. It polls GameDataManager every frame and rebuilds only when the selected index or
 * that character's level changes.
 */
using UnityEngine;
using UnityEngine.UI;
using MiveVex;
using MoreMountains.Tools;
using TMPro;

public class MainCharacterBtn : MonoBehaviour
{
    [Header("캐릭터 버튼에 들어갈 이미지")]
    public Sprite[] characterBtnSprites;

    [Header("버튼 오브젝트들")]
    public Image characterBtnImage;
    public Image levelupImage;
    public TextMeshProUGUI levelText;

    private int lastSelectedIndex;
    private int lastLevel;

    private void Awake()
    {
        // -1 matches no character index, so the first poll that finds user data always refreshes
        // the button.
        lastSelectedIndex = -1;
    }

    private void Update()
    {
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.userData != null)
        {
            int selectedIndex = Singleton<GameDataManager>.Instance.userData.selectedCharacterIndex;
            int level = Singleton<GameDataManager>.Instance.characterArray[selectedIndex].level;
            // A level-up of the selected character refreshes the level text too.
            if (lastSelectedIndex != selectedIndex || lastLevel != level)
            {
                ChangeCharacterData(Singleton<GameDataManager>.Instance.characterArray[selectedIndex]);
            }
            lastSelectedIndex = selectedIndex;
            lastLevel = level;

            // The badge is set every frame, apart from the change check above.
            if (Singleton<GameDataManager>.Instance.IsLevelUpAvailable())
            {
                levelupImage.gameObject.SetActive(true);
            }
            else
            {
                levelupImage.gameObject.SetActive(false);
            }
        }
    }

    private void ChangeCharacterData(CharacterData cd)
    {
        // An index without a sprite falls back to sprite 0, so the array needs at least one entry.
        if (cd.index < characterBtnSprites.Length)
        {
            this.characterBtnImage.sprite = characterBtnSprites[cd.index];
        }
        else
        {
            Debug.Log("Character sprite is not exist");
            this.characterBtnImage.sprite = characterBtnSprites[0];
        }

        // Levels are zero-based in the data, so level 0 shows as LV.1.
        this.levelText.text = string.Format("LV.{0}", cd.level + 1);
    }
}
