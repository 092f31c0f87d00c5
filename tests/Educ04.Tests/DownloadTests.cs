/*
 * Runs the downloadable-bundle components against a local HttpListener that the fixture starts on
 * a free loopback port and serves from a background thread. Each test fills m_Files with zipped
 * bundles keyed by request path. It may also set m_FailuresLeft so that its first requests answer
 * 500. The serving thread logs every path into m_Requests while holding the lock on m_Files.
 * Screens are built with LanguageTests.Build, and Until pumps frames until a component reaches the
 * expected state, so the assertions see what the components did after the server answered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Downloadable content (DownloadableAssetBundle and what uses it), from a server on 127.0.0.1 that this
/// test starts; a bundle is the AssetBundle stand-in's zip of named assets.
/// </summary>
public class DownloadTests : GameTest
{
	readonly HttpListener m_Server = new HttpListener();
	/// <summary>
	/// Bodies served by exact absolute path, such as /Educ04/1/Android/texts; a path that is not a
	/// key here gets a 404.
	/// </summary>
	readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>();
	/// <summary>
	/// Every requested path in arrival order, failed ones included, so a retry shows as a repeated
	/// entry.
	/// </summary>
	readonly List<string> m_Requests = new List<string>();
	readonly string m_Url;
	/// <summary>
	/// How many of the next requests answer 500 before files are served; each request uses up one.
	/// </summary>
	int m_FailuresLeft;

	public DownloadTests()
	{
		// Binding port 0 lets the OS pick a free loopback port; the probe is stopped at once so
		// that the HttpListener prefix can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		m_Url = "http://127.0.0.1:" + port;
		// HttpListener prefixes must end with a slash.
		m_Server.Prefixes.Add(m_Url + "/");
		m_Server.Start();
		// A background thread, so a thread blocked in GetContext does not keep the test process
		// alive.
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>Answers 404 for unknown paths and 500 while failures are left.</summary>
	void Serve()
	{
		// The loop ends when Dispose closes the listener, which makes GetContext throw; the empty
		// catch lets the thread end quietly.
		try
		{
			while (true)
			{
				HttpListenerContext context = m_Server.GetContext();
				byte[] body;
				lock (m_Files)
				{
					m_Requests.Add(context.Request.Url.AbsolutePath);
					// A failure answers 500 with no body even when the file exists, so the
					// component sees an error and has to ask again.
					if (m_FailuresLeft > 0) { m_FailuresLeft--; body = null; context.Response.StatusCode = 500; }
					else if (!m_Files.TryGetValue(context.Request.Url.AbsolutePath, out body)) context.Response.StatusCode = 404;
				}
				// TryGetValue leaves body null on a miss, so a 404 closes with an empty response,
				// as a 500 does.
				if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}
		catch (Exception) { }
	}

	public override void Dispose()
	{
		// Closing the listener ends the Serve thread before the base Dispose tears down the game
		// and its save folder.
		m_Server.Close();
		base.Dispose();
	}

	/// <summary>
	/// Builds a zip in memory; leaveOpen keeps the MemoryStream usable after disposing the archive,
	/// which writes the zip's directory, so ToArray returns a complete zip.
	/// </summary>
	static byte[] Zip(params (string name, byte[] content)[] entries)
	{
		var stream = new MemoryStream();
		using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
			foreach (var (name, content) in entries)
				using (Stream s = zip.CreateEntry(name).Open()) s.Write(content, 0, content.Length);
		return stream.ToArray();
	}

	static byte[] Resx(string key, string value)
	{
		// A resx document with one entry; key and value are inserted unescaped, so they must not
		// contain XML markup.
		return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><root><data name=\"" + key + "\" xml:space=\"preserve\"><value>" + value + "</value></data></root>");
	}

	/// <summary>The header of a PNG image of that size (the stand-in reads no pixels).</summary>
	static byte[] Png(int width, int height)
	{
		var png = new byte[24];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
		// The byte casts keep only the low eight bits, so a size stays exact only below 256, as
		// the 64 by 32 used below does.
		png[19] = (byte)width; png[23] = (byte)height;
		return png;
	}

	/// <summary>
	/// A GameObject holding a bundle component aimed at this server; the tests serve version 1 of
	/// "Texts" at /Educ04/1/Android/texts and version 2 of "Buttons" at /Educ04/2/Android/buttons.
	/// </summary>
	DownloadableAssetBundle Bundle(int version, string bundleName, Transform parent)
	{
		return LanguageTests.Build("Bundle", go =>
		{
			DownloadableAssetBundle bundle = go.AddComponent<DownloadableAssetBundle>();
			bundle.m_url = m_Url;
			bundle.m_Version = version;
			bundle.m_bundleName = bundleName;
		}, parent).GetComponent<DownloadableAssetBundle>();
	}

	/// <summary>Frames until the condition holds, giving the server's thread time to answer.</summary>
	static void Until(Func<bool> condition)
	{
		// Each step sleeps 1 ms so the server thread can answer, then checks the condition; steps
		// are 1/30 s long, and the test fails if 3000 of them pass without success.
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return condition(); }, 1f / 30f, 3000));
	}

	void ServeTexts()
	{
		// English and French resx entries that both give Extra_Title, under the path the tests
		// expect for version 1 of Texts.
		m_Files["/Educ04/1/Android/texts"] = Zip(("Texts.en.resx", Resx("Extra_Title", "Extra title")), ("Texts.fr.resx", Resx("Extra_Title", "Titre en plus")));
	}

	[Fact]
	public void TheTextsOfADownloadedBundleAnswerAfterTheDownloadAndAfterALanguageChange()
	{
		ServeTexts();
		// The first request answers 500, so the bundle goes through its error state before the
		// texts arrive.
		m_FailuresLeft = 1;
		Text text = LanguageTests.Build("Title", go => { go.AddComponent<Text>(); go.AddComponent<LocalizedText>().localizedKey = "Extra_Title"; }).GetComponent<Text>();
		DownloadableAssetBundle bundle = Bundle(1, "Texts", null);
		LanguageTests.Build("ExtraTexts", go =>
		{
			LocalizedAddTextDataStreamed texts = go.AddComponent<LocalizedAddTextDataStreamed>();
			texts.m_downloadableAssetBundle = bundle;
			texts.fileName = "Texts";
		});
		// A second text component names the same file but has no bundle; the request log below
		// still holds only the two bundle requests.
		LanguageTests.Build("TextsWithoutBundle", go => go.AddComponent<LocalizedAddTextDataStreamed>().fileName = "Texts");

		Until(bundle.InError);
		Assert.Equal("", text.text);
		Until(() => text.text != "");

		Assert.Equal("Extra title", text.text);
		// Two requests to the same path: the one that failed and the retry.
		Assert.Equal(new[] { "/Educ04/1/Android/texts", "/Educ04/1/Android/texts" }, m_Requests);
		app.managerLocalization.ChangeLanguage("fr", false);
		Assert.Equal("Titre en plus", text.text);
		// A key that the downloaded files do not hold still answers in French, so the downloaded
		// texts add to the built-in ones.
		Assert.Equal("Nouveau profil", app.managerLocalization.languageManager.GetTextValue("Profil_New"));
	}

	/// <summary>A list of downloaded buttons and an image, as a shop screen holds them.</summary>
	(AssetBundleControllerGameObject controller, GameObject downloading, GameObject error, Transform list, Image image) ButtonsScreen()
	{
		AssetBundleControllerGameObject controller = null;
		// controller is also assigned inside the inner lambda, so the image's lambda further down
		// can already use it.
		GameObject downloading = null, error = null, list = null, image = null;
		LanguageTests.Build("Shop", go =>
		{
			downloading = LanguageTests.Build("Downloading", d => { }, go.transform);
			error = LanguageTests.Build("Error", d => { }, go.transform);
			// Both start hidden, so the asserts show that the controller itself turned them on.
			downloading.SetActive(false);
			error.SetActive(false);
			controller = LanguageTests.Build("Controller", c =>
			{
				controller = c.AddComponent<AssetBundleControllerGameObject>();
				// The bundle object is a child of the controller object.
				controller.downloadableAssetBundle = Bundle(2, "Buttons", c.transform);
				controller.downloading = downloading;
				controller.error = error;
			}, go.transform).GetComponent<AssetBundleControllerGameObject>();
			list = LanguageTests.Build("List", l =>
			{
				MultiAssetBundleController multi = l.AddComponent<MultiAssetBundleController>();
				multi.parentOfInstanciatedGameObject = l.transform;
				multi.arrayAssetBundleController = new[] { controller };
				multi.nbPixelBetweenButton = 10f;
			}, go.transform);
			image = LanguageTests.Build("Icon", i =>
			{
				i.AddComponent<Image>();
				UseAssetBundleObjectOnImage use = i.AddComponent<UseAssetBundleObjectOnImage>();
				use.m_AssetBundleController = controller;
				use.m_AssetBundleName = "Icon";
			}, go.transform);
		});
		return (controller, downloading, error, list.transform, image.GetComponent<Image>());
	}

	[Fact]
	public void DownloadedButtonsAndImagesShowOnceTheBundleIsUsableAfterTheErrorOfAFailedTry()
	{
		// An empty prefab and a 64 by 32 PNG header named Icon, the name the image component asks
		// for.
		m_Files["/Educ04/2/Android/buttons"] = Zip(("Button.prefab", new byte[0]), ("Icon.png", Png(64, 32)));
		m_FailuresLeft = 1;
		var screen = ButtonsScreen();

		// With one failure, the error object shows while the downloading object is still shown and
		// no button exists yet.
		Until(() => screen.error.activeSelf);
		Assert.True(screen.downloading.activeSelf);
		Assert.Equal(0, screen.list.childCount);
		Until(screen.controller.CanBeUsed);
		// Half a second lets the controller hide both indicators and the list place its button.
		Frames(0.5f);

		Assert.False(screen.error.activeSelf);
		Assert.False(screen.downloading.activeSelf);
		Assert.Equal(1, screen.list.childCount);
		RectTransform button = (RectTransform)screen.list.GetChild(0);
		Assert.True(button.gameObject.activeSelf);
		Assert.Equal(-60f, button.anchoredPosition3D.y);
		Assert.Equal(130f, ((RectTransform)screen.list).sizeDelta.y);
		Assert.Equal("Icon", screen.image.sprite.name);
		// The sprite's width comes from the served header: 64.
		Assert.Equal(64f, screen.image.sprite.rect.width);
	}

	[Fact]
	public void AnImageEnabledOnceTheBundleIsUsableGetsItsSpriteAtOnce()
	{
		m_Files["/Educ04/2/Android/buttons"] = Zip(("Button.prefab", new byte[0]), ("Icon.png", Png(64, 32)));
		var screen = ButtonsScreen();
		Until(screen.controller.CanBeUsed);

		Image late = LanguageTests.Build("LateIcon", go =>
		{
			go.AddComponent<Image>();
			UseAssetBundleObjectOnImage use = go.AddComponent<UseAssetBundleObjectOnImage>();
			use.m_AssetBundleController = screen.controller;
			use.m_AssetBundleName = "Icon";
		}).GetComponent<Image>();

		// No frames run after the build, so the sprite was set as soon as the late image was
		// enabled.
		Assert.Equal("Icon", late.sprite.name);
	}
}
