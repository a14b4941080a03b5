/*
 * Checks the launch: the title view with logo, start button and main music opens under the
 * LoadingView, which fades and is then removed.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheTitleUnderTheLoadingView()
        {
            GameRun game = new GameRun();
            Assert.Contains("UILayer/LoadingView ", game.Screen);
            Assert.Contains("MainView/Logo ", game.Screen);
            Assert.Contains("MainView/BtnStart ", game.Screen);
            Assert.Contains("[audio] music_main_view", game.Output);
        }

        [Fact]
        public void LoadingViewFadesOutAndIsDestroyed()
        {
            GameRun game = new GameRun();
            game.Frames(12);
            // After 12 frames its alpha starts with "0."; 30 frames later it is gone.
            Assert.Matches(@"UILayer/LoadingView .*alpha=0\.", game.Screen);
            game.Frames(30);
            Assert.DoesNotContain("LoadingView", game.Screen);
            Assert.Contains("MainView/BtnStart ", game.Screen);
        }
    }
}
