using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings panel over the main menu; GameManager closes it on Cancel. It lists the buttons of
/// InputConfigure, a row each with its localized title and key; a click on a row binds the next key
/// pressed to that button.
/// </summary>
public class SettingsWindow : WindowPopup
{
    /// <summary>
    /// A row: a Button with the Texts "Title" and "Key" among its children.
    /// </summary>
    public Button keyRowPrefab;
    public Transform keyRows;

    private string buttonToRebind;

    public override void OpenWindow()
    {
        base.OpenWindow();
        ShowKeys();
    }

    /// <summary>
    /// Makes the rows on the first call; each call shows every title and key anew, as a rebind can
    /// leave another button unbound and the language can change.
    /// </summary>
    public void ShowKeys()
    {
        foreach (string buttonName in InputConfigure.Instance.GetButtonNames())
        {
            Transform row = keyRows.Find(buttonName);
            if (row == null)
            {
                Button rowButton = Instantiate(keyRowPrefab, keyRows, false);
                rowButton.name = buttonName;
                rowButton.onClick.AddListener(() => buttonToRebind = buttonName);
                row = rowButton.transform;
            }
            row.Find("Title").GetComponent<Text>().text = InputConfigure.Instance.GetLocalizationTitleForButton(buttonName);
            row.Find("Key").GetComponent<Text>().text = InputConfigure.Instance.GetHumanNameFormButton(buttonName);
        }
    }

    private void Update()
    {
        if (buttonToRebind == null)
        {
            return;
        }
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key))
            {
                InputConfigure.Instance.SetButtonForKey(buttonToRebind, key);
                buttonToRebind = null;
                ShowKeys();
                return;
            }
        }
    }

    public override void OnPressEscape()
    {
        
    }
}
