/*
 * Locks a craft toggle until the player's level reaches minLevel. Sync runs on Start and on each
 * enable, dimming the icon and showing the "Lvl. N" label while locked, and hiding the label once
 * unlocked.
 */
using CyneVik.Utils;
using PROJECT.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class CraftButtonLevelDependency : MonoBehaviour
{
	private Image icon;
	
	public int minLevel;

	private Text text;
	
	private Toggle toggle;

	private void Awake()
	{
		toggle = GetComponent<Toggle>();
		// Needs child objects named Icon and TitleText.
		icon = transform.Find("Icon").GetComponent<Image>();
		text = transform.Find("TitleText").GetComponent<Text>();
	}

	private void Start()
	{
		Sync();
		text.text = "Lvl. " + minLevel;
	}

	private void OnEnable()
	{
		Sync();
	}

	private void Unlock()
	{
		toggle.interactable = true;
		icon.color = GameManager.Instance.intectableCellColor;
		text.gameObject.SetActive(false);
	}

	private void Lock()
	{
		toggle.interactable = false;
		icon.color = GameManager.Instance.noneIntectableCellColor;
		text.gameObject.SetActive(true);
	}

	public void Sync()
	{
		if (Player.Instance.Stats.lvl >= minLevel)
		{
			Unlock();
			return;
		}

		Lock();
	}
}
