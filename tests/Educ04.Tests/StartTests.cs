using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start: the boot scene's app object, the splash, then the menu through the scene manager's states.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void TheStartGoesFromTheSplashToTheMenu()
	{
		Assert.Equal("MenuMain", SceneManager.GetActiveScene().name);
		Assert.Equal((int)ManagerScene.E_SCENE_TYPE.MenuMain, app.managerScene.m_curSceneType);
		Assert.Equal((int)ManagerScene.E_SCENE_TYPE.SplashScreen, app.managerScene.m_prevSceneType);
		Assert.Null(Object.FindObjectOfType<BhvSplashscreen>());
		Assert.Same(app, AppControllerEduc04.appControllerEduc04);
	}
}
