/*
 * Holds scene references to the game's windows, HUD buttons, crosshair, hook widgets and shark
 * attack indicator, and is reached through SimpleSingleton<BaseUIManager>.Instance. Start hides
 * the shark indicator only when the tutorial manager reports a tutorial run. CloseAllWindows and
 * DisabledAllBottomButtons are bulk resets that leave every other reference as it is.
 */
using CyneVik.Utils;
using UnityEngine;
using UnityEngine.UI;

public class BaseUIManager : SimpleSingleton<BaseUIManager>
{
    [Header("Windows")] public InGameWindow InGameWindow;
    public BottomPanelWindow BottomPanelWindow;
    public InventoryWindow InventoryWindow;
    public ChestInventoryWindow ChestInventoryWindow;
    public BuildingWindow BuildingWindow;
    public CraftingWindow CraftingWindow;
    public DeadWindow DeadWindow;
    public SettingsWindow SettingsWindow;
    public MainMenuWindow MainMenuWindow;
    public NewGameAcceptWindow NewGameAcceptWindow;
    public BlackScreenWindow BlackScreenWindow;
    [Space] public DamageIndicator DamageIndicator;
    public CharacterStatsUI CharacterStatsUI;
    public CreativeModeLockWindow CreativeModeLockWindow;

    [Header("Fishing buttons")] public GameObject fishingFinish;
    public GameObject fishingStart;

    [Header("Building buttons")] public GameObject buildingPlan;
    public GameObject canBuilding;
    public GameObject canNotBuilding;
    public GameObject chopButton;

    [Header("Other buttons")] public GameObject buttonEat;
    public GameObject buttonInteract;
    public GameObject buttonSleep;
    public GameObject buttonSit;
    public GameObject buttonAttack;
    public GameObject buttonHook;
    public Image buttonHookImage;

    [Header("Crosshair")] public GameObject crosshairPlayer;

    [Header("Animators")] public Animator eyesAnimator;
    [Header("Hook")] 
    public GameObject hookProgressBar;
    public Image hookProgressBarImage;
    public Sprite hookDrag;
    public Sprite hookThrow;
    
    public GameObject sharkAttackIndicator;

    #region Methods

    private void Start()
    {
        // The flag is read once, in Start. A tutorial flag set later will not hide the indicator,
        // and outside the tutorial the indicator keeps its scene state.
        if(SimpleSingleton<TutorialManager>.Instance.isTutor)
        {
            sharkAttackIndicator.SetActive(false);
        }
    }
    
    /// <summary>
    /// Calls CloseWindow on eleven windows. DamageIndicator, CharacterStatsUI and
    /// CreativeModeLockWindow are not closed. Each field must be assigned, because a missing one
    /// throws and the remaining windows stay open.
    /// </summary>
    public void CloseAllWindows()
    {
        InGameWindow.CloseWindow();
        BottomPanelWindow.CloseWindow();
        InventoryWindow.CloseWindow();
        ChestInventoryWindow.CloseWindow();
        BuildingWindow.CloseWindow();
        CraftingWindow.CloseWindow();
        DeadWindow.CloseWindow();
        SettingsWindow.CloseWindow();
        MainMenuWindow.CloseWindow();
        NewGameAcceptWindow.CloseWindow();
        BlackScreenWindow.CloseWindow();
    }

    /// <summary>
    /// Hides all twelve HUD buttons. The crosshair, hook progress bar, buttonHookImage and shark
    /// indicator keep their current state.
    /// </summary>
    public void DisabledAllBottomButtons()
    {
        fishingFinish.SetActive(false);
        fishingStart.SetActive(false);

        buildingPlan.SetActive(false);
        canBuilding.SetActive(false);
        canNotBuilding.SetActive(false);
        chopButton.SetActive(false);

        buttonEat.SetActive(false);
        buttonInteract.SetActive(false);
        buttonSleep.SetActive(false);
        buttonSit.SetActive(false);
        buttonAttack.SetActive(false);
        buttonHook.SetActive(false);
    }

    #endregion
}
