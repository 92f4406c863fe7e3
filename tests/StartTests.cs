/*
 * Checks scene flow from the start: the boot scene ends in CopyProtectScene within ten frames, and
 * the intro reaches MenuScene within two frames with exactly one MenuController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    public StartTests()
    {
        Host.Register();
    }

    [Fact]
    public void BootSceneOffTheAllowedHostsEndsInCopyProtectScene()
    {
        Host.Start(Scenes.kBootScene);
        Host.RunLine("x10");

        Assert.Equal("CopyProtectScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void IntroSceneLeadsToMenuScene()
    {
        Host.Start("IntroScene");
        Host.RunLine("x2");

        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Single(Object.FindObjectsOfType<MenuController>());
    }
}
