using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using MoreMountains.Tools;

/// <summary>
/// The menu's confirm and message popup: a message with one or two buttons. A button closes the
/// popup first and then runs its action, so the action may open the popup again (e.g. "Failed").
/// </summary>
public class UIPopup : Singleton<UIPopup>
{
    /// <summary>
    /// Button 1 dismisses (OK, NO, cancel) and runs its action if any; button 2 shows only when it
    /// has a text, and runs the confirm action.
    /// </summary>
    public class PopupInfo
    {
        public string message;
        public string button1Text;
        public UnityAction button1Action;
        public string button2Text;
        public UnityAction button2Action;

        public PopupInfo(string message, string button1Text, UnityAction button1Action = null, string button2Text = null, UnityAction button2Action = null)
        {
            this.message = message;
            this.button1Text = button1Text;
            this.button1Action = button1Action;
            this.button2Text = button2Text;
            this.button2Action = button2Action;
        }
    }

    [Header("Popup")]
    public GameObject Panel;
    public TextMeshProUGUI MessageText;

    [Header("Buttons (label: a TextMeshProUGUI child)")]
    public Button Button1;
    public Button Button2;

    public bool IsShowing
    {
        get { return Panel.activeSelf; }
    }

    public void ShowPopup(PopupInfo info)
    {
        MessageText.text = info.message;
        SetButton(Button1, info.button1Text, info.button1Action);
        SetButton(Button2, info.button2Text, info.button2Action);
        Panel.SetActive(true);
    }

    public void Close()
    {
        Panel.SetActive(false);
    }

    private void SetButton(Button button, string text, UnityAction action)
    {
        button.gameObject.SetActive(text != null);
        button.GetComponentInChildren<TextMeshProUGUI>(true).text = text;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            Close();
            if (action != null)
            {
                action();
            }
        });
    }
}
