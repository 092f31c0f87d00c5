/*
 * Checks the lite edition as a player meets it: a LiteObject shows on a first start, the
 * explanation popup opens only once, and the trailer waits for its video, plays its cinematic and
 * then offers Replay. After a test purchase of the full version, a new LiteObject is hidden.
 * LiteOnly adds LiteObject while the object is inactive and then activates it, so each call shows
 * the edition state at that moment.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The lite edition: what only it shows, its explanation popup and its trailer.</summary>
public class LiteTests : GameTest
{
	static GameObject LiteOnly()
	{
		GameObject go = new GameObject("LiteOnly");
		go.SetActive(false);
		go.AddComponent<LiteObject>();
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void TheLiteEditionShowsItsObjectsExplainsItselfOncePlaysItsTrailerWithReplayAndTheFullVersionHidesThem()
	{
		// A first start is the lite edition until the full version is bought.
		Assert.True(LiteOnly().activeSelf);
		UIPopup explain = Stage.Make("PopupExplainLite").AddComponent<UIPopup>();
		// The popup starts inactive and closed.
		explain.gameObject.SetActive(false);
		LitePopupExplain button = Stage.Make("ButtonLite").AddComponent<LitePopupExplain>();
		button.popupExplainLite = explain;
		button.ButtonLitePopupExplain();
		Assert.True(explain.isOpen);
		explain.Close();
		// A second call, after the popup is closed, no longer opens it.
		button.ButtonLitePopupExplain();
		Assert.False(explain.isOpen);

		string video = Path.Combine(m_DataPath, "Trailer.mp4");
		// A file has to exist at the path the player is given.
		File.WriteAllBytes(video, new byte[16]);
		GameObject player = Stage.Make("Video");
		BhvPlayVideo playVideo = player.AddComponent<BhvPlayVideo>();
		// The MediaPlayerCtrl found here came along when BhvPlayVideo was added.
		player.GetComponent<MediaPlayerCtrl>().m_strFileName = video;
		GameObject go = new GameObject("Trailer");
		go.SetActive(false);
		LiteTrailerController trailer = go.AddComponent<LiteTrailerController>();
		trailer.cinematic = Stage.Cinematic<BhvPlayCinematic>("Cinematic", 3f).GetComponent<BhvPlayCinematic>();
		trailer.playVideo = playVideo;
		trailer.buttonReplay = Stage.Button("Replay", trailer.Replay);
		go.SetActive(true);

		// The cinematic stays hidden until the video becomes ready.
		Assert.False(trailer.cinematic.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => trailer.cinematic.gameObject.activeSelf));
		Assert.True(playVideo.IsReady());
		Assert.False(trailer.cinematic.IsFinished());
		Assert.True(EngineLoop.RunUntil(() => trailer.buttonReplay.gameObject.activeSelf));
		// Once the cinematic finishes it is hidden, the video is no longer ready, and Replay
		// shows.
		Assert.True(trailer.cinematic.IsFinished());
		Assert.False(trailer.cinematic.gameObject.activeSelf);
		Assert.False(playVideo.IsReady());
		// Replay hides itself and starts the cinematic again from the beginning.
		Stage.Click(trailer.buttonReplay);
		Assert.False(trailer.buttonReplay.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => trailer.cinematic.gameObject.activeSelf));
		Assert.False(trailer.cinematic.IsFinished());

		// The store answers paid for the full version.
		Assert.True(UnityEngine.Purchasing.UnityPurchasing.CompletePurchaseForTest(Program.FullVersionProductId));
		Assert.False(app.managerIAP.IsLite);
		Assert.False(LiteOnly().activeSelf);
	}
}
