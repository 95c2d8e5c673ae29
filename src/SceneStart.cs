using System;
using System.Collections.Generic;
using PROJECT.Scripts;
using Raft;
using Raft.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// The game's scene, built in code: the managers, the UI windows and buttons, the player rig, the sea
/// and the prefabs, joined as the scene joins them. Art is blank placeholders. Loading the scene again
/// (a change of game mode) builds it anew; the GameModeSwitcher kept across loads says which mode.
/// </summary>
public static class SceneStart
{
    private const int SlotCount = 20;
    private const int HotbarStart = 15;
    private const int ChestSlotCount = 10;

    [RuntimeInitializeOnLoadMethod]
    public static void Build()
    {
        GameModeSwitcher modeSwitcher = UnityEngine.Object.FindObjectOfType<GameModeSwitcher>();
        if (modeSwitcher == null)
        {
            modeSwitcher = Make("GameModeSwitcher").AddComponent<GameModeSwitcher>();
            UnityEngine.Object.DontDestroyOnLoad(modeSwitcher);
        }

        Transform prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        // Sea, sun, weather effects
        GameObject sea = Make("Sea", null, typeof(BoxCollider));
        sea.tag = "Water";
        sea.layer = LayerMask.NameToLayer("Water");
        sea.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        // Floors and loot ride at y 1; the sea's colliders stay below what pieces on the lowest floor check (y 0.75).
        sea.GetComponent<BoxCollider>().center = new Vector3(0, -0.3f, 0);
        sea.transform.position = new Vector3(0, 0.5f, 0);
        BoxCollider waterEdge = Make("WaterCollider", sea.transform, typeof(BoxCollider)).GetComponent<BoxCollider>();
        waterEdge.isTrigger = true;
        // Devices: where a bottle is filled, the sea's surface, just above the sea's own box.
        waterEdge.tag = "Water";
        waterEdge.size = new Vector3(1000, 1, 1000);
        waterEdge.center = new Vector3(0, -0.25f, 0);
        Light sun = Make("Sun", null, typeof(Light)).GetComponent<Light>();

        // Player rig: the controller is off until play starts, as GameManager.GoMenu leaves it.
        GameObject playerRoot = Make("Player");
        Player player = playerRoot.AddComponent<Player>();
        GameObject fps = Make("FPSController", playerRoot.transform, typeof(CharacterController));
        fps.SetActive(false);
        fps.tag = "Player";
        fps.transform.position = new Vector3(0, 2, 0);
        GameObject cameraObject = Make("FirstPersonCharacter", fps.transform, typeof(Camera));
        cameraObject.tag = "MainCamera";
        cameraObject.transform.localPosition = new Vector3(0, 0.65f, 0);
        GameObject arms = Make("Arms", cameraObject.transform);
        player.armsAnimator = arms.AddComponent<ArmsAnimator>();
        player.armsAnimator.anim = arms.AddComponent<Animator>();
        player.armsAnimator.armBase = arms.transform;
        ActiveItem activeItem = arms.AddComponent<ActiveItem>();
        player.armsAnimator.activeSlot = activeItem;
        activeItem.hook = Make("Hook", arms.transform, false);
        activeItem.fishingRod = Make("FishingRod", arms.transform, false);
        activeItem.hammer = Make("Hammer", arms.transform, false);
        activeItem.axe = Make("Axe", arms.transform, false);
        activeItem.spear = Make("Spear", arms.transform, false);
        player.fpsCamera = cameraObject.GetComponent<Camera>();
        player.fpsController = fps.AddComponent<FirstPersonController>();
        player.Stats = fps.AddComponent<CharacterStats>();
        player.Stats.deathSpeed = 0.01f;
        player.Interactions = fps.AddComponent<Interactions>();
        player.Interactions.activeSlot = activeItem;
        fps.AddComponent<CheckSupports>();
        player.inventory = playerRoot.AddComponent<Inventory>();

        var slots = new List<Pickable>();
        Transform slotRoot = Make("Slots", playerRoot.transform).transform;
        for (int i = 0; i < SlotCount; i++)
        {
            slots.Add(Slot(slotRoot, "Slot" + i));
        }
        player.inventory.inventory = slots.ToArray();

        // Shark: a swimming body whose trigger reaches from under the water up to the floors it bites.
        GameObject sharkObject = Make("Shark", null, typeof(Rigidbody), typeof(BoxCollider));
        sharkObject.tag = "Shark";
        sharkObject.layer = LayerMask.NameToLayer("Shark");
        sharkObject.GetComponent<Rigidbody>().isKinematic = true;
        sharkObject.GetComponent<Rigidbody>().useGravity = false;
        sharkObject.GetComponent<BoxCollider>().isTrigger = true;
        sharkObject.GetComponent<BoxCollider>().size = new Vector3(1, 2.5f, 2);
        sharkObject.transform.position = new Vector3(-30, 0.2f, -45);
        Shark shark = sharkObject.AddComponent<Shark>();
        shark.animator = sharkObject.AddComponent<Animator>();
        shark.canHurt = true;
        // Odds out of 149 at each decision, as Shark compares it with Random.Range(1, 150).
        shark.attackChance = 5;
        sharkObject.SetActive(false);

        // The raft's prefabs, in SaveLoadManager.GetPrefabObject's order.
        var buildPrefabs = new GameObject[19];
        GameObject floorPrefab = Make("Floor", prefabs, typeof(BoxCollider), typeof(WaveObjectMover));
        floorPrefab.tag = "Raft";
        floorPrefab.layer = LayerMask.NameToLayer("Raft");
        floorPrefab.GetComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
        floorPrefab.AddComponent<Floor>();
        // Shark attack points: one under each edge of the floor at the shark's depth, facing the floor.
        for (int side = 0; side < 4; side++)
        {
            Transform point = Make("SharkAttackPoint", floorPrefab.transform).transform;
            point.tag = "SharkAttackPoint";
            point.localRotation = Quaternion.Euler(0, side * 90, 0);
            point.localPosition = point.localRotation * new Vector3(0, -1.13f, -1.2f);
        }
        buildPrefabs[0] = floorPrefab;

        // UI
        GameObject canvas = Make("Canvas");
        BaseUIManager ui = canvas.AddComponent<BaseUIManager>();
        Make("EventSystem").AddComponent<EventSystem>();

        ui.BlackScreenWindow = Window<BlackScreenWindow>(canvas);
        ui.InGameWindow = Window<InGameWindow>(canvas);
        ui.InGameWindow.questInfoWindow = Window<UI.InGame.QuestInfoWindow>(ui.InGameWindow.gameObject);
        ui.InGameWindow.questInfoWindow.questText = Make("Text", ui.InGameWindow.questInfoWindow.transform).AddComponent<Text>();

        ui.BottomPanelWindow = Window<BottomPanelWindow>(ui.InGameWindow.gameObject);
        BottomPanelWindow bottom = ui.BottomPanelWindow;
        bottom.FastInventoryPanel_ingame = Make("InGameRow", bottom.transform);
        bottom.FastInventoryPanel_in_inventory = Make("InventoryRow", bottom.transform);
        bottom.FastInventoryPanel_in_chest = Make("ChestRow", bottom.transform);
        var cells = new List<MyId>();
        bottom.gameToggleGroup = bottom.FastInventoryPanel_ingame.AddComponent<ToggleGroup>();
        bottom.gameHotbarCells = Cells(bottom.FastInventoryPanel_ingame, bottom.gameToggleGroup, slots, HotbarStart, cells);
        bottom.inventoryToggleGroup = bottom.FastInventoryPanel_in_inventory.AddComponent<ToggleGroup>();
        bottom.inventoryHotbarCells = Cells(bottom.FastInventoryPanel_in_inventory, bottom.inventoryToggleGroup, slots, HotbarStart, cells);
        bottom.chestToggleGroup = bottom.FastInventoryPanel_in_chest.AddComponent<ToggleGroup>();
        bottom.chestHotbarCells = Cells(bottom.FastInventoryPanel_in_chest, bottom.chestToggleGroup, slots, HotbarStart, cells);
        bottom.gameHotbarCells[0].isOn = true;
        activeItem.itemHolder = bottom.gameHotbarCells[0].GetComponent<MyId>(); // in hand from the start

        ui.InventoryWindow = Window<InventoryWindow>(canvas);
        ui.InventoryWindow.ToggleGroup = ui.InventoryWindow.gameObject.AddComponent<ToggleGroup>();
        ui.InventoryWindow.ToggleGroup.allowSwitchOff = true;
        Cells(ui.InventoryWindow.gameObject, ui.InventoryWindow.ToggleGroup, slots, 0, cells, HotbarStart);
        player.inventoryCells = cells.ToArray();

        ui.ChestInventoryWindow = Window<ChestInventoryWindow>(canvas);
        ui.BuildingWindow = Window<BuildingWindow>(canvas);
        ui.CraftingWindow = Window<CraftingWindow>(canvas);
        player.Stats.craftingItemCells = MenuCells<CraftingItemCellUI>(ui.CraftingWindow.gameObject, 7);
        player.Stats.buildingItemCells = MenuCells<BuildingItemCellUI>(ui.BuildingWindow.gameObject, BuildingCells.Length);
        CraftingRecipes(ui.CraftingWindow, player.Stats);
        ui.DeadWindow = Window<DeadWindow>(canvas);
        Button(ui.DeadWindow.gameObject, "Respawn", ui.DeadWindow.Button_Respawn);
        Button(ui.DeadWindow.gameObject, "NewGame", ui.DeadWindow.Button_NewGame);
        ui.SettingsWindow = Window<SettingsWindow>(canvas);
        Button(ui.SettingsWindow.gameObject, "Close", ui.SettingsWindow.CloseWindow);
        SettingsMenuToggle langToggle = Make("Language", ui.SettingsWindow.transform).AddComponent<SettingsMenuToggle>();
        foreach (SettingsMenuToggle.ToggleRefs.TogglePart part in new[] { langToggle.toggleRefs.onPart, langToggle.toggleRefs.offPart })
        {
            part.active = Make("Active", langToggle.transform);
            part.passive = Make("Passive", langToggle.transform);
        }
        Settings settings = ui.SettingsWindow.gameObject.AddComponent<Settings>();
        settings.stickSlider = Slider(ui.SettingsWindow.gameObject, "StickSize", 10, 50, settings.UpdateSizeStick);
        settings.touchSlider = Slider(ui.SettingsWindow.gameObject, "Sensitivity", 1, 10, settings.UpdateSens);

        ui.MainMenuWindow = Window<MainMenuWindow>(canvas);
        Button(ui.MainMenuWindow.gameObject, "Play", ui.MainMenuWindow.Button_Play);
        Button(ui.MainMenuWindow.gameObject, "NewGame", ui.MainMenuWindow.Button_NewGame);
        Button(ui.MainMenuWindow.gameObject, "Settings", ui.MainMenuWindow.Button_Settings);
        Button(ui.MainMenuWindow.gameObject, "Survival", ui.MainMenuWindow.Button_Survival);
        Button(ui.MainMenuWindow.gameObject, "Creative", ui.MainMenuWindow.Button_Creative);
        ui.NewGameAcceptWindow = Window<NewGameAcceptWindow>(canvas);
        Button(ui.NewGameAcceptWindow.gameObject, "Yes", ui.NewGameAcceptWindow.Button_Yes);
        Button(ui.NewGameAcceptWindow.gameObject, "No", ui.NewGameAcceptWindow.Button_No);
        ui.CreativeModeLockWindow = Window<CreativeModeLockWindow>(canvas);
        Button(ui.CreativeModeLockWindow.gameObject, "Ok", ui.CreativeModeLockWindow.Button_Ok);

        ui.DamageIndicator = Make("DamageIndicator", canvas.transform).AddComponent<DamageIndicator>();
        ui.DamageIndicator.hurtOverlay = Make("HurtOverlay", ui.DamageIndicator.transform, false);
        ui.CharacterStatsUI = Make("CharacterStats", canvas.transform).AddComponent<CharacterStatsUI>();
        ui.CharacterStatsUI.healthBar = Make("Health", ui.CharacterStatsUI.transform).AddComponent<Image>();
        ui.CharacterStatsUI.foodBar = Make("Food", ui.CharacterStatsUI.transform).AddComponent<Image>();
        ui.CharacterStatsUI.waterBar = Make("Water", ui.CharacterStatsUI.transform).AddComponent<Image>();
        ui.CharacterStatsUI.levelExpBar = Make("LevelExp", ui.CharacterStatsUI.transform).AddComponent<Image>();
        ui.CharacterStatsUI.levelText = Make("Level", ui.CharacterStatsUI.transform).AddComponent<Text>();
        ui.CharacterStatsUI.animator = ui.CharacterStatsUI.gameObject.AddComponent<Animator>();

        Transform buttons = Make("Buttons", canvas.transform).transform;
        ui.fishingFinish = Make("FishingFinish", buttons, false);
        ui.fishingStart = Make("FishingStart", buttons, false);
        ui.buildingPlan = Make("BuildingPlan", buttons, false);
        ui.canBuilding = Make("CanBuilding", buttons, false);
        ui.canNotBuilding = Make("CanNotBuilding", buttons, false);
        ui.chopButton = Make("Chop", buttons, false);
        ui.buttonEat = Make("Eat", buttons, false);
        ui.buttonInteract = Make("Interact", buttons, false);
        ui.buttonSleep = Make("Sleep", buttons, false);
        ui.buttonSit = Make("Sit", buttons, false);
        ui.buttonAttack = Make("Attack", buttons, false);
        ui.buttonHook = Make("Hook", buttons, false);
        ui.buttonHookImage = ui.buttonHook.AddComponent<Image>();
        ui.crosshairPlayer = Make("Crosshair", buttons);
        ui.eyesAnimator = Make("Eyes", canvas.transform).AddComponent<Animator>();
        ui.hookProgressBar = Make("HookProgress", buttons, false);
        ui.hookProgressBarImage = ui.hookProgressBar.AddComponent<Image>();
        ui.sharkAttackIndicator = Make("SharkAttackIndicator", canvas.transform, false);
        ui.sharkAttackIndicator.AddComponent<Animator>();

        // Managers
        GameObject managers = Make("Managers");
        GameManager gameManager = managers.AddComponent<GameManager>();
        gameManager.IsCreativeMode = modeSwitcher.switchMode;
        gameManager.shark = shark;
        gameManager.lookAtPoint = Make("LookAtPoint");
        gameManager.globalIgnoreLayerMask = LayerMask.GetMask("Ignore Raycast", "TutorialLimit");

        SaveLoadManager saveLoad = managers.AddComponent<SaveLoadManager>();
        saveLoad.prefabs = buildPrefabs;
        saveLoad.playerSlots = slots;

        WeatherManager weather = managers.AddComponent<WeatherManager>();
        weather.sun = sun;
        // Weather and days: the sky's keys (night, dawn, morning, day, dusk, evening), plain greys and
        // blues; the sun colour's alpha is the light's intensity.
        float[] light = { 0.15f, 0.6f, 0.85f, 1, 0.6f, 0.35f };
        for (int i = 0; i < weather.colors.Length; i++)
        {
            weather.colors[i] = new WeatherManager.ColorsPack
            {
                sunColor = new Color(1, light[i], light[i], light[i]),
                highGradientColor = new Color(0.2f * light[i], 0.4f * light[i], light[i]),
                lowGradientColor = new Color(0.5f * light[i], 0.6f * light[i], 0.8f * light[i])
            };
        }
        weather.highStormFactor = weather.lowStormFactor = new Color(0.5f, 0.5f, 0.5f);
        weather.rainChar_1 = Make("Rain1", cameraObject.transform, false, typeof(MeshRenderer));
        weather.rainChar_2 = Make("Rain2", cameraObject.transform, false, typeof(MeshRenderer));
        weather.splashChar = Make("Splash", fps.transform, false, typeof(MeshRenderer));
        weather.rainPause = Make("RainPause", null, false, typeof(MeshRenderer));
        weather.splashPause = Make("SplashPause", null, false, typeof(MeshRenderer));
        foreach (GameObject effect in new[] { weather.rainChar_1, weather.splashChar, weather.rainPause, weather.splashPause })
        {
            effect.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Transparent"));
        }

        TutorialManager tutorial = managers.AddComponent<TutorialManager>();
        tutorial.craftingCells = player.Stats.craftingItemCells;
        tutorial.buildingCells = player.Stats.buildingItemCells;
        tutorial.hotbar = slots.GetRange(HotbarStart, SlotCount - HotbarStart).ToArray();

        AudioManager audio = managers.AddComponent<AudioManager>();
        audio.audioSource = managers.AddComponent<AudioSource>();
        managers.AddComponent<CursorManager>();
        managers.AddComponent<LocalizationManager>().langToggle = langToggle;
        managers.AddComponent<InputConfigure>();
        ItemInfo_Manager itemInfo = managers.AddComponent<ItemInfo_Manager>();
        itemInfo.Sprites_by_id = new Sprite[120];
        EntitiesManager entities = managers.AddComponent<EntitiesManager>();
        BuildPrefabs(prefabs, buildPrefabs, entities);
        BuildingMenu(ui, player.Stats.buildingItemCells);
        managers.AddComponent<TutorialCheats>();

        TopMessagingInfoController messages = Make("TopMessages", canvas.transform).AddComponent<TopMessagingInfoController>();
        messages.container = messages.gameObject.AddComponent<RectTransform>();
        messages.messagePrefab = Message(prefabs.gameObject, "Message");
        messages.messagePrefab_WO_Icon = Message(prefabs.gameObject, "MessageNoIcon");

        SceneHelpers(prefabs, sea, sun, cameraObject.transform, gameManager, weather, ui);
        SettingsAndControls(ui, prefabs, managers, cameraObject);
        InventoryUI(canvas, ui, cells, itemInfo, player.Stats);
        DevicesUI(canvas, ui, player, tutorial);
        HookAndRod(player, activeItem, cameraObject.transform);
        FloatingLoot();
        Tutorial(tutorial, canvas, buildPrefabs[0], gameManager);
    }

    /// <summary>
    /// The tutorial: its dialog windows (0 offers it to a new survival game; each other page's button
    /// turns to the next page or calls the stage it leads to), the torch hint, and on each floor the
    /// limits that hold the player on the raft, which only the player meets.
    /// </summary>
    private static void Tutorial(TutorialManager tutorial, GameObject canvas, GameObject floorPrefab, GameManager gameManager)
    {
        // The cells the tutorial locks and opens stage by stage; the rope, crafted from its start, is not
        // among them.
        CraftingItemCellUI[] cells = tutorial.craftingCells;
        tutorial.craftingCells = new[] { cells[0], cells[1], cells[2], cells[3], cells[4], cells[6] };
        // They open as the tutorial, Continue or the creative mode opens them.
        foreach (CraftingItemCellUI cell in tutorial.craftingCells)
        {
            cell.toggle.interactable = false;
        }
        for (int i = 0; i < 3; i++)
        {
            tutorial.buildingCells[i].toggle.interactable = false;
        }
        var stages = new UnityEngine.Events.UnityAction[45];
        stages[2] = tutorial.Tutor_2;
        stages[3] = tutorial.Tutor_3;
        stages[5] = tutorial.Tutor_4;
        stages[6] = tutorial.Tutor_5;
        stages[7] = tutorial.Tutor_6;
        stages[8] = () => { tutorial.Button_Tutor7_8(); tutorial.Tutor_7(); };
        stages[9] = tutorial.Tutor_8;
        stages[10] = () => { tutorial.Button_Tutor7_8_1(); tutorial.Tutor_7(); };
        stages[12] = () => { tutorial.Button_Tutor8(); tutorial.Tutor_9(); };
        stages[13] = tutorial.Tutor_10;
        stages[14] = tutorial.Tutor_10_1;
        stages[16] = tutorial.Tutor_11;
        stages[21] = tutorial.Tutor_12;
        stages[24] = tutorial.Tutor_13;
        stages[25] = tutorial.Tutor_14;
        stages[26] = tutorial.Tutor_15;
        stages[27] = tutorial.Tutor_16;
        stages[28] = tutorial.Tutor_17;
        stages[33] = tutorial.Tutor_18;
        stages[35] = tutorial.Tutor_19;
        stages[36] = tutorial.Tutor_20;
        stages[39] = tutorial.Tutor_21;
        stages[40] = tutorial.SharkGreetings;
        stages[43] = tutorial.Tutor_22;
        // The last page hands the game back as Skip does, the rope too, which Tutor_25's level 1 locks.
        stages[44] = () => { tutorial.Tutor_25(); cells[5].SetInteractable(true); gameManager.SetShark(); };
        tutorial.tutorialWindows = new UI.InGame.TutorialWindow[stages.Length];
        for (int i = stages.Length - 1; i >= 0; i--)
        {
            UI.InGame.TutorialWindow window = tutorial.tutorialWindows[i] = Window<UI.InGame.TutorialWindow>(canvas, "TutorialWindow" + i);
            UI.InGame.TutorialWindow page = i + 1 < stages.Length ? tutorial.tutorialWindows[i + 1] : null;
            UnityEngine.Events.UnityAction next = stages[i] ?? page.OpenWindow;
            if (i == 0)
            {
                next = () => { tutorial.NewGame(); tutorial.TutorStart(); gameManager.SetShark(); };
                Button(window.gameObject, "Skip", () => { window.CloseWindow(); tutorial.TutorSkip(); gameManager.SetShark(); });
            }
            window.nextButton = Button(window.gameObject, i == 0 ? "Start" : "Next", () => { window.CloseWindow(); next(); });
        }

        int limitLayer = LayerMask.NameToLayer("TutorialLimit");
        for (int layer = 1; layer < 32; layer++)
        {
            Physics.IgnoreLayerCollision(limitLayer, layer);
        }
        var limits = new BoxCollider[4];
        for (int side = 0; side < 4; side++)
        {
            GameObject limit = Make("TutorialLimit", floorPrefab.transform, typeof(BoxCollider));
            limit.tag = "TutorialLimit";
            limit.layer = limitLayer;
            limit.transform.localRotation = Quaternion.Euler(0, side * 90, 0);
            limit.transform.localPosition = limit.transform.localRotation * new Vector3(1.05f, 0, 0);
            limits[side] = limit.GetComponent<BoxCollider>();
            limits[side].size = new Vector3(0.05f, 2.5f, 1.2f);
            limits[side].center = new Vector3(0, 1.25f, 0);
            limits[side].enabled = false;
        }
        floorPrefab.GetComponent<Floor>().tutorialLimites = limits;
    }

    /// <summary>
    /// Scene helpers: the sea, sky, sun and rain follow the camera and the weather, the menu camera
    /// orbits, the props are spawned (gone in creative mode), the menu buttons, their colours and the
    /// shop's tabs.
    /// </summary>
    private static void SceneHelpers(Transform prefabs, GameObject sea, Light sun, Transform camera, GameManager gameManager, WeatherManager weather, BaseUIManager ui)
    {
        sea.AddComponent<WaterMover>().charTrans = camera.parent;
        weather.gameObject.AddComponent<Rain>().RainStateEvent = "event:/Weather/Rain";
        RainSplashPositioner splash = weather.splashChar.AddComponent<RainSplashPositioner>();
        splash.cam = camera;
        splash.offset = 2;
        Make("MenuCamera", null, typeof(Camera)).AddComponent<CameraOrbit>().lookAtPoint = gameManager.lookAtPoint.transform;

        // The sky is off in the scene and switched on at start.
        SkyDome dome = Make("SkyDome", null, false).AddComponent<SkyDome>();
        dome.camTransform = camera;
        Sun sunDisc = Make("SunDisc", null, false).AddComponent<Sun>();
        sunDisc.directionalLight = sun;
        sunDisc.camTransform = camera;
        SUNReflection reflection = Make("SunReflection", null, false).AddComponent<SUNReflection>();
        reflection.sunTransform = sunDisc.transform;
        reflection.camTransform = camera;
        gameManager.sunReflections = reflection.gameObject;
        Make("Sky").AddComponent<OnStartEnableAllInList>().gameobjects_enabled_in_start.AddRange(new[] { dome.gameObject, sunDisc.gameObject, reflection.gameObject });

        Make("Props", prefabs).AddComponent<PropsController>();
        Make("PropsSpawner").AddComponent<PrefabDisabledComponent>().prefabSpawn = prefabs.Find("Props").gameObject;

        // The main menu's buttons click through MainMenuButton_Type1, coloured by the active preset.
        ColorizedPreset preset = new ColorizedPreset { name = "Default", materialColors = new ColorizedPreset.MaterialColor[0] };
        var images = new List<ColorizedPreset.ImageColor>();
        foreach (Transform child in ui.MainMenuWindow.transform)
        {
            Button button = child.GetComponent<Button>();
            MainMenuButton_Type1 type1 = button.gameObject.AddComponent<MainMenuButton_Type1>();
            type1.DoOnClick = button.onClick;
            button.onClick = new Button.ButtonClickedEvent();
            button.onClick.AddListener(type1.DoMyEvent);
            images.Add(new ColorizedPreset.ImageColor { image = button.GetComponent<Image>(), imageColor = new Color(1, 0.8f, 0.4f) });
        }
        preset.images = images.ToArray();
        ColorizedPresets presets = ui.gameObject.AddComponent<ColorizedPresets>();
        presets.nameActivePresets = preset.name;
        presets.presets = new[] { preset };

        // The shop's tabs: each a toggle and its page.
        Transform tabs = Make("Tabs", Make("Shop", ui.transform, typeof(RectTransform)).transform, typeof(RectTransform)).transform;
        ToggleGroup tabGroup = tabs.gameObject.AddComponent<ToggleGroup>();
        for (int i = 0; i < 2; i++)
        {
            TabrectLastSetter tab = Make("Tab" + i, tabs, typeof(RectTransform)).AddComponent<TabrectLastSetter>();
            tab.my_toggle = Make("Toggle", tab.transform, typeof(RectTransform)).AddComponent<Toggle>();
            tab.my_toggle.group = tabGroup;
            tab.my_toggle.isOn = i == 0;
            tab.my_toggle.onValueChanged.AddListener(on => tab.SetPageSibling());
            tab.my_frame = Make("Page", tab.transform).AddComponent<RectTransform>();
            tab.my_def_id = i;
        }
    }

    /// <summary>
    /// Settings and controls: the volume slider, the language switches, the key list, the on-screen
    /// stick and touch pad in the game HUD, and the shop's buy button.
    /// </summary>
    private static void SettingsAndControls(BaseUIManager ui, Transform prefabs, GameObject managers, GameObject cameraObject)
    {
        cameraObject.AddComponent<AudioListener>();
        GameObject settings = ui.SettingsWindow.gameObject;
        AudioManager audio = managers.GetComponent<AudioManager>();
        Slider volume = Make("Volume", settings.transform, typeof(RectTransform)).AddComponent<Slider>();
        volume.value = audio.Volume;
        volume.onValueChanged.AddListener(value => audio.Volume = value);

        LocalizationManager localization = managers.GetComponent<LocalizationManager>();
        SettingsMenuToggle langToggle = localization.langToggle;
        langToggle.Do_On.AddListener(localization.LangEn);
        langToggle.Do_Off.AddListener(localization.LangRu);
        Button(langToggle.gameObject, "En", () => langToggle.SetToggleValue(true)).onClick.AddListener(ui.SettingsWindow.ShowKeys);
        Button(langToggle.gameObject, "Ru", () => langToggle.SetToggleValue(false)).onClick.AddListener(ui.SettingsWindow.ShowKeys);

        ui.SettingsWindow.keyRows = Make("Keys", settings.transform, typeof(RectTransform)).transform;
        ui.SettingsWindow.keyRowPrefab = Make("KeyRow", prefabs, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
        Make("Title", ui.SettingsWindow.keyRowPrefab.transform, typeof(RectTransform), typeof(Text));
        Make("Key", ui.SettingsWindow.keyRowPrefab.transform, typeof(RectTransform), typeof(Text));

        // The stick bottom left, the pad over the screen's middle; UI positions are in pixels.
        IOStick stick = Make("Stick", ui.InGameWindow.transform, typeof(RectTransform)).AddComponent<IOStick>();
        stick.transform.position = new Vector3(200, 200, 0);
        stick.stickBaseTransform = Make("Base", stick.transform, typeof(RectTransform), typeof(Image)).transform;
        stick.stickTransform = Make("Knob", stick.transform, typeof(RectTransform), typeof(Image)).transform;
        IOTouchPad pad = Make("TouchPad", ui.InGameWindow.transform, typeof(RectTransform)).AddComponent<IOTouchPad>();
        pad.transform.position = new Vector3(960, 540, 0);
        pad.horizontalAxisName = "Mouse X";
        pad.verticalAxisName = "Mouse Y";
        pad.clamp01 = true;
        // The settings' sliders are the pad's sensitivity and the stick's size in mm, the saved values from the start.
        Settings sliders = settings.GetComponent<Settings>();
        pad.sensitivityX = pad.sensitivityY = sliders.touchSlider.value;
        stick.stickBaseRealSize = sliders.stickSlider.value;
        sliders.touchSlider.onValueChanged.AddListener(value => pad.sensitivityX = pad.sensitivityY = value);
        sliders.stickSlider.onValueChanged.AddListener(value => { stick.stickBaseRealSize = value; stick.StickSizeInit(); });

        // BuyItemButton goes back to the first tab: the first child of the tabs' parent.
        managers.AddComponent<BinaryEgo.ShopManager>();
        GameObject buy = Make("Buy", ui.transform.Find("Shop/Tabs/Tab1/Page"), typeof(RectTransform), typeof(Image), typeof(Button));
        Make("Price", buy.transform, typeof(RectTransform), typeof(Text));
        buy.AddComponent<BuyItemButton>().productId = "random_pack";
    }

    /// <summary>
    /// Inventory: cells drag (IconDragger) onto cells or the trash; selecting a cell of the inventory,
    /// crafting or building window opens its item's info panel (one panel an item).
    /// </summary>
    private static void InventoryUI(GameObject canvas, BaseUIManager ui, List<MyId> cells, ItemInfo_Manager itemInfo, CharacterStats stats)
    {
        GameObject dragIcon = Make("DragIcon", canvas.transform, false, typeof(RectTransform), typeof(Image));
        Make("Trash", ui.InventoryWindow.transform, typeof(RectTransform), typeof(Image)).tag = "ItemDestroyZone";
        foreach (MyId cell in cells)
        {
            if (cell.transform.parent.gameObject != ui.BottomPanelWindow.FastInventoryPanel_ingame)
            {
                cell.gameObject.AddComponent<IconDragger>().iconDragger = dragIcon;
                cell.GetComponent<Toggle>().onValueChanged.AddListener(on => itemInfo.Inventory_ItemToggle(cell));
            }
        }
        for (int id = 1; id < 50; id++)
        {
            itemInfo.inventory_items.Add(InfoPanel(ui.InventoryWindow.gameObject, id));
        }

        // The recipe cells show what they make.
        for (int i = 0; i < stats.craftingItemCells.Length; i++)
        {
            MyId cell = stats.craftingItemCells[i].gameObject.AddComponent<MyId>();
            cell.id = cell.GetComponent<Crafting>().resultId;
            cell.GetComponent<Toggle>().onValueChanged.AddListener(on => itemInfo.Crafting_ItemToggle(cell));
            itemInfo.crafting_items.Add(InfoPanel(ui.CraftingWindow.gameObject, cell.id));
        }
        for (int i = 0; i < stats.buildingItemCells.Length; i++)
        {
            MyId cell = stats.buildingItemCells[i].gameObject.AddComponent<MyId>();
            cell.id = (int)BuildingCells[i];
            cell.GetComponent<Toggle>().onValueChanged.AddListener(on => itemInfo.Building_ItemToggle(cell));
            itemInfo.building_items.Add(InfoPanel(ui.BuildingWindow.gameObject, cell.id));
        }
    }

    /// <summary>
    /// Devices: the chest window's cells, bound to the aimed-at chest's slots when it opens; items
    /// drag between them and the hotbar's chest row. The hint a floor torch with no oil shows.
    /// </summary>
    private static void DevicesUI(GameObject canvas, BaseUIManager ui, Player player, TutorialManager tutorial)
    {
        tutorial.floorTorchTutor = Make("FloorTorchTutor", canvas.transform, false, typeof(RectTransform));
        ChestInventoryWindow window = ui.ChestInventoryWindow;
        window.ToggleGroup = window.gameObject.AddComponent<ToggleGroup>();
        window.ToggleGroup.allowSwitchOff = true;
        ChestCells chestCells = window.gameObject.AddComponent<ChestCells>();
        chestCells.actionsScript = player.Interactions;
        var cells = new List<MyId>();
        Cells(window.gameObject, window.ToggleGroup, new List<Pickable>(new Pickable[ChestSlotCount]), 0, cells, ChestSlotCount);
        chestCells.myIdScripts = cells.ToArray();
        foreach (MyId cell in cells)
        {
            cell.tag = "ChestSlot";
            IconDragger dragger = cell.gameObject.AddComponent<IconDragger>();
            dragger.iconDragger = canvas.transform.Find("DragIcon").gameObject;
            dragger.isChest = true;
            dragger.chestManager = chestCells;
        }
    }

    private static ItemInfo_Manager.ItemInfoPanel InfoPanel(GameObject window, int id)
    {
        return new ItemInfo_Manager.ItemInfoPanel { infoPanelWindow = Window<ItemInfoWindow>(window, "Info" + id), my_id = id };
    }

    /// <summary>
    /// Crafting and levels: a Crafting recipe on each crafting cell, checked when its toggle turns on
    /// or off, and the craft button, which crafts the chosen recipe once Check found its materials
    /// (the craft sound gives the experience). Cells 0 to 5 are what the tutorial waits for after
    /// crafting (hammer, bucket, cup, fishing rod, spear, rope); the axe is the tutorial's sixth locked
    /// cell, since the rope must stay open in it. The building cells past those that
    /// the tutorial and Continue open carry the levels SetLvlTexts opens them at.
    /// </summary>
    private static void CraftingRecipes(CraftingWindow window, CharacterStats stats)
    {
        // result id, result quantity, max stack, condition, then ingredient id and quantity pairs
        int[][] recipes =
        {
            new[] { 12, 1, 1, 100, 1, 2, 10, 2 },  // hammer: planks, rope
            new[] { 7, 1, 1, 100, 2, 2 },          // bucket: scrap
            new[] { 30, 1, 1, 100, 2, 2 },         // cup: scrap
            new[] { 34, 1, 1, 100, 1, 2, 10, 3 },  // fishing rod: planks, rope
            new[] { 19, 1, 1, 100, 1, 2, 2, 2 },   // spear: planks, scrap
            new[] { 10, 1, 50, 0, 4, 2 },          // rope: seaweed
            new[] { 13, 1, 1, 100, 1, 2, 2, 2 },   // axe: planks, scrap
        };
        window.ToggleGroup = window.gameObject.AddComponent<ToggleGroup>();
        window.ToggleGroup.allowSwitchOff = true;
        var craftings = new Crafting[recipes.Length];
        for (int i = 0; i < recipes.Length; i++)
        {
            int[] r = recipes[i];
            Toggle toggle = stats.craftingItemCells[i].toggle;
            Crafting crafting = craftings[i] = toggle.gameObject.AddComponent<Crafting>();
            crafting.resultId = r[0];
            crafting.resultQ = r[1];
            crafting.resultMS = r[2];
            crafting.resultC = r[3];
            crafting.neededIds = r.Length > 6 ? new[] { r[4], r[6] } : new[] { r[4] };
            crafting.neededQs = r.Length > 6 ? new[] { r[5], r[7] } : new[] { r[5] };
            toggle.group = window.ToggleGroup;
            toggle.onValueChanged.AddListener(on => crafting.Check(toggle));
        }
        Button(window.gameObject, "Craft", () =>
        {
            Crafting chosen = Array.Find(craftings, c => c.bttnAct);
            if (chosen != null)
            {
                chosen.Craft();
                stats.PlayCraft();
            }
        });

        // Building cells 0 to 2 (levels 3 to 5) are opened by the tutorial and by Continue.
        int[] buildingLevels = { 3, 4, 5, 6, 7, 8, 13, 10, 13, 15, 17, 19, 21, 23, 25 };
        for (int i = 3; i < buildingLevels.Length; i++)
        {
            stats.buildingItemCells[i].gameObject.AddComponent<CraftButtonLevelDependency>().minLevel = buildingLevels[i];
        }
    }

    // Building: what each piece costs, as (item id, quantity) pairs (Planks 1, Scrap 2, Dirt 3, Rope 10,
    // Rags 42), and the building menu's cells in the order CharacterStats unlocks them by level; the
    // floor's cell stands apart and is always open, since the tutorial builds a floor before any unlock.
    private static readonly Dictionary<ItemId, int[]> Recipes = new Dictionary<ItemId, int[]>
    {
        { ItemId.Floor, new[] { 1, 4 } }, { ItemId.Wall, new[] { 1, 3 } }, { ItemId.Door, new[] { 1, 4 } },
        { ItemId.Window, new[] { 1, 3 } }, { ItemId.Column, new[] { 1, 2 } }, { ItemId.Ceil, new[] { 1, 4 } },
        { ItemId.Stairs, new[] { 1, 4 } }, { ItemId.Spikes, new[] { 1, 2, 2, 2 } }, { ItemId.ResourceNet, new[] { 10, 3, 1, 2 } },
        { ItemId.TorchWall, new[] { 1, 1, 10, 1 } }, { ItemId.TorchFloor, new[] { 1, 2 } }, { ItemId.Bed, new[] { 1, 6, 42, 2 } },
        { ItemId.Table, new[] { 1, 6 } }, { ItemId.Chest, new[] { 1, 6 } }, { ItemId.Fireplace, new[] { 1, 2, 2, 3 } },
        { ItemId.Watermaker, new[] { 1, 3, 2, 3 } }, { ItemId.PalmBox, new[] { 1, 4, 3, 2 } }, { ItemId.RagSmall, new[] { 42, 1 } }
    };

    private static readonly ItemId[] BuildingCells =
    {
        ItemId.Watermaker, ItemId.Fireplace, ItemId.Wall, ItemId.Door, ItemId.Window, ItemId.Column, ItemId.Ceil,
        ItemId.Stairs, ItemId.Chest, ItemId.Spikes, ItemId.ResourceNet, ItemId.TorchFloor, ItemId.TorchWall,
        ItemId.Bed, ItemId.Table, ItemId.PalmBox, ItemId.RagSmall
    };

    /// <summary>
    /// Building: every raft piece as a prefab, in SaveLoadManager.GetPrefabObject's order and in
    /// EntitiesManager.itemPrefabs (the wall torch has none: it is added to a wall), each piece's phantom
    /// under "Phantoms", and the build points on floors, ceilings and walls.
    /// </summary>
    private static void BuildPrefabs(Transform prefabs, GameObject[] buildPrefabs, EntitiesManager entities)
    {
        RaftPoints(buildPrefabs[0].transform, true);

        GameObject wall = Piece(prefabs, "Wall", new Vector3(0.2f, 2.5f, 2f), 1.25f);
        WallTorchController torches = wall.AddComponent<WallTorchController>();
        torches.torchRight = Piece(wall.transform, "wall_torch_right", Vector3.one * 0.2f, 0f);
        torches.torchLeft = Piece(wall.transform, "wall_torch_left", Vector3.one * 0.2f, 0f);
        torches.fireRight = Make("Fire", torches.torchRight.transform, false);
        torches.fireLeft = Make("Fire", torches.torchLeft.transform, false);
        Transform torchPoints = Group(Controller(wall.transform), "TorchPoints", ItemId.TorchWall);
        foreach (GameObject torch in new[] { torches.torchRight, torches.torchLeft })
        {
            torch.transform.localPosition = new Vector3(-0.6f, 1.5f, torch == torches.torchRight ? -0.5f : 0.5f);
            Interactable(Make(torch == torches.torchRight ? "r_torch_interact_trigger" : "l_torch_interact_trigger", torch.transform), Vector3.one * 0.3f, 0f);
            torch.SetActive(false);
            Point(torchPoints, torch == torches.torchRight ? "TorchTriggerRight" : "TorchTriggerLeft",
                torch.transform.localPosition, 0f, new Vector3(0.3f, 0.5f, 0.3f), 0f).layer = LayerMask.NameToLayer("WallTorch");
        }

        GameObject door = Piece(prefabs, "Door", new Vector3(0.2f, 2.5f, 2f), 1.25f);
        Door doorLeaf = Interactable(Make("DoorBox", door.transform), new Vector3(0.3f, 2.5f, 2f), 1.25f).AddComponent<Door>();
        doorLeaf.door = doorLeaf.transform;
        doorLeaf.transform.localPosition = new Vector3(0f, 0f, -1f);
        doorLeaf.GetComponent<BoxCollider>().center = new Vector3(0f, 1.25f, 1f);
        doorLeaf.closed = true;
        GameObject stairs = Make("Stairs", prefabs);
        stairs.tag = "Raft";
        stairs.AddComponent<Floor>();
        Piece(stairs.transform, "StairsModel", new Vector3(1.8f, 2.5f, 1.8f), 1.25f);
        GameObject ceil = Piece(prefabs, "Ceil", new Vector3(2f, 0.1f, 2f), 0f);
        ceil.tag = "Ceil";
        ceil.AddComponent<Floor>();
        RaftPoints(ceil.transform, false);

        WaterMaker waterMaker = Device(prefabs, "Watermaker", out GameObject watermakerPiece).AddComponent<WaterMaker>();
        waterMaker.cup = Make("Cup", waterMaker.transform, false);
        waterMaker.cupWater = Make("CupWater", waterMaker.transform, false);
        waterMaker.fire = Make("Fire", waterMaker.transform, false);
        waterMaker.water = Make("Water", waterMaker.transform, false);
        waterMaker.wood = Make("Wood", waterMaker.transform, false);
        FirePlace fire = Device(prefabs, "Fireplace", out GameObject fireplacePiece, "Furnace").AddComponent<FirePlace>();
        fire.wood = Make("Wood", fire.transform, false);
        fire.foodFish = Make("Fish", fire.transform, false);
        fire.foodFishFry = Make("FishFry", fire.transform, false);
        fire.foodShark = Make("Shark", fire.transform, false);
        fire.foodSharkFry = Make("SharkFry", fire.transform, false);
        fire.fire = Make("Fire", fire.transform, false);
        fire.slot = Slot(fire.transform, "Slot");
        Chest chest = Device(prefabs, "Chest", out GameObject chestPiece).AddComponent<Chest>();
        for (int i = 0; i < ChestSlotCount; i++)
        {
            chest.slots.Add(Slot(chest.transform, "Slot" + i));
            chest.IDs.Add(0);
            chest.conds.Add(0);
            chest.quants.Add(0);
            chest.stacks.Add(0);
        }

        GameObject palmBoxPiece = Piece(prefabs, "PalmBox", Vector3.one, 0.5f);
        PalmBox palmBox = Interactable(Make("Box", palmBoxPiece.transform), Vector3.one, 0.5f).AddComponent<PalmBox>();
        palmBox.dirt = Make("Dirt", palmBox.transform, false, typeof(MeshRenderer));
        palmBox.palm = Make("Palm", palmBox.transform);
        palmBox.palmAnim = palmBox.palm.AddComponent<Animator>();
        palmBox.leafs = Make("Leafs", palmBox.palm.transform);
        // A grown nut drops a coconut to pick up (eaten as FruitSalad).
        GameObject coconut = Make("Coconut", prefabs, typeof(BoxCollider));
        coconut.tag = "Pickable";
        coconut.transform.localScale = Vector3.one * 0.3f;
        Pickable nutItem = coconut.AddComponent<Pickable>();
        nutItem.isItem = true;
        nutItem.propID = new[] { (int)ItemId.FruitSalad };
        nutItem.propCond = new int[1];
        nutItem.quantity = new[] { 1 };
        nutItem.maxStack = new[] { 10 };
        Coconut[] nuts = new Coconut[3];
        for (int i = 0; i < nuts.Length; i++)
        {
            nuts[i] = Make("Nut" + (i + 1), palmBox.palm.transform).AddComponent<Coconut>();
            nuts[i].transform.localPosition = new Vector3(0.3f * (i - 1), 1.2f, 0.3f);
            nuts[i].coconut = coconut;
        }
        palmBox.nut_1_script = nuts[0];
        palmBox.nut_2_script = nuts[1];
        palmBox.nut_3_script = nuts[2];

        GameObject spikes = Piece(prefabs, "Spikes", new Vector3(0.3f, 0.5f, 2f), 0.25f);
        GameObject thorns = Make("thorns", spikes.transform, typeof(BoxCollider), typeof(Thorns));
        thorns.layer = LayerMask.NameToLayer("Spikes");
        thorns.GetComponent<BoxCollider>().isTrigger = true;
        GameObject floorTorch = Piece(prefabs, "TorchFloor", new Vector3(0.3f, 1.5f, 0.3f), 0.75f);
        FloorTorch floorTorchScript = floorTorch.AddComponent<FloorTorch>();
        floorTorchScript.fire = Make("Fire", floorTorch.transform, false);
        floorTorchScript.fat = Make("Fat", floorTorch.transform, false);
        Interactable(Make("FloorTorchInteractionTrigger", floorTorch.transform), new Vector3(0.4f, 1.6f, 0.4f), 0.75f);
        GameObject net = Piece(prefabs, "ResourceNet", new Vector3(1f, 0.1f, 2f), 0f);
        GameObject web = Make("web", net.transform, typeof(BoxCollider), typeof(ResourceNet));
        web.GetComponent<BoxCollider>().size = new Vector3(1f, 0.1f, 2f);
        web.layer = LayerMask.NameToLayer("Spikes");
        GameObject netTrigger = Make("Net", web.transform, typeof(BoxCollider));
        netTrigger.tag = "Net";
        netTrigger.layer = LayerMask.NameToLayer("Ignore Raycast");
        netTrigger.GetComponent<BoxCollider>().isTrigger = true;
        netTrigger.GetComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 2f);
        GameObject rag = Piece(prefabs, "RagSmall", new Vector3(1f, 0.05f, 1f), 0f);
        rag.AddComponent<Scripts.Items.BuildItem>().itemId = ItemId.RagSmall;

        GameObject[] pieces =
        {
            buildPrefabs[0], wall, door, stairs, ceil, watermakerPiece, fireplacePiece, chestPiece,
            Piece(prefabs, "Window", new Vector3(0.2f, 2.5f, 2f), 1.25f), Piece(prefabs, "Column", new Vector3(0.3f, 2.5f, 0.3f), 1.25f),
            null, palmBoxPiece, spikes, null, floorTorch, net,
            Seat(prefabs, "Bed", new Vector3(1f, 0.5f, 2f), 0.25f), Seat(prefabs, "Table", Vector3.one, 0.5f), rag
        };
        ItemId[] ids =
        {
            ItemId.Floor, ItemId.Wall, ItemId.Door, ItemId.Stairs, ItemId.Ceil, ItemId.Watermaker, ItemId.Fireplace, ItemId.Chest,
            ItemId.Window, ItemId.Column, 0, ItemId.PalmBox, ItemId.Spikes, ItemId.TorchWall, ItemId.TorchFloor, ItemId.ResourceNet,
            ItemId.Bed, ItemId.Table, ItemId.RagSmall
        };
        Transform phantoms = Make("Phantoms").transform;
        for (int i = 0; i < pieces.Length; i++)
        {
            buildPrefabs[i] = pieces[i];
            if (pieces[i] != null)
            {
                entities.itemPrefabs[ids[i]] = pieces[i];
            }
            if (ids[i] != 0)
            {
                entities.phantoms[ids[i]] = Phantom(phantoms, ids[i]);
            }
        }
    }

    /// <summary>
    /// A piece's plainest form: a box on the raft layer, tagged Raft, standing on its origin.
    /// </summary>
    private static GameObject Piece(Transform parent, string name, Vector3 size, float centerY)
    {
        GameObject piece = Make(name, parent, typeof(BoxCollider), typeof(MeshRenderer));
        piece.tag = "Raft";
        piece.layer = LayerMask.NameToLayer("Raft");
        piece.GetComponent<BoxCollider>().size = size;
        piece.GetComponent<BoxCollider>().center = new Vector3(0f, centerY, 0f);
        return piece;
    }

    /// <summary>
    /// A device: its piece, and under its "Trigger" child (turned with the piece when placed) the object
    /// named as Interactions knows it, which carries the device component.
    /// </summary>
    private static GameObject Device(Transform prefabs, string name, out GameObject piece, string deviceName = null)
    {
        piece = Piece(prefabs, name, Vector3.one, 0.5f);
        return Interactable(Make(deviceName ?? name, Make("Trigger", piece.transform).transform), Vector3.one, 0.5f);
    }

    /// <summary>
    /// Devices: what the Action ray finds, a trigger box on the Interactions layer tagged Interactable.
    /// </summary>
    private static GameObject Interactable(GameObject target, Vector3 size, float centerY)
    {
        target.tag = "Interactable";
        target.layer = LayerMask.NameToLayer("Interactions");
        BoxCollider box = target.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        box.center = new Vector3(0f, centerY, 0f);
        return target;
    }

    /// <summary>
    /// Devices: a bed or a table, its lower-case child that Action finds and the "CamPos" that the
    /// camera moves to (a bed's under the bed child, a table's beside it).
    /// </summary>
    private static GameObject Seat(Transform prefabs, string name, Vector3 size, float centerY)
    {
        GameObject piece = Piece(prefabs, name, size, centerY);
        GameObject seat = Interactable(Make(name.ToLower(), piece.transform), size, centerY);
        if (name == "Bed")
        {
            // Built on a floor's origin, the bed stands where its phantom did: on the floor, one unit back (BuildTrigger).
            piece.GetComponent<BoxCollider>().center = new Vector3(0f, 0.1f + centerY, -1f);
            seat.transform.localPosition = new Vector3(0f, 0.1f, -1f);
        }
        Transform camPos = Make("CamPos", name == "Bed" ? seat.transform : piece.transform).transform;
        camPos.localPosition = name == "Bed" ? new Vector3(0f, 0.8f, -0.6f) : new Vector3(0f, 1.2f, -0.9f);
        return piece;
    }

    /// <summary>
    /// A slot that the player or a device holds items in.
    /// </summary>
    private static Pickable Slot(Transform parent, string name)
    {
        Pickable slot = Make(name, parent).AddComponent<Pickable>();
        slot.isSlot = true;
        slot.propID = new int[1];
        slot.propCond = new int[1];
        slot.quantity = new int[1];
        slot.maxStack = new int[1];
        return slot;
    }

    /// <summary>
    /// The build points a floor or a ceiling offers: the next floors, the walls (also doors, windows,
    /// spikes and nets) on its edges, columns on its corners, a ceiling above, and the rest on its middle.
    /// </summary>
    private static void RaftPoints(Transform piece, bool floor)
    {
        BuildTrigger controller = Controller(piece);
        if (floor)
        {
            Transform floors = Group(controller, "FloorPoints", ItemId.Floor);
            Transform ceils = Group(controller, "CeilPoints", ItemId.Ceil);
            Point(ceils, "Trigger", new Vector3(0f, 2.6f, 0f), 0f, new Vector3(2f, 0.1f, 2f), 0f);
            for (int side = 0; side < 4; side++)
            {
                Point(floors, "Trigger", Quaternion.Euler(0f, side * 90f, 0f) * new Vector3(2f, 0f, 0f), 0f, new Vector3(2f, 0.2f, 2f), 0f);
            }
        }
        Transform edges = Group(controller, "EdgePoints", ItemId.Wall, ItemId.Door, ItemId.Window, ItemId.Spikes, ItemId.ResourceNet);
        Transform corners = Group(controller, "CornerPoints", ItemId.Column);
        Transform middle = Group(controller, "MiddlePoints", ItemId.Stairs, ItemId.Watermaker, ItemId.Fireplace, ItemId.Chest,
            ItemId.Bed, ItemId.Table, ItemId.TorchFloor, ItemId.PalmBox, ItemId.RagSmall);
        Point(middle, "Trigger", new Vector3(0f, 0.1f, 0f), 0f, new Vector3(1f, 0.4f, 1f), 0.2f);
        for (int side = 0; side < 4; side++)
        {
            Quaternion turn = Quaternion.Euler(0f, side * 90f, 0f);
            Point(edges, "Trigger", turn * new Vector3(1f, 0.1f, 0f), side * 90f, new Vector3(0.2f, 2.5f, 2f), 1.25f);
            Point(corners, "Trigger", turn * new Vector3(1f, 0.1f, 1f), 0f, new Vector3(0.3f, 2.5f, 0.3f), 1.25f);
        }
    }

    private static BuildTrigger Controller(Transform piece)
    {
        GameObject controller = Make("BuildController", piece, typeof(BoxCollider));
        controller.tag = "BuildController";
        controller.layer = LayerMask.NameToLayer("Ignore Raycast");
        controller.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
        controller.transform.localPosition = new Vector3(0f, -0.3f, 0f);
        return controller.AddComponent<BuildTrigger>();
    }

    private static Transform Group(BuildTrigger controller, string name, params ItemId[] ids)
    {
        GameObject group = Make(name, controller.transform, false);
        group.transform.localPosition = new Vector3(0f, 0.3f, 0f);
        foreach (ItemId id in ids)
        {
            controller.triggersNew[id] = group;
        }
        return group.transform;
    }

    private static GameObject Point(Transform group, string name, Vector3 position, float yaw, Vector3 size, float centerY)
    {
        GameObject point = Piece(group, name, size, centerY);
        point.tag = "BuildTrigger";
        point.transform.localPosition = position;
        point.transform.localEulerAngles = new Vector3(0f, yaw, 0f);
        return point;
    }

    /// <summary>
    /// A piece's phantom: hidden, its space check and trigger box off until a build point shows it; it
    /// asks the piece's materials, and its name tells CheckFreeSpace which tests to run.
    /// </summary>
    private static GameObject Phantom(Transform phantoms, ItemId id)
    {
        string name = id == ItemId.ResourceNet ? "net" : id == ItemId.PalmBox ? "palmbox" : char.ToLower(id.ToString()[0]) + id.ToString().Substring(1);
        GameObject phantom = Make(name + "Phantom", phantoms, false, typeof(BoxCollider), typeof(MeshRenderer));
        phantom.tag = "Phantom";
        phantom.layer = LayerMask.NameToLayer("Ignore Raycast");
        BoxCollider box = phantom.GetComponent<BoxCollider>();
        box.size = Vector3.one * 0.2f;
        box.isTrigger = true;
        box.enabled = false;
        PhantomScript script = phantom.AddComponent<PhantomScript>();
        script.itemId = id;
        script.collider = box;
        script.renderers = new[] { phantom.GetComponent<MeshRenderer>() };
        script.renderers[0].enabled = false;
        script.renderers[0].material = new Material(Shader.Find("Standard"));
        CheckFreeSpace check = phantom.AddComponent<CheckFreeSpace>();
        check.enabled = false;
        check.phantomScript = script;
        check.neededIds = Recipe(id, 0);
        check.neededQs = Recipe(id, 1);
        check.isFloor = id == ItemId.Floor;
        check.isCeil = id == ItemId.Ceil;
        check.isBed = id == ItemId.Bed;
        // The bed's space check reaches 0.115 under the floor aimed at, to the other floor as the two bob apart.
        check.obY = 0.6f;
        check.isPalmbox = id == ItemId.PalmBox;
        if (id == ItemId.ResourceNet)
        {
            // A moving trigger has a kinematic body; the net's box reaches back from its outer side to its edge.
            phantom.AddComponent<Rigidbody>().isKinematic = true;
            box.center = new Vector3(-0.15f, 0f, 0f);
            box.size = new Vector3(1.3f, 0.1f, 2f);
        }
        phantom.SetActive(true);
        return phantom;
    }

    /// <summary>
    /// The ids (part 0) or the quantities (part 1) of a piece's materials.
    /// </summary>
    private static int[] Recipe(ItemId id, int part)
    {
        int[] pairs = Recipes[id];
        var result = new int[pairs.Length / 2];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = pairs[i * 2 + part];
        }
        return result;
    }

    /// <summary>
    /// The building menu: a cell a piece, each with its BuildingScript; choosing a cell whose materials
    /// are there closes the menu and starts build mode with that piece.
    /// </summary>
    private static void BuildingMenu(BaseUIManager ui, BuildingItemCellUI[] cells)
    {
        BuildingWindow window = ui.BuildingWindow;
        window.ToggleGroup = window.gameObject.AddComponent<ToggleGroup>();
        window.ToggleGroup.allowSwitchOff = true;
        Button(window.gameObject, "Close", window.Button_CloseWindow);
        var floorCell = MenuCells<BuildingItemCellUI>(window.gameObject, 1)[0];
        floorCell.name = "FloorCell";
        for (int i = 0; i <= cells.Length; i++)
        {
            ItemId id = i < cells.Length ? BuildingCells[i] : ItemId.Floor;
            Toggle toggle = (i < cells.Length ? cells[i] : floorCell).toggle;
            toggle.group = window.ToggleGroup;
            BuildingScript recipe = toggle.gameObject.AddComponent<BuildingScript>();
            recipe.neededIds = Recipe(id, 0);
            recipe.neededQs = Recipe(id, 1);
            toggle.onValueChanged.AddListener(isOn =>
            {
                recipe.Check(toggle);
                if (recipe.bttnAct)
                {
                    window.CloseWindow();
                    Player.Instance.Interactions.BuildOn(id);
                }
            });
        }
    }

    /// <summary>
    /// Salvage and fishing: the hook on its rope and the rod with its cork, in the hand in front of the
    /// body (clear of the player's collider), the cast marker and the catch ring.
    /// </summary>
    private static void HookAndRod(Player player, ActiveItem activeItem, Transform camera)
    {
        Transform arms = activeItem.transform;
        Transform hand = Make("Hand", arms).transform;
        hand.localPosition = new Vector3(0.3f, -0.6f, 1.2f);
        GameObject hookObject = activeItem.hook;
        hookObject.transform.SetParent(hand, false);
        hookObject.transform.localScale = Vector3.one * 0.2f;
        hookObject.tag = "Hook";
        hookObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        hookObject.AddComponent<MeshRenderer>();
        hookObject.AddComponent<MeshCollider>();
        hookObject.AddComponent<Rigidbody>().isKinematic = true;
        LookAtTarget lookAt = hookObject.AddComponent<LookAtTarget>();
        lookAt.target = hand;
        lookAt.enabled = false;
        Hook hook = player.hook = hookObject.AddComponent<Hook>();
        hook.activeSlot = activeItem;
        hook.hand = hand;
        hook.lr = hookObject.AddComponent<LineRenderer>();
        hook.hookTarget = Make("HookTarget", camera).transform;
        hook.hookTarget.localPosition = new Vector3(0, 10, 30);
        hook.ropePosL = Make("RopeL", arms).transform;
        hook.ropePosR = Make("RopeR", arms).transform;
        hook.ropePosZ = Make("RopeZ", arms).transform;
        // The rope's end: a light body that the reel pulls to the hand, tied to the hook.
        GameObject handFinder = Make("HandFinder", player.transform, false, typeof(Rigidbody), typeof(SpringJoint));
        handFinder.GetComponent<Rigidbody>().mass = 0.05f;
        handFinder.GetComponent<Rigidbody>().useGravity = false;
        handFinder.GetComponent<Rigidbody>().drag = 10;
        handFinder.GetComponent<SpringJoint>().connectedBody = hookObject.GetComponent<Rigidbody>();
        handFinder.GetComponent<SpringJoint>().maxDistance = 0.3f;
        hook.handFinder = handFinder.transform;

        GameObject rodObject = activeItem.fishingRod;
        rodObject.transform.localPosition = new Vector3(0.3f, -0.3f, 0.8f);
        FishingRod rod = player.fishingRod = rodObject.AddComponent<FishingRod>();
        rod.activeSlot = activeItem;
        rod.cachedAnimator = rodObject.AddComponent<Animator>();
        rod.lr = rodObject.AddComponent<LineRenderer>();
        rod.lr.positionCount = 2;
        rod.rodTop = Make("Top", rodObject.transform).transform;
        rod.corkParent = Make("CorkParent", rodObject.transform).transform;
        rod.corkParent.localPosition = new Vector3(0, 0, 0.5f);
        rod.craftScript = rodObject.AddComponent<Crafting>();
        rod.craftScript.resultId = (int) ItemId.RawFish;
        rod.craftScript.resultQ = 1;
        rod.craftScript.resultMS = 10;
        rod.craftScript.myIdScripts = player.inventoryCells;

        GameObject corkObject = Make("Cork", rod.corkParent, typeof(Rigidbody), typeof(BoxCollider), typeof(SpringJoint));
        corkObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        corkObject.transform.localScale = Vector3.one * 0.1f;
        Cork cork = player.cork = corkObject.AddComponent<Cork>();
        cork.cachedRigidbody = corkObject.GetComponent<Rigidbody>();
        cork.cachedRigidbody.isKinematic = true;
        cork.joint = corkObject.GetComponent<SpringJoint>();
        cork.corkTop = Make("Top", corkObject.transform).transform;
        cork.activeWaves = Make("ActiveWaves", corkObject.transform, false, typeof(ParticleSystem));
        cork.idleWaves = Make("IdleWaves", corkObject.transform, false);
        cork.splash = Make("Splash", corkObject.transform, false);
        cork.fish_1 = Make("Fish1", corkObject.transform, false);
        cork.fish_2 = Make("Fish2", corkObject.transform, false);

        GameObject zone = Make("FishingZone", camera, false, typeof(SpriteRenderer));
        zone.transform.localPosition = new Vector3(0, -0.85f, 5);
        FishingZone fishingZone = cork.fishZone = player.fishingZone = zone.AddComponent<FishingZone>();
        fishingZone.sr = zone.GetComponent<SpriteRenderer>();
        fishingZone.colorBlue = Color.blue;
        fishingZone.colorRed = Color.red;
        fishingZone.colorGreen = Color.green;
        GameObject ring = Make("FishCatchZone", null, false, typeof(SpriteRenderer));
        player.fishCatchZone = ring.AddComponent<FishCatchZone>();
        player.fishCatchZone.sr = ring.GetComponent<SpriteRenderer>();
        player.fishCatchZone.colorBlue = Color.blue;
    }

    /// <summary>
    /// Salvage: pieces that float toward the raft on the waves (-x), ahead of it on both sides, one
    /// past its edge within reach.
    /// </summary>
    private static void FloatingLoot()
    {
        var places = new[] { new Vector3(12, 1, 6), new Vector3(20, 1, -2.1f), new Vector3(45, 1, 9) };
        foreach (Vector3 place in places)
        {
            GameObject piece = Make("Pickable", null, typeof(MeshRenderer), typeof(MeshCollider), typeof(Rigidbody));
            piece.tag = "Pickable";
            piece.transform.position = place;
            piece.transform.localScale = new Vector3(1, 0.4f, 1);
            piece.GetComponent<Rigidbody>().useGravity = false;
            Pickable pickable = piece.AddComponent<Pickable>();
            pickable.center = Make("Center", piece.transform).transform;
            // planks, scrap, dirt, seaweed, palm seeds, raw fish, as FillingProps rolls them; rags, which it
            // doesn't roll, keep the one set here
            pickable.propID = new[] { 1, 2, 3, 4, 6, 15, 42 };
            pickable.propCond = new int[7];
            pickable.quantity = new[] { 0, 0, 0, 0, 0, 0, 1 };
            pickable.maxStack = new[] { 20, 20, 20, 20, 20, 20, 20 };
            pickable.randomizeHeight = true;
            pickable.randomizeRotation = true;
            pickable.howDeep = 0.9f; // a net holds it 0.1 above this: at the surface, within reach
        }
    }

    private static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        return Make(name, parent, true, components);
    }

    private static GameObject Make(string name, Transform parent, bool active, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    private static T Window<T>(GameObject parent, string name = null) where T : WindowPopup
    {
        return Make(name ?? typeof(T).Name, parent.transform, typeof(RectTransform)).AddComponent<T>();
    }

    private static BaseMessageInfoUI Message(GameObject parent, string name)
    {
        BaseMessageInfoUI message = Window<BaseMessageInfoUI>(parent, name);
        message.messageText = Make("Text", message.transform, typeof(RectTransform)).AddComponent<Text>();
        message.iconMessage = Make("Icon", message.transform, typeof(RectTransform)).AddComponent<Image>();
        return message;
    }

    private static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Make(name, parent.transform, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    private static Slider Slider(GameObject parent, string name, float min, float max, UnityEngine.Events.UnityAction<float> onChange)
    {
        Slider slider = Make(name, parent.transform, typeof(RectTransform)).AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.onValueChanged.AddListener(onChange);
        return slider;
    }

    /// <summary>
    /// The recipe cells of the crafting or building menu: a toggle with an icon and a title.
    /// </summary>
    private static T[] MenuCells<T>(GameObject window, int count) where T : MonoBehaviour
    {
        var cells = new T[count];
        for (int i = 0; i < count; i++)
        {
            GameObject cell = Make("Cell" + i, window.transform, typeof(RectTransform), typeof(Toggle));
            Make("Icon", cell.transform, typeof(RectTransform), typeof(Image));
            Make("TitleText", cell.transform, typeof(RectTransform), typeof(Text));
            cells[i] = cell.AddComponent<T>();
            cell.SendMessage("FillVariables");
        }
        return cells;
    }

    /// <summary>
    /// One toggle cell (a MyId with an icon) for each slot from first on, in a toggle group.
    /// </summary>
    private static Toggle[] Cells(GameObject row, ToggleGroup group, List<Pickable> slots, int first, List<MyId> all, int count = SlotCount - HotbarStart)
    {
        var toggles = new Toggle[count];
        for (int i = 0; i < count; i++)
        {
            GameObject cell = Make("Cell" + i, row.transform, typeof(RectTransform), typeof(Image));
            cell.tag = "Slot";
            toggles[i] = cell.AddComponent<Toggle>();
            toggles[i].group = group;
            MyId id = cell.AddComponent<MyId>();
            id.slot = slots[first + i];
            id.my_item = Make("Icon", cell.transform, typeof(RectTransform), typeof(Image));
            id.quantityText = Make("Quantity", cell.transform).AddComponent<Text>();
            id.conditionFill = Make("Condition", cell.transform).AddComponent<Image>();
            all.Add(id);
        }
        return toggles;
    }
}
