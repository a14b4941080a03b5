using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoadingViewThenTitle()
        {
            GameRun game = new GameRun();
            Assert.Contains("LoadingView", game.Screen);
            Assert.Contains("BtnStart", game.Screen);
            game.Frames(60);
            Assert.DoesNotContain("LoadingView", game.Screen);
            Assert.Contains("MainView/BtnStart", game.Screen);
        }
    }
}
