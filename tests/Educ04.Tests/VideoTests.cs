/*
 * Tests BhvPlayVideo driving a MediaPlayerCtrl on the same object, built through
 * LanguageTests.Build by Video. The first test runs the full cycle: it loads the video until it is
 * ready, plays it, follows the game's pause and unpause, plays it to the end, then stops and
 * unloads it. The second shows that a file that cannot be read ends in the ERROR state and counts
 * as finished.
 */
using UnityEngine;
using Xunit;

/// <summary>BhvPlayVideo around the device's player (MediaPlayerCtrl), as the splash and the lite trailer use it.</summary>
public class VideoTests : GameTest
{
	static BhvPlayVideo Video(string file)
	{
		// The callback adds BhvPlayVideo and then expects to find a MediaPlayerCtrl on the same
		// object, so it can set the file name.
		return LanguageTests.Build("Video", go =>
		{
			go.AddComponent<BhvPlayVideo>();
			go.GetComponent<MediaPlayerCtrl>().m_strFileName = file;
		}).GetComponent<BhvPlayVideo>();
	}

	[Fact]
	public void AVideoLoadsPlaysPausesWithTheGameEndsStopsAndUnloads()
	{
		BhvPlayVideo video = Video("Splash.mp4");
		MediaPlayerCtrl player = video.GetComponent<MediaPlayerCtrl>();
		video.LoadVideo();
		// Checks IsReady with 1/30 s frames, with a limit given by the last argument.
		Assert.True(EngineLoop.RunUntil(video.IsReady, 1f / 30f, 10));
		Frames(0.5f);
		Assert.True(video.IsReady());

		video.PlayVideo();
		Assert.True(video.IsPlaying());
		// Pausing the game pauses the video, and the player stays PAUSED through two seconds of
		// frames.
		app.managerTime.DoPause();
		Assert.True(video.IsPaused());
		Frames(2f);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.GetCurrentState());
		app.managerTime.UnPause();
		Assert.True(video.IsPlaying());
		// A video paused on its own stays paused after the game pauses and unpauses.
		video.PauseVideo();
		app.managerTime.DoPause();
		app.managerTime.UnPause();
		Assert.True(video.IsPaused());
		video.PlayVideo();
		Assert.True(EngineLoop.RunUntil(video.IsFinished, 1f / 30f, 40));
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.END, player.GetCurrentState());

		video.StopVideo();
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED, player.GetCurrentState());
		video.UnloadVideo();
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY, player.GetCurrentState());
		// IsFinished is true after unloading, as it is at the end of playback.
		Assert.True(video.IsFinished());
	}

	[Fact]
	public void AVideoThatCannotBeReadCountsAsFinished()
	{
		BhvPlayVideo video = Video("Missing.mp4");
		video.PlayVideo();
		// Just after play starts the failure has not been seen yet; it counts as finished only
		// after frames bring the player to ERROR.
		Assert.False(video.IsFinished());

		Assert.True(EngineLoop.RunUntil(video.IsFinished, 1f / 30f, 10));
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR, video.GetComponent<MediaPlayerCtrl>().GetCurrentState());
	}
}
