/*
 * Holds the current game state and moves the game between the main menu, play and the in-game
 * windows. Update reads input each frame by state: in play, Cancel either ends building or goes to
 * the menu, and other buttons open the inventory, crafting or building window; in a menu state,
 * its own button or Cancel closes that window. ChangeState only stores the state and opens the
 * window that goes with it, never closing one, so callers close windows themselves, as GoMenu
 * does. GoMenu and Play form the menu exit and return pair, and progress is saved on leaving to
 * the menu, on losing focus and on quitting.
 */
using System;
using CyneVik;
using CyneVik.Utils;
using PROJECT.Scripts;
using Steamworks;
using UnityEngine;

public class GameManager : SimpleSingleton<GameManager>
{
    [Header("Is Creative mode?")]
    public bool IsCreativeMode;
    
    [Header("Same vars")] 
    public Shark shark;
    public GameObject lookAtPoint;
    public GameObject sunReflections;
    
    [Header("Physics")]
    public LayerMask globalIgnoreLayerMask;
    public LayerMask disableHookLayerMask;
    public LayerMask tutorialLimitsMask;

    [Header("States")]
    public GameState gameState;
    /// <summary>
    /// Created only in Awake and only when Steam is initialized, so it stays null otherwise.
    /// </summary>
    public Callback<GameOverlayActivated_t> GameOverlayActivated;
    /// <summary>
    /// None is 0, the field's default, so gameState is None until Start switches to MainMenu; None
    /// and Tutorial have no case in ChangeState, so entering them opens no window.
    /// </summary>
    public enum GameState
    {
        None = 0,
        MainMenu,
        InGame, 
        ChestInventory,
        InventoryMenu, 
        CraftMenu,
        BuildingMenu,
        AcceptNewGame,
        Dead,
        Tutorial
    }
    
    [Header("Colors for cells in inventory")]
    public Color intectableCellColor = Color.white;
    /// <summary>
    /// Black at half alpha.
    /// </summary>
    public Color noneIntectableCellColor = new Color(0f, 0f, 0f, 0.5f);
    
    [Header("Color for crafting")] 
    public Color accessColor = Color.green;
    public Color unaccessColor = Color.red;

    /// <summary>
    /// Set true in Start; while false, Update neither opens the inventory nor handles the hotbar
    /// keys and wheel.
    /// </summary>
    public bool CanUseInventory { get; set; }
    
    /// <summary>
    /// True only while the building plan shows and none of the eat, interact, sit or sleep prompts
    /// is visible, so Action opens the building menu only when no prompt is up.
    /// </summary>
    public bool CanOpenBuildingMenu
    {
        get
        {
            return BaseUIManager.Instance.buildingPlan.activeSelf && 
                   !BaseUIManager.Instance.buttonEat.activeSelf &&
                   !BaseUIManager.Instance.buttonInteract.activeSelf &&
                   !BaseUIManager.Instance.buttonSit.activeSelf &&
                   !BaseUIManager.Instance.buttonSleep.activeSelf;
        }
    }
    
    /// <summary>
    /// Follows the visibility of the interact prompt.
    /// </summary>
    public bool CanInteract
    {
        get
        {
            return BaseUIManager.Instance.buttonInteract.activeSelf;
        }
    }
    
    /// <summary>
    /// Without Steam no overlay callback is registered, and opening the overlay then does nothing
    /// here.
    /// </summary>
    protected void Awake()
    {
        if (SteamManager.Initialized)
        {
            GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }

    /// <summary>
    /// Losing focus saves everything and mutes by setting DontSaveVolume to 0, keeping the old
    /// value in prevVolume; regaining focus sets DontSaveVolume from AudioManager's Volume.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            AudioManager.Instance.DontSaveVolume = AudioManager.Instance.Volume;
        }
        else
        {
            SaveLoadManager.Instance.SaveAll();
            prevVolume = AudioManager.Instance.DontSaveVolume;
            AudioManager.Instance.DontSaveVolume = 0;
        }
    }
    private void OnApplicationQuit()
    {
        SaveLoadManager.Instance.SaveAll();
    }
    private float prevVolume;
    /// <summary>
    /// m_bActive is nonzero when the overlay opens, which sends the game to the menu and saves;
    /// closing the overlay changes nothing.
    /// </summary>
    private void OnGameOverlayActivated(GameOverlayActivated_t param)
    {
        if (param.m_bActive != 0)
        {
            GoMenu();
        }
    }
    
    /// <summary>
    /// gameState is still None here, so the switch to MainMenu differs and opens the main menu.
    /// </summary>
    private void Start()
    {
        CanUseInventory = true;
        ChangeState(GameState.MainMenu);
    }
    
    /// <summary>
    /// Runs on the physics step: the cursor is locked exactly while in play and freed in every menu
    /// state.
    /// </summary>
    private void FixedUpdate()
    {
        bool inGame = (gameState == GameState.InGame);

        CursorManager.Instance.SetCursorLock(inGame);
    }
    
    private void Update()
    {
        switch (gameState)
        {
            case GameState.InGame:
                // A cancel during building only ends building and returns, so the same press does
                // not also send the game to the menu.
                if (InputManager.GetButtonDown("CancelAction") || InputManager.GetButtonDown("Cancel"))
                {
                    if (Player.Instance.Interactions.buildMode || BaseUIManager.Instance.canBuilding.activeSelf || BaseUIManager.Instance.canNotBuilding.activeSelf)
                    {
                        CancelBuilding();
                        return;
                    }
                }
                
                // Only one branch of this chain runs per frame, and Cancel comes first.
                if (InputManager.GetButtonDown("Cancel"))
                {
                    GoMenu();
                }
                else if (InputManager.GetButtonDown("InventoryMenu") && CanUseInventory)
                {
                    ChangeState(GameState.InventoryMenu);
                }
                else if(InputManager.GetButtonDown("CraftMenu"))
                {
                    ChangeState(GameState.CraftMenu);
                }
                else if (InputManager.GetButtonDown("Action") && CanOpenBuildingMenu && !MyUtils.IsClickDownUI())
                {
                    ChangeState(GameState.BuildingMenu);
                }

                // The hotbar: a QuickBar key picks a cell, the wheel steps (in build mode it turns
                // the piece instead); not while the hook or the rod is out.
                if (CanUseInventory)
                {
                    // Keys QuickBar1 to QuickBar5 map to slots 0 to 4, e.g. QuickBar3 selects slot
                    // 2; if several are pressed in one frame, the highest wins.
                    for (int i = 0; i < 5; i++)
                    {
                        if (InputManager.GetButtonDown("QuickBar" + (i + 1)))
                        {
                            BaseUIManager.Instance.BottomPanelWindow.SelectSlot(i);
                        }
                    }
                    float wheel = InputManager.GetAxis("Mouse ScrollWheel");
                    // Scrolling down (negative) moves to the next slot and up to the previous one.
                    if (wheel != 0 && !Player.Instance.Interactions.buildMode)
                    {
                        if (wheel < 0) BaseUIManager.Instance.BottomPanelWindow.NextSlot();
                        else BaseUIManager.Instance.BottomPanelWindow.PrevSlot();
                    }
                }
                break;
            case GameState.CraftMenu:
                // The same button that opened the window also closes it, as does Cancel.
                if (InputManager.GetButtonDown("CraftMenu") || InputManager.GetButtonDown("Cancel"))
                {
                    BaseUIManager.Instance.CraftingWindow.CloseWindow();
                }
                break;
            case GameState.InventoryMenu:
                if (InputManager.GetButtonDown("InventoryMenu") || InputManager.GetButtonDown("Cancel"))
                {
                    BaseUIManager.Instance.InventoryWindow.CloseWindow();
                }
                break;
            case GameState.ChestInventory:
                // The chest window has no toggle button of its own here, so only Cancel closes it.
                if (InputManager.GetButtonDown("Cancel"))
                {
                    BaseUIManager.Instance.ChestInventoryWindow.CloseWindow();
                }
                break;
            case GameState.BuildingMenu:
             
                if (InputManager.GetButtonDown("CancelAction") || InputManager.GetButtonDown("Cancel"))
                {
                    BaseUIManager.Instance.BuildingWindow.CloseWindow();
                }
                
                break;
            case GameState.MainMenu:
                if (InputManager.GetButtonDown("Cancel"))
                {
                    // Cancel only closes settings if they are open; on the bare main menu it does
                    // nothing.
                    if (BaseUIManager.Instance.SettingsWindow.IsOpenWindow())
                    {
                        BaseUIManager.Instance.SettingsWindow.CloseWindow();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Hides both placement indicators, shows the building plan again and turns off the player's
    /// build UI.
    /// </summary>
    void CancelBuilding()
    {
        BaseUIManager.Instance.canBuilding.SetActive(false);
        BaseUIManager.Instance.canNotBuilding.SetActive(false);
        BaseUIManager.Instance.buildingPlan.SetActive(true);
        Player.Instance.Interactions.BuildUIOff();
    }

    /// <summary>
    /// CancelBuilding runs first, and the plan it just showed is hidden again, so the later
    /// SetActive(false) wins; the player controller is disabled before saving and the menu opens
    /// last.
    /// </summary>
    void GoMenu()
    {
        CancelBuilding();
        
        BaseUIManager.Instance.buildingPlan.SetActive(false);
        BaseUIManager.Instance.InGameWindow.CloseWindow();
        Player.Instance.fpsController.gameObject.SetActive(false);
        SaveLoadManager.Instance.SaveAll();
        ChangeState(GameState.MainMenu);
    }
    
    /// <summary>
    /// Continue or play from the main menu, the undoing of GoMenu: the player is back where the menu
    /// found him, and the shark and the tutorial go on.
    /// </summary>
    public void Play()
    {
        BaseUIManager.Instance.MainMenuWindow.CloseWindow();
        Player.Instance.fpsController.gameObject.SetActive(true);
        // Shark and tutorial floor are set before the state changes to InGame.
        SetShark();
        ChangeState(GameState.InGame);
        // The session's first play resumes a tutorial at its stage.
        if (!played)
        {
            played = true;
            TutorialManager.Instance.Check();
        }
    }

    /// <summary>
    /// False at launch and never reset, so TutorialManager.Check runs only on the session's first
    /// Play.
    /// </summary>
    private bool played;
    
    /// <summary>
    /// Asking for the current state does nothing, so no window is reopened.
    /// </summary>
    public void ChangeState(GameState nextState)
    {
        if (gameState != nextState)
        {
            gameState = nextState;
            switch (gameState)
            {
                case GameState.MainMenu:
                    BaseUIManager.Instance.MainMenuWindow.OpenWindow();
                    break;
                case GameState.InGame:
                    BaseUIManager.Instance.InGameWindow.OpenWindow();
                    break;
                case GameState.ChestInventory:
                    BaseUIManager.Instance.ChestInventoryWindow.OpenWindow();
                    break;
                case GameState.InventoryMenu:
                    BaseUIManager.Instance.InventoryWindow.OpenWindow();
                    break;
                case GameState.CraftMenu:
                    BaseUIManager.Instance.CraftingWindow.OpenWindow();
                    break;
                case GameState.BuildingMenu:
                    BaseUIManager.Instance.BuildingWindow.OpenWindow();
                    break;
                case GameState.AcceptNewGame:
                    BaseUIManager.Instance.NewGameAcceptWindow.OpenWindow();
                    break;
                case GameState.Dead:
                    BaseUIManager.Instance.DeadWindow.OpenWindow();
                    break;
                
            }
        }
    }
    
    /// <summary>
    /// Runs on every Play. In a tutorial the shark is moved to a fixed point and disabled, and the
    /// limit floor is turned on; otherwise the shark is enabled, the floor is turned off and the
    /// tutorial continues.
    /// </summary>
    public void SetShark()
    {
        if (TutorialManager.Instance.isTutor)
        {
            shark.transform.position = new Vector3(-30, 0.2f, -45);
            shark.gameObject.SetActive(false);
            TutorialManager.Instance.ToggleTutorialLimitFloor(true);
        }
        else
        {
            shark.gameObject.SetActive(true);
            TutorialManager.Instance.ToggleTutorialLimitFloor(false);
            TutorialManager.Instance.Continue();
        }
    }

    public void UnlockCreativeMode()
    {
        // Stored under the "creativeMode" key through PlayerPrefsX, so the unlock lasts across
        // sessions.
        PlayerPrefsX.SetBool("creativeMode", true);
    }

    public bool IsCreativeModeUnlocked()
    {
        // False until UnlockCreativeMode has stored the key.
        return PlayerPrefsX.GetBool("creativeMode", false);
    }
}
