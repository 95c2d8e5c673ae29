/*
 * Drives two kinds of list cell, each holding an icon Image, a Toggle and a title Text.
 * FillVariables, exposed as an inspector button through Odin's Button attribute, finds the
 * children named Icon and TitleText and the Toggle on the same object. SetInteractable switches
 * the toggle and tints the icon with one of two GameManager colours; the building cell also shows
 * its title only while not interactable.
 */
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using CyneVik.Utils;

public class BuildingItemCellUI : MonoBehaviour {

    public Image icon;
    public Toggle toggle;
    public Text titleText;

    [Button]
    public void FillVariables ()
    {
        // Find with a plain name looks only at direct children, so a renamed or nested child makes
        // GetComponent throw a NullReferenceException.
        icon = transform.Find ("Icon").GetComponent<Image> ();
        titleText = transform.Find ("TitleText").GetComponent<Text> ();
        toggle = GetComponent<Toggle> ();
    }

    public void SetInteractable (bool interactable)
    {
        toggle.interactable = interactable;

        icon.color = interactable ? SimpleSingleton<GameManager> .Instance.intectableCellColor : SimpleSingleton<GameManager>.Instance.noneIntectableCellColor;

        // The title is shown only for unavailable cells.
        titleText.gameObject.SetActive (!interactable);
    }
}
public class CraftingItemCellUI : MonoBehaviour {

    public Image icon;
    public Toggle toggle;
    public Text titleText;

    [Button]
    public void FillVariables ()
    {
        icon = transform.Find ("Icon").GetComponent<Image> ();
        titleText = transform.Find ("TitleText").GetComponent<Text> ();
        toggle = GetComponent<Toggle> ();
    }

    public void SetInteractable (bool interactable)
    {
        toggle.interactable = interactable;

        // Unlike the building cell, the title stays visible whatever the state.
        icon.color = interactable ? SimpleSingleton<GameManager>.Instance.intectableCellColor : SimpleSingleton<GameManager>.Instance.noneIntectableCellColor;
    }
}
