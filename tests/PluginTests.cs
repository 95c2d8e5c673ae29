using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The game's own users of the plug-in stand-ins: the input axes.</summary>
    public class PluginTests : EngineTest
    {
        [Fact]
        public void AnAxisKeyMovedOntoItsPartnerLeavesThatHalfEmptyAfterTheNextStart()
        {
            StartGame();
            Assert.Equal(new[] { "Right" }, InputConfigure.Instance.SetButtonForKey("Left", KeyCode.D));
            InputManager.ChangeAxis("Horizontal", KeyCode.D, KeyCode.A, true); // a new process starts from the defaults

            Restart();
            Input.SetKey(KeyCode.D, true);
            Engine.Frame();
            Assert.Equal(-1f, InputManager.GetAxis("Horizontal"));
        }
    }
}
