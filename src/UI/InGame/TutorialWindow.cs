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
        /// The frame the page opened in: a key press does not turn the page it opened.
        /// </summary>
        private int openFrame = -1;

        public override void OpenWindow()
        {
            base.OpenWindow();
            openFrame = Time.frameCount;
        }

        /// <summary>
        /// Closes the page and does what its button does, so the tutorial moves on.
        /// </summary>
        public void SkipTutorialDialog()
        {
            if (openFrame == Time.frameCount) return;
            CloseWindow();
            nextButton.onClick.Invoke();
        }

        public override void OnPressEscape()
        {
            
        }
    }
}
