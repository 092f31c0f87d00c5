using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A test that runs the game: it boots it as the start does (Program.Boot) on its own save folder and
/// runs frames until the menu scene is active; Restart boots it again on the same saves.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "educ04-test-" + Guid.NewGuid().ToString("N"));
	protected AppControllerEduc04 app;

	protected GameTest()
	{
		Application.persistentDataPath = m_DataPath;
		Restart();
	}

	protected void Restart()
	{
		app = Program.Boot();
		if (!EngineLoop.RunUntil(Program.IsInMenu)) throw new InvalidOperationException("The menu scene was not reached.");
	}

	protected static void Frames(float seconds) { EngineLoop.Run(seconds); }

	/// <summary>The store answers the full version's purchase paid (only a test may ask it to).</summary>
	protected static void BuyFullVersion()
	{
		UnityEngine.Purchasing.UnityPurchasing.CompletePurchaseForTest(Program.FullVersionProductId);
		EngineLoop.Frame(1f / 30f);
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.systemLanguage = SystemLanguage.English;
		if (Directory.Exists(m_DataPath)) Directory.Delete(m_DataPath, true);
	}
}
