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
        sea.transform.position = new Vector3(0, -0.5f, 0);
        Make("WaterCollider", sea.transform, typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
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
            Pickable slot = Make("Slot" + i, slotRoot).AddComponent<Pickable>();
            slot.isSlot = true;
            slot.propID = new int[1];
            slot.propCond = new int[1];
            slot.quantity = new int[1];
            slot.maxStack = new int[1];
            slots.Add(slot);
        }
        player.inventory.inventory = slots.ToArray();

        GameObject sharkObject = Make("Shark", null, typeof(Rigidbody), typeof(BoxCollider));
        sharkObject.tag = "Shark";
        sharkObject.layer = LayerMask.NameToLayer("Shark");
        sharkObject.GetComponent<Rigidbody>().isKinematic = true;
        sharkObject.transform.position = new Vector3(-30, 0.2f, -45);
        Shark shark = sharkObject.AddComponent<Shark>();
        shark.animator = sharkObject.AddComponent<Animator>();
        sharkObject.SetActive(false);

        // The raft's prefabs, in SaveLoadManager.GetPrefabObject's order.
        var buildPrefabs = new GameObject[19];
        GameObject floorPrefab = Make("Floor", prefabs, typeof(BoxCollider), typeof(WaveObjectMover));
        floorPrefab.tag = "Raft";
        floorPrefab.layer = LayerMask.NameToLayer("Raft");
        floorPrefab.GetComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
        floorPrefab.AddComponent<Floor>();
        Make("SharkAttackPoint", floorPrefab.transform).tag = "SharkAttackPoint";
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

        ui.InventoryWindow = Window<InventoryWindow>(canvas);
        ui.InventoryWindow.ToggleGroup = ui.InventoryWindow.gameObject.AddComponent<ToggleGroup>();
        ui.InventoryWindow.ToggleGroup.allowSwitchOff = true;
        Cells(ui.InventoryWindow.gameObject, ui.InventoryWindow.ToggleGroup, slots, 0, cells, HotbarStart);
        player.inventoryCells = cells.ToArray();

        ui.ChestInventoryWindow = Window<ChestInventoryWindow>(canvas);
        ui.BuildingWindow = Window<BuildingWindow>(canvas);
        ui.CraftingWindow = Window<CraftingWindow>(canvas);
        player.Stats.craftingItemCells = MenuCells<CraftingItemCellUI>(ui.CraftingWindow.gameObject, 6);
        player.Stats.buildingItemCells = MenuCells<BuildingItemCellUI>(ui.BuildingWindow.gameObject, 3);
        ui.DeadWindow = Window<DeadWindow>(canvas);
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
        ui.DamageIndicator.hurtOverlay = Make("HurtOverlay", ui.DamageIndicator.transform);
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
        gameManager.globalIgnoreLayerMask = LayerMask.GetMask("Ignore Raycast");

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
            Color sunColor = new Color(1, light[i], light[i], light[i]);
            weather.colors[i] = new WeatherManager.ColorsPack
            {
                sunColor = sunColor,
                highGradientColor = new Color(0.2f * light[i], 0.4f * light[i], light[i]),
                lowGradientColor = new Color(0.5f * light[i], 0.6f * light[i], 0.8f * light[i])
            };
        }
        weather.highStormFactor = weather.lowStormFactor = new Color(0.5f, 0.5f, 0.5f);
        weather.rainChar_1 = Make("Rain1", cameraObject.transform, false, typeof(MeshRenderer));
        weather.rainChar_2 = Make("Rain2", cameraObject.transform, false, typeof(MeshRenderer));
        weather.splashChar = Make("Splash", cameraObject.transform, false, typeof(MeshRenderer));
        weather.rainPause = Make("RainPause", null, false, typeof(MeshRenderer));
        weather.splashPause = Make("SplashPause", null, false, typeof(MeshRenderer));
        foreach (GameObject effect in new[] { weather.rainChar_1, weather.splashChar, weather.rainPause, weather.splashPause })
        {
            effect.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Transparent"));
        }

        // Creative mode: the props go (PropsController); the sea's props belong under this object.
        Make("Props").AddComponent<PropsController>();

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
        managers.AddComponent<EntitiesManager>();

        TopMessagingInfoController messages = Make("TopMessages", canvas.transform).AddComponent<TopMessagingInfoController>();
        messages.container = messages.gameObject.AddComponent<RectTransform>();
        messages.messagePrefab = Message(prefabs.gameObject, "Message");
        messages.messagePrefab_WO_Icon = Message(prefabs.gameObject, "MessageNoIcon");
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
