/*
 * Puts localized strings on a set of UI text fields, each tied to a key, and for TextMeshPro
 * fields also a language-specific font. Awake fills the texts from the current country code's
 * dictionary. OnEnable subscribes to LanguageManager.LanguageChanged and refreshes at once, and
 * OnDisable unsubscribes, so only enabled instances follow language changes. Because OnEnable runs
 * after Awake, its pass sets the text shown first wherever the key is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MoreMountains.Tools;

public class LocalizedText : MonoBehaviour
{
    /// <summary>
    /// Either text field may be null, so an element can drive a legacy Text, a TextMeshPro text or
    /// both.
    /// </summary>
    [System.Serializable]
    public struct TextElement
    {
        public string key;
        public Text uiText;
        public TextMeshProUGUI textMeshProText;
    }

    public TextElement[] elements;

    private void Awake()
    {
        RefreshByCurrentCountryCode();
    }

    private void OnEnable()
    {
        LanguageManager.LanguageChanged += this.OnLanguageChanged;

        this.OnLanguageChanged();
    }

    /// <summary>
    /// Unsubscribing keeps the static event from calling into this component while it is disabled
    /// or after it is destroyed.
    /// </summary>
    private void OnDisable()
    {
        LanguageManager.LanguageChanged -= this.OnLanguageChanged;
    }

    public void OnLanguageChanged()
    {
        // Each element is handled on its own, so one null field does not skip the rest.
        for (int i = 0; i < this.elements.Length; i++)
        {
            TextMeshProUGUI textMeshProText = this.elements[i].textMeshProText;

            if (textMeshProText != null)
            {
                // Fonts are chosen by country code: Korean uses fontKo, Chinese and Simplified
                // Chinese use fontCN, Traditional Chinese uses fontTW, and Japanese uses fontJP.
                // Each falls back to fontEn when unset, and any other code uses fontEn.
                string currentCountryCode = LanguageManager.GetCountryCode();

                if (currentCountryCode == GlobalProperties.COUTRY_CODES[SystemLanguage.Korean])
                {
                    textMeshProText.font = MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontKo != null ? MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontKo : MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontEn;
                }
                else if (currentCountryCode == GlobalProperties.COUTRY_CODES[SystemLanguage.Chinese] || currentCountryCode == GlobalProperties.COUTRY_CODES[SystemLanguage.ChineseSimplified])
                {
                    textMeshProText.font = MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontCN != null ? MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontCN : MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontEn;
                }
                else if (currentCountryCode == GlobalProperties.COUTRY_CODES[SystemLanguage.ChineseTraditional])
                {
                    textMeshProText.font = MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontTW != null ? MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontTW : MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontEn;
                }
                else if (currentCountryCode == GlobalProperties.COUTRY_CODES[SystemLanguage.Japanese])
                {
                    textMeshProText.font = MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontJP != null ? MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontJP : MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontEn;
                }
                else
                {
                    textMeshProText.font = MoreMountains.Tools.Singleton<LanguageManager>.Instance.fontEn;
                }

                // An empty key keeps the existing text, but the font is still swapped.
                if (this.elements[i].key != string.Empty)
                {
                    textMeshProText.text = LanguageManager.GetCurrentLanguageByCountryCode(this.elements[i].key);
                }
            }

            // Plain Text fields take the new language too; they have no font to swap.
            if (this.elements[i].uiText != null && this.elements[i].key != string.Empty)
            {
                this.elements[i].uiText.text = LanguageManager.GetCurrentLanguageByCountryCode(this.elements[i].key);
            }
        }
    }

    public void RefreshByCurrentCountryCode()
    {
        // A null dictionary for the current code leaves every text unchanged.
        Dictionary<string, string> stringVariablesDictionary = LanguageManager.GetLocalizedDic(LanguageManager.GetCountryCode());

        if (stringVariablesDictionary != null)
        {
            for (int i = 0; i < this.elements.Length; i++)
            {
                string key = this.elements[i].key;
                string value = "";

                // TryGetValue sets value to null for a key that is not in the dictionary, and that
                // null is written to both fields.
                stringVariablesDictionary.TryGetValue(key, out value);
                
                if (this.elements[i].uiText != null)
                {
                    this.elements[i].uiText.text = value;
                }
                if (this.elements[i].textMeshProText != null)
                {
                    this.elements[i].textMeshProText.text = value;
                }
            }
        }
    }
}
