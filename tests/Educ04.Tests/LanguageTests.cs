/*
 * Checks localization: texts built as a scene holds them follow the chosen language, keep it
 * across a restart, take the device language at a first start, and voice clips come from the
 * current language's folder. Build makes an object inactive, lets a callback fill it, then
 * activates it, so the components are complete before they start; LearnTests and others reuse it.
 * LocalizedText builds either a plain LocalizedText or a UITextVariable and sets the key on the
 * LocalizedText the object holds in either case. Wav writes only a WAV header, whose announced
 * sample count sets the clip length.
 */
using System;
using System.IO;
using System.Text;
using CinemaDirector;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The languages (ManagerLocalization, UIChooseLanguage, LocalizedText, LocalizedLocalText) and the voice clips of each language.</summary>
public class LanguageTests : GameTest
{
	/// <summary>An object built inactive, filled as a scene holds it, then activated.</summary>
	internal static GameObject Build(string name, Action<GameObject> fill, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		// The object is parented before fill runs, so the callback already sees it in place.
		if (parent != null) go.transform.SetParent(parent);
		fill(go);
		go.SetActive(true);
		return go;
	}

	static Text LocalizedText(string key, params UITextVariable.TextVariable[] variables)
	{
		return Build(key, go =>
		{
			go.AddComponent<Text>();
			if (variables.Length > 0) go.AddComponent<UITextVariable>().arrayTextVariable = variables;
			else go.AddComponent<LocalizedText>();
			// GetComponent finds a LocalizedText in both branches, including the UITextVariable
			// one.
			go.GetComponent<LocalizedText>().localizedKey = key;
		}).GetComponent<Text>();
	}

	[Fact]
	public void TheChosenLanguageShowsOnEveryTextAndComesBackAfterARestart()
	{
		UIButtonLanguage en = null, fr = null;
		// The two language buttons are built as children before UIChooseLanguage is added and
		// given them.
		Build("ChooseLanguage", go =>
		{
			en = Build("en", b => { b.AddComponent<Image>(); b.AddComponent<UIButtonLanguage>().languageId = "en"; }, go.transform).GetComponent<UIButtonLanguage>();
			fr = Build("fr", b => { b.AddComponent<Image>(); b.AddComponent<UIButtonLanguage>().languageId = "fr"; }, go.transform).GetComponent<UIButtonLanguage>();
			go.AddComponent<UIChooseLanguage>().arrayButton = new[] { en, fr };
		});
		Text plain = LocalizedText("Profil_New");
		Text variable = LocalizedText("Test_Stars", new UITextVariable.TextVariable { variable = "%X", value = "3" });
		// 0.1 s of frames lets both texts fill from their keys.
		Frames(0.1f);
		Assert.Equal(new[] { "New profile", "3 stars" }, new[] { plain.text, variable.text });
		// English is current, so its button is fully opaque.
		Assert.Equal(1f, en.GetComponent<Image>().color.a);

		fr.ButtonChangeLanguage();

		Assert.Equal(new[] { "Nouveau profil", "3 étoiles" }, new[] { plain.text, variable.text });
		// An unselected button drops to alpha 80/255 ≈ 0.3137, compared to four decimals.
		Assert.Equal(80f / 255f, en.GetComponent<Image>().color.a, 4);
		Assert.Equal(1f, fr.GetComponent<Image>().color.a);

		// An unknown code leaves the current language on fr and the texts unchanged.
		app.managerLocalization.ChangeLanguage("xx", true);
		Assert.Equal("fr", app.managerLocalization.GetCurLanguageCode());
		Assert.Equal("Nouveau profil", plain.text);

		// After the restart the language must come back from what was saved.
		Restart();
		Assert.Equal("fr", app.managerLocalization.GetCurLanguageCode());
		// The text is built again after the restart, then given 0.1 s to fill.
		plain = LocalizedText("Profil_New");
		Frames(0.1f);
		Assert.Equal("Nouveau profil", plain.text);
	}

	[Theory]
	[InlineData(SystemLanguage.French, "fr", "Bonjour")]
	[InlineData(SystemLanguage.German, "en", "Hello")]
	public void TheDeviceLanguageIsUsedAtTheFirstStartWhenSupportedElseEnglish(SystemLanguage device, string code, string localText)
	{
		// Deleting the data folder makes the restart a first start, so the device language
		// decides: French is supported, and German falls back to English.
		EngineLoop.Reset();
		Directory.Delete(m_DataPath, true);
		Application.systemLanguage = device;
		Restart();

		Assert.Equal(code, app.managerLocalization.GetCurLanguageCode());
		Text text = Build("LocalText", go =>
		{
			go.AddComponent<Text>();
			LocalizedLocalText local = go.AddComponent<LocalizedLocalText>();
			local.m_TextLangageCodeDefault = new LocalizedLocalText.TextLangageCode { languageCode = SystemLanguage.English, text = "Hello" };
			local.m_ArrayTextLangageCode = new[] { new LocalizedLocalText.TextLangageCode { languageCode = SystemLanguage.French, text = "Bonjour" } };
		}).GetComponent<Text>();
		Assert.Equal(localText, text.text);
	}

	[Fact]
	public void TheVoiceClipOfTheCurrentLanguageReplacesTheDefaultOne()
	{
		// The unique folder name keeps these files apart from any other run.
		string folder = "LanguageTestsVoices" + Guid.NewGuid().ToString("N");
		foreach (var (code, seconds) in new[] { ("en", 1), ("fr", 2) })
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", code, folder);
			Directory.CreateDirectory(dir);
			// 8000 samples at 8000 Hz is 1 s for en and 2 s for fr.
			File.WriteAllBytes(Path.Combine(dir, "Hello.wav"), Wav(8000 * seconds));
		}
		try
		{
			app.managerLocalization.ChangeLanguage("fr", false);
			GameObject voice = Build("Voice", go =>
			{
				// A 1 s clip (8000 samples at 8000 Hz) that the fr clip must replace.
				go.AddComponent<AudioSource>().clip = AudioClip.Create("Hello", 8000, 1, 8000, false);
				go.AddComponent<CinemaAudio>().InTime = 0.5f;
				// The default path points at the en copy, yet the 2 s fr clip is expected.
				go.AddComponent<LocalizedAudioClip>().pathAudioClipDefault = "en/" + folder + "/Hello";
			});

			Assert.Equal(2f, voice.GetComponent<AudioSource>().clip.length);
			// OutTime is InTime plus the clip length: 0.5 + 2 = 2.5.
			Assert.Equal(2.5f, voice.GetComponent<CinemaAudio>().OutTime);
		}
		finally
		{
			// The folders are removed even when an assert fails.
			foreach (string code in new[] { "en", "fr" }) Directory.Delete(Path.Combine(AppContext.BaseDirectory, "Resources", code, folder), true);
		}
	}

	/// <summary>A mono 16-bit 8 kHz WAV header announcing that many samples.</summary>
	static byte[] Wav(int samples)
	{
		var stream = new MemoryStream();
		var w = new BinaryWriter(stream);
		// The RIFF size is 36 plus the data bytes: 8000 samples give 16000 data bytes and 16036.
		w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		// The byte rate 16000 is 8000 Hz × 1 channel × 2 bytes, and the block align is 2.
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
		// The data chunk announces samples × 2 bytes, but no sample bytes follow.
		w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
		return stream.ToArray();
	}
}
