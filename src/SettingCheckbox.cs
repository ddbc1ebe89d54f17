/*
 * Mirrors a Toggle's state onto an image colour and a label, choosing the On or Off colour and
 * text; OnValueChanged must be called whenever the toggle changes to keep them in sync.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingCheckbox : MonoBehaviour
{
    public Toggle toggle;
    public Image ToggleTarget;
    public Color OnColor;
    public Color OffColor;
    public TextMeshProUGUI TextOnOff;

    public string OnText;
    public string OffText;

    public void OnValueChanged()
    {
        if (toggle.isOn)
        {
            ToggleTarget.color = OnColor;
            TextOnOff.text = OnText;
        }
        else
        {
            ToggleTarget.color = OffColor;
            TextOnOff.text = OffText;
        }
    }
}
