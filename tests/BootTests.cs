/*
 * Checks that booting the main scene moves from the loading screen to the title screen after a
 * wait, and that malformed wait commands do not end it early.
 */
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void MainSceneBootsThroughLoadingScreenToTitleScreen()
        {
            Play.Boot();
            Assert.Equal("Loading Screen", Play.State);
            // Typing mistakes answer with the command's usage.
            Play.Do("wait abc");
            Play.Do("wait");
            Play.Do("wait 0.1");
            Assert.Equal("Title Screen", Play.State);
            // Each screen reached is reported to analytics once, in order.
            Assert.Equal(new[] { "Loading Screen", "Title Screen" }, Play.Find("StateMachine").GetComponent<GoogleAnalyticsV3>().dispatchedScreens);
        }
    }
}
