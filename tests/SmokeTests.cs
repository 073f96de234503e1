using Xunit;

namespace Tests
{
    public class SmokeTests : SceneTest
    {
        [Fact]
        public void GameSceneStarts()
        {
            Start("Game");
            Do("frames 10");
            Assert.Contains("Canvas/StartMenu/Race: \"竞赛 1\"", Screen);
        }
    }
}
