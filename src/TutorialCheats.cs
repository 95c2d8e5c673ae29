/*
 * Inspector buttons that jump into the tutorial or hand the player what a tutorial stage needs.
 * StartTutorial sets stage 4, turns the tutorial on, grants items and then lets TutorialManager
 * check the stage. AddItemForTutorial picks its grant from the current stage through one else-if
 * chain, so exactly one branch runs per press.
 */
using PROJECT.Scripts;
using UnityEngine;

public class TutorialCheats : MonoBehaviour
{
    /// <summary>
    /// Looks up the singleton on each access.
    /// </summary>
    public TutorialManager TM => TutorialManager.Instance;
    
    
    [Sirenix.OdinInspector.Button]
    public void StartTutorial()
    {
        // The seven grants below are the same calls, in the same order, that AddItemForTutorial
        // makes for stages 2 through 6 together.
        TM.TutorialStage = 4;
        TM.isTutor = true;
        Player.Instance.Interactions.AddItem(1, 2);
        Player.Instance.Interactions.AddItem(4, 4);
        Player.Instance.Interactions.AddItem(10, 2);
        Player.Instance.Interactions.AddItem(12, 1);
        Player.Instance.Interactions.AddItem(1, 10);
        Player.Instance.Interactions.AddItem(4, 10);
        Player.Instance.Interactions.AddItem(10, 5);
        // Runs after the grants, so the check sees the new items.
        TM.Check();
    }

    [Sirenix.OdinInspector.Button]
    public void AddItemForTutorial()
    {
        //crafting stone axe 1
        if(TM.TutorialStage == 2)
        {
            Player.Instance.Interactions.AddItem(1, 2);
            Player.Instance.Interactions.AddItem(4, 4);
        }
        
        //crafting fishing spear 1
        else if (TM.TutorialStage == 3)
            Player.Instance.Interactions.AddItem(10, 2);

        //fire 1
        else if (TM.TutorialStage == 4)
            Player.Instance.Interactions.AddItem(12, 1);
        
        //foundation 1
        else if (TM.TutorialStage == 5)
        {
            Player.Instance.Interactions.AddItem(1, 10);
            Player.Instance.Interactions.AddItem(4, 10);
        }
        
        //axe 2
        else if (TM.TutorialStage == 6)
            Player.Instance.Interactions.AddItem(10, 5);
        //Сбор кучу дерева
        else if (TM.TutorialStage == 10)
        {
            Player.Instance.Interactions.AddItem(1, 5);
            Player.Instance.Interactions.AddItem(2, 10);
        }
        //Соберите 16 камней из гальки и используйте его для создания следующих предметов
        else if (TM.TutorialStage == 12)
        {
            Player.Instance.Interactions.AddItem(1, 1);
            Player.Instance.Interactions.AddItem(7, 1);
            Player.Instance.Interactions.AddItem(30, 1);
        }
        //На верстаке для крафта нужно создать 1 рыболовное копье и 1 каменный топор. 
        else if (TM.TutorialStage == 17)
        {
            // Same grant as stage 10.
            Player.Instance.Interactions.AddItem(1, 5);
            Player.Instance.Interactions.AddItem(2, 10);
        }
        //Постройте 1 маленькое укрытие. (возможность собирать травы)
        else if (TM.TutorialStage == 18)
        {
            Player.Instance.Interactions.AddItem(34, 1);
        }
        //Crafting a trap
        else if (TM.TutorialStage == 20)
        {
            Player.Instance.Interactions.AddItem(15, 1);
        }
        else if (TM.TutorialStage == 23)
        {
            Player.Instance.Interactions.AddItem(19, 1);
        }
        else
        {
            // Any stage not listed, such as 7, gets the same grant as stage 12.
            Player.Instance.Interactions.AddItem(1, 1);
            Player.Instance.Interactions.AddItem(7, 1);
            Player.Instance.Interactions.AddItem(30, 1);
        }
    }
}
