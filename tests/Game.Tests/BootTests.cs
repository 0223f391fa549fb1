using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 1: the program starts as the Unity player would, shows the splash screens and lands on the
/// first scene after them.
/// </summary>
public class BootTests : GameTestBase
{
	[Fact]
	public void StartShowsTheSplashScreensThenTheFirstScene()
	{
		bool splashSeen = false;
		SceneManager.sceneLoaded += OnLoaded;
		void OnLoaded(Scene scene, LoadSceneMode mode) { splashSeen |= scene.name == "SplashScreen" && SplashScreenController.SplashScreenOpen; }
		try
		{
			Assert.Equal(0, Program.Main(new[] { "600" }));
		}
		finally
		{
			SceneManager.sceneLoaded -= OnLoaded;
		}

		Assert.True(splashSeen);
		Assert.False(SplashScreenController.SplashScreenOpen);
		Assert.Equal("PreMainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.Equal(60, Application.targetFrameRate);
	}
}
