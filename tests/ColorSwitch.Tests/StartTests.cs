/*
 * Checks that a fresh scene gives the single Main instance with its level manager loaded at four
 * worlds and showing level 1, and that work posted to the main executor waits for the next engine
 * frame.
 */
using Renrebex.ColorSwitch;
using Renrebex.Logic;
using UnityEngine;
using Xunit;

namespace ColorSwitch.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWakesWithItsManagersAndRunsPostedWorkOnTheNextFrame()
        {
            Main main = Scene.Start();
            Assert.Same(main, Main.Instance);
            Assert.Equal(4, main.LevelManager.NrWorlds());
            Assert.Equal(1, main.LevelManager.CurrentLevel.DisplayLevel);

            bool ran = false;
            main.MainExecutor.Post(() => ran = true);
            Assert.False(ran);
            EngineLoop.Frame();
            Assert.True(ran);
        }
    }
}
