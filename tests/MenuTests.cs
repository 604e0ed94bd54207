using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartOpensTheMainMenuAfterThePreload()
    {
        Host.Start();
        Host.Wait(1.4f);
        Assert.Equal("Preload", SceneManager.GetActiveScene().name);
        Host.Wait(0.2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(-10, LevelSystem.Experience);
    }
}
