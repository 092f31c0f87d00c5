/*
 * Each test uses the app object from the GameTest base and moves time with Frames or
 * EngineLoop.RunUntil. Clip and Make build the clips and components, and Make leaves each object
 * inactive until the test has set its fields. The first test stacks two pause holders and releases
 * them one by one. The second pauses through the app and compares UI sounds with game sounds. The
 * third fades the master down and lets a scene load bring it back up.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// Pause and sound on the booted game: the Pause button and FunctionAppController through the app
/// object's ManagerTime counter and the audio listener, and ManagerAudio's UI sounds and master fade.
/// </summary>
public class AudioPauseTests : GameTest
{
	static AudioClip Clip(string name, float seconds)
	{
		// The sample count is seconds times the 44100 Hz rate, on one channel and not streamed, so
		// 0.1 s gives 4410 samples and the clip's length decides how long it plays.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	static T Make<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// The object is deactivated before AddComponent, so the component's enable runs only when
		// the caller activates it, after its fields are set.
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void PauseButtonAndSetPauseHoldGameTimeAndSoundUntilTheLastResume()
	{
		Pause pause = new GameObject("PauseButton").AddComponent<Pause>();
		FunctionAppController functions = new GameObject("Functions").AddComponent<FunctionAppController>();
		AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
		music.clip = Clip("Music", 10f);
		Assert.True(EngineLoop.RunUntil(() => !app.managerTime.IsPaused())); // the menu's transition in holds a pause
		music.Play();

		pause.DoPause();
		// There are now two holders, the Pause button's and SetPause's, and each must be released
		// before time runs again.
		functions.SetPause(true);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		float gameTime = Time.time;
		Frames(0.5f);
		Assert.Equal(gameTime, Time.time);
		Assert.Equal(0f, music.time);

		pause.UnPause(); // one pause is still held
		Assert.True(app.managerTime.IsPaused());
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		functions.SetPause(false);
		Assert.False(app.managerTime.IsPaused());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Frames(0.5f);
		Assert.True(Time.time > gameTime && music.time > 0f);

		// The sound alone: game time goes on.
		functions.SetSoundPause(true);
		Assert.True(AudioListener.pause);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(app.managerTime.IsPaused());
		functions.SetSoundPause(false);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void UiSoundsPlayThroughThePauseAndGameSoundsWaitForIt()
	{
		AudioMixerGroup[] groups = new AudioMixerGroup[5];
		// The groups are named after the enum values in order, so groups[(int)UI] and
		// groups[(int)SFX] are the ones ManagerAudio must pick.
		for (int i = 0; i < groups.Length; i++) groups[i] = new AudioMixerGroup { name = ((ManagerAudio.E_MIXER_TYPE)i).ToString() };
		app.managerAudio.m_ArrayMixer = groups;
		AudioClip clic = Clip("Clic", 0.1f);
		UIButtonBase button = Make<UIButtonBase>("Button");
		button.gameObject.AddComponent<ClicSound>().sound = clic;
		button.gameObject.SetActive(true);
		PlayFxSound uiFx = Make<PlayFxSound>("UiFx");
		uiFx.audioClipSfx = clic;
		uiFx.mixerType = ManagerAudio.E_MIXER_TYPE.UI;
		uiFx.gameObject.SetActive(true);
		PlayFxSoundRandom gameFx = Make<PlayFxSoundRandom>("GameFx");
		gameFx.arrayAudioClipAdd = new[] { Clip("Boing", 0.2f) };
		gameFx.gameObject.SetActive(true);
		Frames(0.1f); // Start hooks the button

		app.DoPause();
		button.OnPointerDown(null);
		// The click's source is found by its clip's name as a child of ManagerAudio's transform.
		AudioSource clicSource = app.managerAudio.transform.Find("Clic").GetComponent<AudioSource>();
		Assert.True(clicSource.isPlaying && clicSource.ignoreListenerPause);
		Assert.Same(groups[(int)ManagerAudio.E_MIXER_TYPE.UI], clicSource.outputAudioMixerGroup);
		uiFx.Play();
		gameFx.Play();
		Assert.Same(groups[(int)ManagerAudio.E_MIXER_TYPE.SFX], gameFx.GetComponent<AudioSource>().outputAudioMixerGroup);
		Assert.Equal("Boing", gameFx.GetComponent<AudioSource>().clip.name);
		// 0.3 s is longer than the 0.1 s UI clips, which play through the pause, but the listener
		// pause keeps the 0.2 s game clip playing.
		Frames(0.3f);
		Assert.True(clicSource == null); // played out while paused, then dropped by ManagerAudio
		Assert.False(uiFx.IsPlaying());
		Assert.True(gameFx.IsPlaying());

		app.UnPause();
		// Once the game is unpaused, 0.3 s is more than the 0.2 s clip, so the clip ends.
		Frames(0.3f);
		Assert.False(gameFx.IsPlaying());
		gameFx.Play();
		gameFx.Stop();
		Assert.False(gameFx.IsPlaying());
	}

	[Fact]
	public void MasterFadesUpAfterASceneLoad()
	{
		AudioMixer mixer = new AudioMixer();
		app.managerAudio.volumeUpMaster = new AudioMixerSnapshot(mixer);
		app.managerAudio.volumeDownMaster = new AudioMixerSnapshot(mixer);
		// Both snapshots share one mixer, and moving to the down snapshot first means the up
		// snapshot becoming current marks the fade after loading.
		app.managerAudio.volumeDownMaster.TransitionTo(0.5f);

		app.LaunchLoading(-1, (int)ManagerScene.E_SCENE_TYPE.MenuMain, false, true);
		Assert.True(app.managerScene.IsLoading());
		// The wait ends on the switch to the up snapshot, and by then the load is over.
		Assert.True(EngineLoop.RunUntil(() => mixer.currentSnapshot == app.managerAudio.volumeUpMaster, 1f / 30f, 600));
		Assert.False(app.managerScene.IsLoading());
	}
}
