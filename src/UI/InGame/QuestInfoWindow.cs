using UnityEngine;
using UnityEngine.UI;

namespace UI.InGame
{
    /// <summary>
    /// The tutorial's current task line on the HUD.
    /// </summary>
    public class QuestInfoWindow : WindowPopup
    {
        public Text questText;

        public void OpenWindow(string text)
        {
            questText.text = text;
            OpenWindow();
        }

        public override void OnPressEscape()
        {
            
        }
    }
}
