/*
 * Runs a staged tutorial. A saved stage number picks the step to run. Each step shows a localized
 * quest hint and polls the game every half second until its goal is met, then saves the next stage
 * and opens the next numbered tutorial window. Check is the entry point that resumes the saved
 * stage; first it re-enables the crafting and building cells that earlier stages unlocked. Goals
 * are judged from item counts summed over the player's slots or hotbar, or from public wait flags
 * that this class only ever sets to true. A shark meeting near the end turns the camera until
 * Tutor_22 releases it.
 */
using UnityEngine;
using CyneVik.DB;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using CyneVik.Utils;
using UI.InGame;
using PROJECT.Scripts;
using UnityEngine.Serialization;
using SmartLocalization;
using UnityEngine.SceneManagement;

public class TutorialManager : SimpleSingleton<TutorialManager>
{
    /// <summary>
    /// Highest crafting cell index, inclusive, used by NewGame, Continue and TutorSkip.
    /// ChangeStatusCraftingCells loops with &lt;=, so 5 covers indices 0 through 5, which is six
    /// cells, and craftingCells needs at least six entries.
    /// </summary>
    private const int CraftingCellUnlockedCount = 5;
    /// <summary>
    /// Highest building cell index, inclusive, for the same three methods: 2 covers indices 0, 1
    /// and 2, so buildingCells needs at least three entries.
    /// </summary>
    private const int BuildingCellUnlockedCount = 2;
    
    /// <summary>
    /// True while a tutorial is running. Awake sets it when a stage is saved and TutorStart sets
    /// it; TutorSkip and Tutor_25 clear it. Update forwards the skip keys only while it is set.
    /// </summary>
    [HideInInspector] public bool isTutor;
    [Space, Header("Window Anims")] public GameObject floorTorchTutor;
    public BuildingItemCellUI[] buildingCells;
    public CraftingItemCellUI[] craftingCells;
    /// <summary>
    /// Hotbar slots, checked in place of slots where a step needs the item on the hotbar itself:
    /// item 12 in stages 6 and 7, items 1, 7 and 30 in stage 13, and item 34 in stage 19.
    /// </summary>
    public Pickable[] hotbar;
    /// <summary>
    /// Dialog windows are addressed by fixed index throughout the steps, e.g. 1 for the start, 3
    /// after gathering and 44 after the final craft. Reordering this array changes which dialog
    /// each step opens.
    /// </summary>
    [FormerlySerializedAs("pageAnims_1")] public TutorialWindow[] tutorialWindows;

    /// <summary>
    /// These wait flags start true, and the coroutines here move on only once a flag becomes false.
    /// This class only sets them back to true (in ResetTutorial, Tutor_15, Tutor_15_1_Cor and
    /// Tutor_16), so clearing them is left to whatever code they are exposed to.
    /// </summary>
    [HideInInspector] public bool floor = true;
    [HideInInspector] public bool watermakerWaitBuilding = true;
    [HideInInspector] public bool watermakerWaitCup = true;
    [HideInInspector] public bool watermakerWaitWood = true;
    [HideInInspector] public bool watermakerWaitWater = true;
    [HideInInspector] public bool watermakerWaitWaterDone = true;
    [HideInInspector] public bool waitWhileFirePlaceStartWork = true;
    [HideInInspector] public bool waitFirePlaceBuild = true;
    [HideInInspector] public bool watermakerWaitWhileDrinkWater = true;

    /// <summary>
    /// Stage number kept in PlayerPrefsX under TutorStage, so it survives restarts. The value -1,
    /// which is also the default when nothing is stored, means no tutorial. Steps write it when a
    /// goal is met, and Check reads it to resume.
    /// </summary>
    public int TutorialStage
    {
        get => PlayerPrefsX.GetInt("TutorStage", -1);
        set => PlayerPrefsX.SetInt("TutorStage", value);
    }
    
    /// <summary>
    /// Holds the coroutine that StopCoroutines can stop; only Tutor_2 through Tutor_6 store theirs
    /// here.
    /// </summary>
    public Coroutine routine;
    /// <summary>
    /// While true, Shark keeps turning the camera toward the shark; Tutor_22 clears it.
    /// </summary>
    private bool sharkMeetUp;
    /// <summary>
    /// Array taken in Start from the save manager's player slot list, and every item count in the
    /// steps sums over it. Entries added to that list after Start are not in this array.
    /// </summary>
    private Pickable[] slots;
    /// <summary>
    /// One cached half-second wait, reused by every polling loop so no new object is allocated per
    /// iteration.
    /// </summary>
    WaitForSeconds defaultDelayTutor = new WaitForSeconds(0.5f);
    /// <summary>
    /// Latches for Tutor_13_Cor: each stays true once its item has been seen on the hotbar, even if
    /// the item is moved away later.
    /// </summary>
    private bool tutor13planksWas = false;
    private bool tutor13bucketWas = false;
    private bool tutor13cupWas = false;

    /// <summary>
    /// Quest hint window of the in-game UI; each step opens it with localized text and closes it
    /// when the goal is met.
    /// </summary>
    private QuestInfoWindow questInfoAnim => BaseUIManager.Instance.InGameWindow.questInfoWindow;
    
    /// <summary>
    /// Debug shortcut read on every poll. With god mode on and F1 held, each step's waiting loop
    /// ends on its next check, and the step goes on as if its goal were met.
    /// </summary>
    private bool cheatSkipTutorial => Godmode.AmIGod() && Input.GetKey(KeyCode.F1);

    /// <summary>
    /// Restores the not-started state: stage -1 and every wait flag back to true, so the next run
    /// of the tutorial has to observe each event again. Cell interactability and isTutor are left
    /// as they are.
    /// </summary>
    public void ResetTutorial()
    {
        TutorialStage = -1;
        floor = true;
        watermakerWaitBuilding = true;
        watermakerWaitCup = true;
        watermakerWaitWood = true;
        watermakerWaitWater = true;
        watermakerWaitWaterDone = true;
        waitWhileFirePlaceStartWork = true;
        waitFirePlaceBuild = true;
        watermakerWaitWhileDrinkWater = true;
    }

    void Start()
    {
        // Every count in the steps reads this array, so steps must not poll before Start has run.
        slots = SaveLoadManager.Instance.playerSlots.ToArray();
        // Creative mode unlocks every crafting and building cell whatever the tutorial progress.
        if (GameManager.Instance.IsCreativeMode)
        {
            UnlockAllCell();
        }
    }

    void Update()
    {
        // Space or Return skips the text of every open tutorial dialog, but only while the
        // tutorial is running.
        if (isTutor && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))) 
        {
            foreach(var win in tutorialWindows) {
                if (win.IsOpenWindow())
                    win.SkipTutorialDialog();
            }
        }
    }

    private void UnlockAllCell()
    {
        // Length - 1 is the last index, and the range is inclusive, so all cells are covered.
        ChangeStatusCraftingCells(craftingCells.Length - 1, true);
        ChangeStatusBuildingCells(buildingCells.Length - 1, true);
    }
    
    /// <summary>
    /// Locks the first six crafting cells and the first three building cells for a fresh game; the
    /// tutorial steps then unlock cells one by one.
    /// </summary>
    public void NewGame()
    {
        ChangeStatusCraftingCells(CraftingCellUnlockedCount, false);
        ChangeStatusBuildingCells(BuildingCellUnlockedCount, false);
    }

    /// <summary>
    /// Unlocks the same cells that NewGame locks.
    /// </summary>
    public void Continue()
    {
        ChangeStatusCraftingCells(CraftingCellUnlockedCount, true);
        ChangeStatusBuildingCells(BuildingCellUnlockedCount, true);
    }

    /// <summary>
    /// Stops only the coroutine stored in routine; the null check makes the call harmless when no
    /// step has stored one.
    /// </summary>
    public void StopCoroutines()
    {
        if (routine != null)
        {
            StopCoroutine(routine);
        }
    }

    /// <summary>
    /// Ends the tutorial at once: clears the saved stage and the running state, and unlocks the
    /// cells a finished tutorial would have opened. Step coroutines that are already running are
    /// not stopped here.
    /// </summary>
    public void TutorSkip()
    {
        TutorialStage = -1;
        isTutor = false;
        ChangeStatusCraftingCells(CraftingCellUnlockedCount, true);
        ChangeStatusBuildingCells(BuildingCellUnlockedCount, true);
    }

    /// <summary>
    /// Sets interactability on crafting cells from index 0 up to and including countCells; e.g.
    /// countCells 2 touches cells 0, 1 and 2. An index past the end of the array throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void ChangeStatusCraftingCells(int countCells, bool status)
    {
        for (var i = 0; i <= countCells; i++)
        {
            craftingCells[i].SetInteractable(status);
        }
    }

    /// <summary>
    /// Same inclusive range over the building cells: countCell 1 touches cells 0 and 1.
    /// </summary>
    private void ChangeStatusBuildingCells(int countCell, bool status)
    {
        for (var i = 0; i <= countCell; i++)
        {
            buildingCells[i].SetInteractable(status);
        }
    }

    /// <summary>
    /// Marks the tutorial as running if a stage was saved, so the skip keys in Update work as soon
    /// as the scene starts.
    /// </summary>
    protected void Awake()
    {
        if (TutorialStage != -1)
        {
            isTutor = true;
        }
    }
    
    /// <summary>
    /// Проверяет текущие значения TutorStage и переводит игрока на следующий этап/диалоговое окно/начальное состояние для текущего этапа
    /// </summary>
    public void Check()
    {
        // Resuming restarts the saved stage from its beginning: the player's stats texts are
        // switched off and the stored coroutine is stopped before the step runs again.
        if (TutorialStage != -1)
        {
            Player.Instance.Stats.TextsDisabler();
            StopCoroutines();
            // Each case first re-enables the cells that earlier stages unlocked, then reruns the
            // step for that stage. For example, a save at stage 18 re-enables crafting cells 0 to
            // 3 and building cells 0 and 1. Values with no case, such as 0, only switch off the
            // stats texts.
            switch (TutorialStage)
            {
                case 1:
                    TutorStart(); 
                    break;

                case 2:
                    Tutor_2();
                    break;

                case 3:
                    Tutor_3(); 
                    break;

                case 4: 
                    craftingCells[0].SetInteractable(true);
                    Tutor_4();
                    break;

                case 5: 
                    craftingCells[0].SetInteractable(true);
                    Tutor_5(); 
                    break;

                case 6: 
                    craftingCells[0].SetInteractable(true);
                    Tutor_6();
                    break;

                case 7:
                    craftingCells[0].SetInteractable(true);
                    Tutor_7();
                    break;

                case 8:
                    craftingCells[0].SetInteractable(true);
                    Tutor_8();
                    break;

                case 9: 
                    craftingCells[0].SetInteractable(true);
                    Tutor_9();
                    break;

                case 10: 
                    craftingCells[0].SetInteractable(true);
                    buildingCells[0].SetInteractable(true);
                    Tutor_10();
                    break;

                case 11: 
                    ChangeStatusCraftingCells(2, true); 
                    buildingCells[0].SetInteractable(true);
                    Tutor_11(); 
                    break;

                case 12: 
                    ChangeStatusCraftingCells(2, true); 
                    buildingCells[0].SetInteractable(true);
                    Tutor_12(); 
                    break;

                case 13:
                    ChangeStatusCraftingCells(2, true);
                    buildingCells[0].SetInteractable(true);
                    Tutor_13();
                    break;

                case 14:
                    ChangeStatusCraftingCells(2, true);
                    buildingCells[0].SetInteractable(true);
                    Tutor_14();
                    break;

                case 15:
                    ChangeStatusCraftingCells(2, true);
                    buildingCells[0].SetInteractable(true);
                    Tutor_15();
                    break;

                case 16:
                    ChangeStatusCraftingCells(2, true);
                    buildingCells[0].SetInteractable(true);
                    Tutor_16();
                    break;

                case 17:
                    ChangeStatusCraftingCells(2, true);
                    ChangeStatusBuildingCells(1, true);
                    Tutor_17();
                    break;

                case 18:
                    ChangeStatusCraftingCells(3, true);
                    ChangeStatusBuildingCells(1, true);
                    Tutor_18();
                    break;

                case 19:
                    ChangeStatusCraftingCells(3, true);
                    ChangeStatusBuildingCells(1, true);
                    Tutor_19();
                    break;

                case 20:
                    ChangeStatusCraftingCells(3, true);
                    ChangeStatusBuildingCells(1, true);
                    Tutor_20();
                    break;

                case 21:
                    ChangeStatusCraftingCells(3, true);
                    ChangeStatusBuildingCells(1, true);
                    Tutor_21();
                    break;

                case 22:
                    // Stage 22 restarts no waiting step: Tutor_22 only clears sharkMeetUp.
                    ChangeStatusCraftingCells(3, true);
                    ChangeStatusBuildingCells(1, true);
                    Tutor_22();
                    break;

                case 23:
                    ChangeStatusCraftingCells(4, true);
                    ChangeStatusBuildingCells(1, true);
                    Tutor_23();
                    break;
            }
        }
    }

    /// <summary>
    /// Запускает первичный список квестов в тренинг-миссии
    /// </summary>
    public void TutorStart()
    {
        isTutor = true;
        // Locks every crafting cell; later steps unlock cells 0 to 4 one stage at a time.
        ChangeStatusCraftingCells(craftingCells.Length - 1, false);
        TutorialStage = 1;
        // Opens dialog 1. Stage 2 starts from Tutor_2, which saves the stage itself before
        // polling.
        tutorialWindows[1].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 2 - Сбор дерева и соломы
    /// </summary>
    public void Tutor_2()
    {
        // Stage 2 is saved before the hint opens, so a reload during gathering resumes here.
        TutorialStage = 2;
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor2"));
        // Stored in routine so Check can stop it before restarting a stage.
        routine = StartCoroutine(Tutor_2_Cor());
    }

    IEnumerator Tutor_2_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            // Counts sum over every slot whose first id matches, so two slots holding 3 and 4 of
            // item 1 give 7.
            var wood = slots.Where(slot => slot.propID[0] == 1).Sum(slot => slot.quantity[0]);
            var seaweed = slots.Where(slot => slot.propID[0] == 4).Sum(slot => slot.quantity[0]);
            // Needs 2 wood, 4 seaweed and the hook equipped at once; checked again every half second
            // until all hold.
            if ((wood >= 2) && (seaweed >= 4) && (Player.Instance.hook.inHand))
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }
    
        // Once the goal is met the hint closes and stage 3 is saved before the dialog opens, so a
        // reload resumes at the next step.
        questInfoAnim.CloseWindow();
        TutorialStage = 3;
        tutorialWindows[3].OpenWindow();
    }
    

    /// <summary>
    /// Переход на этап 3 - Переработка дерева
    /// </summary>
    public void Tutor_3()
    {
        // Opens the crafting menu; the goal is at least 2 of item 10 in the slots.
        GameManager.Instance.ChangeState(GameManager.GameState.CraftMenu);
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor3"));
        routine = StartCoroutine(Tutor_3_Cor());
    }

    IEnumerator Tutor_3_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            var ropes = slots.Where(slot => slot.propID[0] == 10).Sum(slot => slot.quantity[0]);
            if (ropes >= 2)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }
    
        questInfoAnim.CloseWindow();
        TutorialStage = 4;
        // Crafting cell 0 becomes usable here, the first unlock; Check repeats this for every
        // later stage.
        craftingCells[0].SetInteractable(true);
        tutorialWindows[4].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 4 - Изучение верстака
    /// </summary>
    public void Tutor_4()
    {
        // Unlike Tutor_2, this step does not save a stage; stage 4 was written by Tutor_3_Cor.
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor4"));
        routine = StartCoroutine(Tutor_4_Cor());
    }

    IEnumerator Tutor_4_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            var hammers = slots.Where(slot => slot.propID[0] == 12).Sum(slot => slot.quantity[0]);
            // Any positive count of item 12 ends the wait.
            if (hammers > 0)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }
    
        questInfoAnim.CloseWindow();
        TutorialStage = 5;
        // Picks the next dialog by what is still missing: under 10 wood goes to window 6,
        // otherwise under 5 ropes goes to window 7, otherwise straight to window 8. Earlier
        // gathering steps are skipped when the player already has enough.
        int wood = slots.Where(slot => slot.propID[0] == 1).Sum(slot => slot.quantity[0]);
        int ropes = slots.Where(slot => slot.propID[0] == 10).Sum(slot => slot.quantity[0]);
        if (wood < 10)
        {
            tutorialWindows[6].OpenWindow();
        }
        else if (ropes < 5)
        {
            tutorialWindows[7].OpenWindow();
        }
        else
        {
            tutorialWindows[8].OpenWindow();
        }
    }

    /// <summary>
    /// Переход на этап 5 - Крафт верстака на основании изученных ингридиентов
    /// </summary>
    public void Tutor_5()
    {
        // The crafting window is closed first. The goal needs 10 of item 1, 10 of item 4 and the
        // hook in hand at the same check, so 12 and 9 keeps waiting.
        BaseUIManager.Instance.CraftingWindow.CloseWindow();
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor5"));
        routine = StartCoroutine(Tutor_5_Cor());
    }

    IEnumerator Tutor_5_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            var wood = slots.Where(slot => slot.propID[0] == 1).Sum(slot => slot.quantity[0]);
            var seaweed = slots.Where(slot => slot.propID[0] == 4).Sum(slot => slot.quantity[0]);
            if ((wood >= 10) && (seaweed >= 10) && (Player.Instance.hook.inHand))
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }    
        
        questInfoAnim.CloseWindow();
        TutorialStage = 6;

        // Only the item 10 count is checked here, since the item 1 goal was just met: under 5
        // opens dialog 7, otherwise dialog 8 opens.
        if (slots.Where(slot => slot.propID[0] == 10).Sum(slot => slot.quantity[0]) < 5)
        {
            tutorialWindows[7].OpenWindow();
        }
        else
        {
            tutorialWindows[8].OpenWindow();
        }
    }

    /// <summary>
    /// Переход на этап 6 - Крафт деревянных планок для создания верстака
    /// </summary>
    public void Tutor_6()
    {
        GameManager.Instance.ChangeState(GameManager.GameState.CraftMenu);
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor6"));
        routine = StartCoroutine(Tutor_6_Cor());
    }

    IEnumerator Tutor_6_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            var ropes = slots.Where(slot => slot.propID[0] == 10).Sum(slot => slot.quantity[0]);
            if (ropes >= 5)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }
    

        questInfoAnim.CloseWindow();
        TutorialStage = 7;
        // This check reads the hotbar, not all slots: with no item 12 on the hotbar dialog 8
        // opens, while one or more skips ahead to dialog 10.
        if (hotbar.Where(slot => slot.propID[0] == 12).Sum(slot => slot.quantity[0]) < 1)
        {
            tutorialWindows[8].OpenWindow();
        }
        else
        {
            tutorialWindows[10].OpenWindow();
        }
    }

    /// <summary>
    /// Переход на этап 7 - Изучение отображения предмета в руках персонажа при нахождении в инвентаре
    /// </summary>
    public void Tutor_7()
    {
        // The same hotbar test picks the path. Without item 12 on the hotbar, the player is sent
        // to the inventory first. With it, the step jumps straight to waiting for the building
        // plan, as Tutor_8 does.
        if (hotbar.Where(slot => slot.propID[0] == 12).Sum(slot => slot.quantity[0]) < 1)
        {
            questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor7"));
            StartCoroutine(Tutor_7_Cor());
        }
        else
        {
            questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor7_1"));
            StartCoroutine(Tutor_8_Cor());
        }
    }

    IEnumerator Tutor_7_Cor()
    {
        // Waits only for the inventory window to open. No stage is saved here, so dialog 9 opens
        // while the stage is still 7.
        while (!BaseUIManager.Instance.InventoryWindow.IsOpenWindow() && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }
        
        questInfoAnim.CloseWindow();
        tutorialWindows[9].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 8 - Открытие окна создания построек
    /// </summary>
    public void Tutor_8()
    {
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor8"));
        StartCoroutine(Tutor_8_Cor());
    }

    IEnumerator Tutor_8_Cor()
    {
        // The goal is the building plan object being active; Tutor_7 also comes here when the
        // hotbar already holds item 12.
        while (BaseUIManager.Instance.buildingPlan.activeSelf == false && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }
        
        questInfoAnim.CloseWindow();
        TutorialStage = 9;
        tutorialWindows[11].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 9 - Строительство платформы под другие постройки
    /// </summary>
    public void Tutor_9()
    {
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor9"));
        StartCoroutine(Tutor_9_Cor());
    }

    IEnumerator Tutor_9_Cor()
    {
        // The platform step ends only when floor is cleared from outside this class.
        while (floor && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }        
        
        questInfoAnim.CloseWindow();
        TutorialStage = 10;
        // Unlocks building cell 0; Check re-enables it for stages 10 onward.
        buildingCells[0].SetInteractable(true);
        tutorialWindows[13].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 10 - Изучение первого строения
    /// </summary>
    public void Tutor_10()
    {
        // The build UI is hidden before the hint. No coroutine starts and no stage is saved here;
        // Tutor_10_1 starts the gathering wait on its own.
        Player.Instance.Interactions.BuildUIOff();
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor10"));
        
        var wood = slots.Where(slot => slot.propID[0] == 1).Sum(slot => slot.quantity[0]);
        var scrap = slots.Where(slot => slot.propID[0] == 2).Sum(slot => slot.quantity[0]);
        
        // Wood uses id 1 and scrap id 2. A player who already has 5 wood and 10 scrap skips the
        // gathering window and its coroutine.
        if(wood < 5 || scrap < 10)
        {
            tutorialWindows[14].OpenWindow();
        }
        else
        {
            tutorialWindows[15].OpenWindow();
        }
    }
    
    /// <summary>
    /// Переход на этап 11 - Сбор ингридиентов для строительства фильтра
    /// </summary>
    public void Tutor_10_1()
    {
        // Starts the wait for 5 of item 1 and 10 of item 2. On success it saves stage 11 and opens
        // dialog 15, the same dialog Tutor_10 opens when the items are already there.
        StartCoroutine(Tutor_10_Cor());
    }

    IEnumerator Tutor_10_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            var wood = slots.Where(slot => slot.propID[0] == 1).Sum(slot => slot.quantity[0]);
            var scrap = slots.Where(slot => slot.propID[0] == 2).Sum(slot => slot.quantity[0]);
            if (wood >= 5 && scrap >= 10)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }    
        
        questInfoAnim.CloseWindow();
        TutorialStage = 11;
        tutorialWindows[15].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 12 - Установка фильтра
    /// </summary>
    public void Tutor_11()
    {
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor11"));
        StartCoroutine(Tutor_11_Cor()); 
    }

    IEnumerator Tutor_11_Cor()
    {
        while (watermakerWaitBuilding && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }
        
        questInfoAnim.CloseWindow();
        TutorialStage = 12;
        tutorialWindows[17].OpenWindow();
        // Crafting cells 1 and 2 are unlocked, matching the range 0 to 2 that Check restores for
        // stages 11 to 16.
        craftingCells[1].SetInteractable(true);
        craftingCells[2].SetInteractable(true);
    }

    /// <summary>
    /// Переход на этап 13 - Крафт ингридиентов для фильтра
    /// </summary>
    public void Tutor_12()
    {
        // Switches from building to the crafting menu; the goal is at least one each of items 1, 7
        // and 30 anywhere in the slots.
        Player.Instance.Interactions.BuildUIOff();
        GameManager.Instance.ChangeState(GameManager.GameState.CraftMenu);
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor12"));
        StartCoroutine(Tutor_12_Cor());
    }

    IEnumerator Tutor_12_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            var wood = slots.Where(slot => slot.propID[0] == 1).Sum(slot => slot.quantity[0]);
            var buckets = slots.Where(slot => slot.propID[0] == 7).Sum(slot => slot.quantity[0]);
            var cups = slots.Where(slot => slot.propID[0] == 30).Sum(slot => slot.quantity[0]);
            if (wood > 0 && buckets > 0 && cups > 0)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }    
        
        questInfoAnim.CloseWindow();
        TutorialStage = 13;

        tutorialWindows[22].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 14 - Открытие инвентаря
    /// </summary>
    public void Tutor_13()
    {
        // Moves from crafting to the inventory menu so the player can put the three items on the
        // hotbar.
        BaseUIManager.Instance.CraftingWindow.CloseWindow();
        GameManager.Instance.ChangeState(GameManager.GameState.InventoryMenu);
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor13"));
        StartCoroutine(Tutor_13_Cor());
    }

    IEnumerator Tutor_13_Cor()
    {
        bool cond = true;
        // The latches are reset at the start of each run, so a restarted stage 13 begins with
        // nothing seen.
        tutor13planksWas = false;
        tutor13bucketWas = false;
        tutor13cupWas = false;

        while (cond && !cheatSkipTutorial)
        {
            var planks = hotbar.Where(slot => slot.propID[0] == 1).Sum(slot => slot.quantity[0]);
            var bucket = hotbar.Where(slot => slot.propID[0] == 7).Sum(slot => slot.quantity[0]);
            var cups = hotbar.Where(slot => slot.propID[0] == 30).Sum(slot => slot.quantity[0]);
            // Item 1 and item 30 also count as done once watermakerWaitWood or watermakerWaitCup
            // has been cleared. The bucket has no such alternative and must reach the hotbar.
            if (planks > 0 || !watermakerWaitWood)
            {
                tutor13planksWas = true;
            }
            if (bucket > 0 )
            {
                tutor13bucketWas = true;
            }
            if (cups > 0|| !watermakerWaitCup)
            {
                tutor13cupWas = true;
            }
            if (tutor13planksWas && tutor13cupWas && tutor13bucketWas)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }    
        
        questInfoAnim.CloseWindow();
        TutorialStage = 14;

        tutorialWindows[25].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 15 - Сборка фильтра для воды
    /// </summary>
    public void Tutor_14()
    {
        // The inventory is closed before waiting for both the cup flag and the wood flag.
        BaseUIManager.Instance.InventoryWindow.CloseWindow();
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor14"));
        StartCoroutine(Tutor_14_Cor());
    }

    IEnumerator Tutor_14_Cor()    
    {
        // Exits only when both the cup and the wood flag are cleared.
        while ((watermakerWaitCup || watermakerWaitWood) && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }
        
        questInfoAnim.CloseWindow();
        TutorialStage = 15;
        tutorialWindows[26].OpenWindow();
    }
    
    /// <summary>
    /// Переход на этап 16 - Наполнение конструкции водой
    /// </summary>
    public void Tutor_15()
    {
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor15"));
        // The water flag is set back to true, so only a clearing after this point ends the wait.
        watermakerWaitWater = true;
        StartCoroutine(Tutor_15_1_Cor());
    }

    IEnumerator Tutor_15_1_Cor()
    {
        while (watermakerWaitWater && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }

        questInfoAnim.CloseWindow();
        // watermakerWaitWaterDone is set back to true before Tutor_15_Cor polls it, so a clearing
        // that happened earlier does not count.
        watermakerWaitWaterDone = true;
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor15_1"));
        StartCoroutine(Tutor_15_Cor());
    }
    
    IEnumerator Tutor_15_Cor()
    {
        // Stage 16 is saved as soon as the second wait starts, so a reload during it resumes at
        // Tutor_16 instead of repeating the water step.
        TutorialStage = 16;
        
        // Ends only when watermakerWaitWaterDone is cleared and the hook is in hand at the same
        // check.
        while ((watermakerWaitWaterDone || !Player.Instance.hook.inHand) && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }
        
        questInfoAnim.CloseWindow();
        tutorialWindows[27].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 17 - Изучение очерка воды
    /// </summary>
    public void Tutor_16()
    {
        // Set back to true so only a clearing after this point ends the wait; when it ends,
        // building cell 1 is unlocked.
        watermakerWaitWhileDrinkWater = true;
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor16"));
        
        StartCoroutine(Tutor_16_Cor());
    }

    IEnumerator Tutor_16_Cor()
    {
        while (watermakerWaitWhileDrinkWater && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }        
        
        questInfoAnim.CloseWindow();
        TutorialStage = 17;
        buildingCells[1].SetInteractable(true);
        tutorialWindows[28].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 18 - Отчитсить воду
    /// </summary>
    public void Tutor_17()
    {
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor17"));
        
        StartCoroutine(Tutor_17_Cor());
    }

    IEnumerator Tutor_17_Cor()
    {
        // waitFirePlaceBuild is not set back to true in this step, so if it was already cleared
        // the loop exits on its first check without waiting.
        while (waitFirePlaceBuild && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }
        
        questInfoAnim.CloseWindow();
        TutorialStage = 18;
        // Crafting cell 3 is unlocked; Check restores cells 0 to 3 for stages 18 to 22.
        craftingCells[3].SetInteractable(true);
        tutorialWindows[29].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 19 - Крафт сита
    /// </summary>
    public void Tutor_18()
    {
        Player.Instance.Interactions.BuildUIOff();
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor18"));
        
        StartCoroutine(Tutor_18_Cor());
    }

    IEnumerator Tutor_18_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            // Counts over all slots here; the next step requires the same item on the hotbar.
            var fishingRods = slots.Where(slot => slot.propID[0] == 34).Sum(slot => slot.quantity[0]);
            if (fishingRods > 0)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }    
        
        questInfoAnim.CloseWindow();
        TutorialStage = 19;
        tutorialWindows[34].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 20 - Открытие инвентаря в черновую после крафта сита
    /// </summary>
    public void Tutor_19()
    {
        BaseUIManager.Instance.CraftingWindow.CloseWindow();
        GameManager.Instance.ChangeState(GameManager.GameState.InventoryMenu);
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor19"));
        
        StartCoroutine(Tutor_19_Cor());
    }

    IEnumerator Tutor_19_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            // The fishing rod (id 34) must be on the hotbar, not just anywhere in the inventory.
            var fishingRods = hotbar.Where(slot => slot.propID[0] == 34).Sum(slot => slot.quantity[0]);
            if (fishingRods > 0)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }        

        questInfoAnim.CloseWindow();
        TutorialStage = 20;
        
        tutorialWindows[36].OpenWindow();
    }

    /// <summary>
    /// Переход на этап 21 - Изучение создания полки
    /// </summary>
    public void Tutor_20()
    {
        // The inventory closes; the goal is any positive count of item 15 in the slots.
        BaseUIManager.Instance.InventoryWindow.CloseWindow();
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor20"));
        
        StartCoroutine(Tutor_20_Cor());
    }

    IEnumerator Tutor_20_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            var fish = slots.Where(slot => slot.propID[0] == 15).Sum(slot => slot.quantity[0]);
            if (fish > 0)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }    
        
        questInfoAnim.CloseWindow();
        TutorialStage = 21;

        tutorialWindows[37].OpenWindow();
    }

    /// <summary>
    /// Ожидание запуска костра
    /// </summary>
    public void Tutor_21()
    {
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor21"));
        
        StartCoroutine(Tutor_21_Cor());
    }

    IEnumerator Tutor_21_Cor()
    {
        // When the wait ends, dialog 40 opens but the stage stays 21; no later stage is written
        // until Tutor_23.
        while (waitWhileFirePlaceStartWork && !cheatSkipTutorial)
        {
            yield return defaultDelayTutor;
        }
        
        questInfoAnim.CloseWindow();
        tutorialWindows[40].OpenWindow();
    }

    /// <summary>
    /// Разговор с акулой
    /// </summary>
    public void SharkGreetings()
    {
        // The shark is activated and the tutorial limit colliders are disabled before the approach
        // is watched.
        GameManager.Instance.shark.gameObject.SetActive(true);
        TutorialManager.Instance.ToggleTutorialLimitFloor(false);
        StartCoroutine(Shark());
    }

    IEnumerator Shark()
    {
        Vector3 v = GameManager.Instance.shark.transform.position - Player.Instance.fpsCamera.transform.position;
        // Distance is measured to the player's controller and checked every physics step; the
        // meeting begins under 25 units.
        while (Vector3.Distance(GameManager.Instance.shark.transform.position, Player.Instance.fpsController.transform.position) >= 25f)
        {
            yield return new WaitForFixedUpdate();
        }
        
        tutorialWindows[41].OpenWindow();
        sharkMeetUp = true;
        while (sharkMeetUp)
        {
            v = GameManager.Instance.shark.transform.position - Player.Instance.fpsCamera.transform.position;
            // Turns the camera toward the shark step by step. Each frame the forward vector moves
            // toward the offset by at most Time.deltaTime * 3, about 0.05 at 60 frames per second.
            // This runs until Tutor_22 clears sharkMeetUp.
            Player.Instance.fpsCamera.transform.forward = Vector3.MoveTowards(Player.Instance.fpsCamera.transform.forward, v, Time.deltaTime * 3f);
            yield return new WaitForEndOfFrame();
        }
        // Leaving the loop goes straight to stage 23.
        Tutor_23();
    }

    public void Tutor_22()
    {
        sharkMeetUp = false;
    }

    /// <summary>
    /// Переход на этап 23 - Первый завет
    /// </summary>
    public void Tutor_23()
    {
        // Saves stage 23 and unlocks crafting cell 4, the last cell the tutorial opens.
        TutorialStage = 23;
        questInfoAnim.OpenWindow(LanguageManager.Instance.GetTextValue("Tutorial/questInfo/Tutor23"));
        
        craftingCells[4].SetInteractable(true);

        StartCoroutine(Tutor_23_Cor());
    }

    IEnumerator Tutor_23_Cor()
    {
        bool cond = true;
        while (cond && !cheatSkipTutorial)
        {
            var spears = slots.Where(slot => slot.propID[0] == 19).Sum(slot => slot.quantity[0]);
            
            if (spears > 0)
            {
                cond = false;
            }
            yield return defaultDelayTutor;
        }

        questInfoAnim.CloseWindow();
        // Stage 23 stays saved after dialog 44 opens; the tutorial only ends in Tutor_25.
        tutorialWindows[44].OpenWindow();
    }

    /// <summary>
    /// Finishes the tutorial: closes crafting, clears the running state, restores the level texts
    /// that Check switched off, and writes -1 so Awake and Check treat the tutorial as done.
    /// </summary>
    public void Tutor_25()
    {
        BaseUIManager.Instance.CraftingWindow.CloseWindow();
        isTutor = false;
        Player.Instance.Stats.SetLvlTexts();
        TutorialStage = -1;
    }

    #region  

    /// <summary>
    /// Button handler: closes the crafting window and switches to the inventory menu.
    /// </summary>
    public void Button_Tutor7_8()
    {
        BaseUIManager.Instance.CraftingWindow.CloseWindow();
        GameManager.Instance.ChangeState(GameManager.GameState.InventoryMenu);
    }

    public void Button_Tutor7_8_1()
    {
        BaseUIManager.Instance.CraftingWindow.CloseWindow();
    }

    /// <summary>
    /// Button handler that switches to the building menu.
    /// </summary>
    public void Button_Tutor8()
    {
        GameManager.Instance.ChangeState(GameManager.GameState.BuildingMenu);
    }
    
    #endregion

    /// <summary>
    /// Starts the toggle as a coroutine, so the search and the collider changes happen at the end
    /// of the current frame, not at call time.
    /// </summary>
    public void ToggleTutorialLimitFloor(bool active)
    {
        StartCoroutine(ToggleTutorialLimitFloorCor(active));
    }

    IEnumerator ToggleTutorialLimitFloorCor(bool active)
    {
        yield return new WaitForEndOfFrame();
        var tutorialLimitColliders = GameObject.FindGameObjectsWithTag("TutorialLimit");
        if (tutorialLimitColliders.Length > 0)
        {
            // The capacity is only a starting size of one floor per four colliders, e.g. 8
            // colliders start at 2; the list grows as needed.
            List<Floor> floorsWithTutorialLimit = new List<Floor>(tutorialLimitColliders.Length / 4);
            for (var i = 0; i < tutorialLimitColliders.Length; i++)
            {
                tutorialLimitColliders[i].gameObject.GetComponent<BoxCollider>().enabled = active;
                // Floors are collected only when enabling, so disabling switches the colliders off
                // without rerunning the floor tests.
                if (active)
                {
                    var floor = tutorialLimitColliders[i].GetComponentInParent<Floor>();
                    // Several colliders can share a parent floor; the Contains check keeps each
                    // floor tested once.
                    if (!floorsWithTutorialLimit.Contains(floor))
                        floorsWithTutorialLimit.Add(floor);
                }
            }

            if (floorsWithTutorialLimit.Count > 0)
            {
                foreach(var floor in floorsWithTutorialLimit)
                {
                    floor.TestIntersectOtherFloor();
                }
            }
        }
    }

    /// <summary>
    /// Reruns the intersection test on every floor that holds a TutorialLimit object, right away
    /// and without changing any collider state.
    /// </summary>
    public void UpdateTutorialLimiters()
    {
        var tutorialLimitColliders = GameObject.FindGameObjectsWithTag("TutorialLimit");
        if (tutorialLimitColliders.Length > 0)
        {
            List<Floor> floorsWithTutorialLimit = new List<Floor>(tutorialLimitColliders.Length / 4);
            for (var i = 0; i < tutorialLimitColliders.Length; i++)
            {
                var floor = tutorialLimitColliders[i].GetComponentInParent<Floor>();
                if (!floorsWithTutorialLimit.Contains(floor))
                    floorsWithTutorialLimit.Add(floor);
            }

            if (floorsWithTutorialLimit.Count > 0)
            {
                foreach(var floor in floorsWithTutorialLimit)
                {
                    floor.TestIntersectOtherFloor();
                }
            }
        }
    }
    
    
}
