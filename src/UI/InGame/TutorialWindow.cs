using UnityEngine;
using UnityEngine.UI;

namespace UI.InGame
{
    /// <summary>
    /// One tutorial dialog page.
    /// </summary>
    public class TutorialWindow : WindowPopup
    {
        /// <summary>
        /// The page's own button, which Space or Return stands for.
        /// </summary>
        public Button nextButton;

        /// <summary>
        /// Closes the page and does what its button does, so the tutorial moves on.
        /// </summary>
        public void SkipTutorialDialog()
        {
            CloseWindow();
            nextButton.onClick.Invoke();
        }

        public override void OnPressEscape()
        {
            
        }
    }
}
