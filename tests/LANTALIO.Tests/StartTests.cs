/*
 * Checks that a fresh start opens on the main menu showing each of eight tile labels, and that
 * tapping Settings opens the settings page.
 */
using Xunit;

namespace LANTALIO.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheMainMenuAndSettingsOpen()
        {
            var phone = TestPhone.Start();
            string screen = phone.Do("screen");
            Assert.StartsWith("page: MainMenu", screen);
            foreach (var tile in new[] { "New Career", "Load Career", "Challenges", "Roster", "Pro", "Feedback", "Settings", "Social" })
                Assert.Contains("text: " + tile + "\n", screen);
            // Do runs both commands in order but returns only the last output, so this is the
            // screen after the tap.
            Assert.StartsWith("page: Settings", phone.Do("tap Settings", "screen"));
        }
    }
}
