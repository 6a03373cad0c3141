using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests : TestWorld
    {
        // Boots as the Example does: the deeplink booter routes to the title, the load-level
        // handler loads it, its menu shows the best score; Start then routes to the game scene.
        [Fact]
        public void BootReachesTitleMenuAndStartLoadsGame()
        {
            Scenes.Boot();
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.text == "Best 0"), 300));
            Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            Scenes.StartButton.onClick.Invoke();
            Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 300));
        }
    }
}
