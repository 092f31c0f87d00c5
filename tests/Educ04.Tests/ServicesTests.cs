/*
 * Tests the services around the game, using test doubles with static state: OneSignal push setup
 * and tags, the feedback mail form against a local SmtpServer, and the store and web links.
 * Dispose resets that static state so that one test cannot affect the next. MailForm points the
 * form at the server's port and records the outcome events in a list, and WaitForResult advances
 * frames until that list has an entry. SmtpServer answers one client on a background task and
 * records what the client sent. AndroidStartTests boots the app on Android with no expansion file
 * and steps through the splash popups until the menu appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The services around the game: push notifications, the feedback mail (sent to an SMTP
/// server this test starts on 127.0.0.1), and the store and web links.
/// </summary>
public class ServicesTests : GameTest
{
	/// <summary>
	/// Undoes the static changes these tests make to the OneSignal double and the purchasing
	/// module, then lets GameTest clean up.
	/// </summary>
	public override void Dispose()
	{
		OneSignal.registeredForPushNotifications = false;
		OneSignal.sentTags.Clear();
		StandardPurchasingModule.Instance().androidStore = AndroidStore.NotSpecified;
		base.Dispose();
	}

	/// <summary>
	/// An inactive object lets callers add components and set their fields before Awake and
	/// OnEnable run.
	/// </summary>
	static GameObject Hidden(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>The menu's notification button with its popup, pressed.</summary>
	static UIPopup PressRegisterButton()
	{
		GameObject go = Hidden("ButtonNotifications");
		RegisterForPushNotifications button = go.AddComponent<RegisterForPushNotifications>();
		button.popupNotification = Hidden("PopupNotification").AddComponent<UIPopup>();
		go.SetActive(true);
		button.ButtonRegisterForPushNotifications();
		return button.popupNotification;
	}

	[Fact]
	public void PushNotificationsStartWithTheAppRegisterFromTheButtonAfterThePopupOnAppleAndAreSaved()
	{
		// Clearing the builder first means the assertion below proves that Restart itself started
		// OneSignal again.
		OneSignal.initializedBuilder = null;
		Restart();
		Assert.Equal(app.managerNotification.appId, OneSignal.initializedBuilder.appID);
		Assert.NotNull(OneSignal.initializedBuilder.notificationOpenedDelegate);
		// The automatic prompt is off, so permission is asked only through the menu button.
		Assert.False(OneSignal.initializedBuilder.iOSSettings["kOSSettingsAutoPrompt"]);
		app.managerNotification.SendTag("Level", "3");
		Assert.Equal("3", OneSignal.sentTags["Level"]);

		// On this platform pressing the button opens the popup first, and registration happens
		// only once the popup is closed.
		Application.platform = RuntimePlatform.IPhonePlayer;
		UIPopup popup = PressRegisterButton();
		Frames(1f);
		Assert.True(popup.isOpen);
		Assert.False(OneSignal.registeredForPushNotifications);
		popup.Close();
		Frames(1f);
		Assert.True(OneSignal.registeredForPushNotifications);
		Assert.True(app.managerNotification.IsRegisterForPushNotificationsDone());

		// Kept in the generic save (written at the next scene activation); once done, no popup.
		app.managerSave.SaveDataGeneric();
		Restart();
		Assert.True(app.managerNotification.IsRegisterForPushNotificationsDone());
		// Resetting the double's flag lets the next press show that registration happens again,
		// this time with no popup.
		OneSignal.registeredForPushNotifications = false;
		popup = PressRegisterButton();
		Frames(1f);
		Assert.False(popup.isOpen);
		Assert.True(OneSignal.registeredForPushNotifications);
	}

	/// <summary>The feedback form: its two fields, the Send button and the lock panel, with the SMTP settings pointed at this machine.</summary>
	BhvMailSend MailForm(SmtpServer server, List<string> results)
	{
		GameObject go = Hidden("MailForm");
		BhvMailSend form = go.AddComponent<BhvMailSend>();
		form.adressSender = new GameObject("Sender").AddComponent<InputField>();
		form.message = new GameObject("Message").AddComponent<InputField>();
		form.buttonSend = new GameObject("Send").AddComponent<Button>();
		form.lockPanel = new GameObject("Lock").AddComponent<Image>();
		form.subject = "Feedback";
		form.smtpInfos.adress = "127.0.0.1";
		// The form connects to the loopback server on the free port it was given.
		form.smtpInfos.port = server.Port;
		form.smtpInfos.password = "secret";
		form.smtpInfos.ssl = false;
		form.OnEmailSend.AddListener(() => results.Add("sent"));
		form.OnEmailError.AddListener(() => results.Add("error"));
		go.SetActive(true);
		// One short frame lets the form check its fields and set the Send button before the test
		// reads it.
		Frames(0.1f);
		return form;
	}

	/// <summary>Frames, in real time too, until the send has reported back (the SMTP client answers on another thread).</summary>
	static void WaitForResult(List<string> results)
	{
		// At most 1000 rounds of a 1/30 s frame plus a 10 ms real sleep, about ten seconds of wall
		// time, ending at the first result; the real sleep gives the client and the server thread
		// time to talk.
		for (int i = 0; i < 1000 && results.Count == 0; i++)
		{
			EngineLoop.Frame(1f / 30f);
			Thread.Sleep(10);
		}
	}

	[Fact]
	public void TheFeedbackMailIsSentWithTheAppAndDeviceLinesToTheSetServerOnceTheFormIsValid()
	{
		using var server = new SmtpServer(refuse: false);
		var results = new List<string>();
		BhvMailSend form = MailForm(server, results);
		Assert.False(form.buttonSend.interactable);
		// Both addresses are rejected: the first has no dot after the "@", and the second has no
		// "@".
		foreach (string address in new[] { "parent@example", "parent.example.org" })
		{
			form.adressSender.text = address;
			form.message.text = "Great game";
			Frames(0.1f);
			Assert.False(form.buttonSend.interactable);
		}
		form.adressSender.text = "parent@example.org";
		// A valid address with an empty message still keeps Send disabled.
		form.message.text = "";
		Frames(0.1f);
		Assert.False(form.buttonSend.interactable);
		form.message.text = "Great game";
		Frames(0.1f);
		Assert.True(form.buttonSend.interactable);

		form.Send();
		// The lock panel is visible while the send is in progress and is hidden again once the
		// result arrives.
		Assert.True(form.lockPanel.gameObject.activeSelf);
		WaitForResult(results);
		Assert.Equal(new[] { "sent" }, results);
		Assert.False(form.lockPanel.gameObject.activeSelf);
		Assert.Contains("RCPT TO:<" + form.adressReceiver + ">", server.Commands);
		// The login is recorded as user, NUL, password, so the form signs in with the receiver
		// address as user name.
		Assert.Equal(form.adressReceiver + "\0secret", server.Login);
		string body = server.Body;
		Assert.Contains("Subject: Feedback", server.Data);
		// The body is sent base64-encoded, which SmtpServer.Body decodes before the content checks
		// that follow.
		Assert.Contains("Content-Transfer-Encoding: base64", server.Data);
		Assert.Contains("Message send by: parent@example.org", body);
		Assert.Contains("Great game", body);
		Assert.Contains("Application name: " + Application.productName + ",  v " + Application.version, body);
		Assert.Contains("Device : " + SystemInfo.deviceName + ", " + SystemInfo.deviceModel + ", " + Application.platform, body);
		Assert.Contains("Id : " + SystemInfo.deviceUniqueIdentifier, body);
	}

	[Fact]
	public void AMailTheServerRefusesGivesTheErrorEventAndTheFormCanSendAgain()
	{
		using var server = new SmtpServer(refuse: true);
		var results = new List<string>();
		BhvMailSend form = MailForm(server, results);
		form.adressSender.text = "parent@example.org";
		form.message.text = "Great game";
		form.Send();
		WaitForResult(results);
		Assert.Equal(new[] { "error" }, results);
		Assert.False(form.lockPanel.gameObject.activeSelf);
		Frames(0.1f);
		Assert.True(form.buttonSend.interactable);
	}

	[Fact]
	public void StoreAndWebLinksOpenTheUrlTheyBuild()
	{
		GameObject go = Hidden("RateButton");
		Button button = go.AddComponent<Button>();
		UIStoreLink link = go.AddComponent<UIStoreLink>();
		link.m_AutoLinkCompute = true;
		go.SetActive(true);
		LaunchURL site = new GameObject("Site").AddComponent<LaunchURL>();
		site.urlToLaunch = "https://www.example.org/educ04";
		EventGooglePlay googlePlay = new GameObject("GooglePlayOnly").AddComponent<EventGooglePlay>();
		googlePlay.eventGooglePlay.AddListener(site.OpenURL);

		// Five clicks, one per configuration: automatic generic link, Google Play, fixed Amazon
		// link, the Google Play-only event, and iOS with the affiliate id; the assertion expects
		// the opened URLs in that order.
		button.OnPointerClick(null);
		StandardPurchasingModule.Instance().androidStore = AndroidStore.GooglePlay;
		button.OnPointerClick(null);
		StandardPurchasingModule.Instance().androidStore = AndroidStore.AmazonAppStore;
		link.m_AutoLinkCompute = false;
		button.OnPointerClick(null);
		googlePlay.ButtonLaunchEvent();
		Application.platform = RuntimePlatform.IPhonePlayer;
		link.m_AutoLinkCompute = link.addAfiliateId = true;
		button.OnPointerClick(null);

		string appStore = link.urlIOS + app.GetAppIdIOS() + "?at=" + app.m_AffiliateIdIOS;
		Assert.Equal(new[] { link.urlGeneric, "market://details?id=" + Application.bundleIdentifier, link.urlAmazonApps, site.urlToLaunch, appStore }, Application.openedURLs);
	}

	/// <summary>
	/// A small SMTP server on 127.0.0.1 for one client: it answers the commands, takes AUTH LOGIN, and
	/// records the commands, the login and the message; with refuse set it refuses the recipient.
	/// </summary>
	internal sealed class SmtpServer : IDisposable
	{
		/// <summary>
		/// Port 0 lets the operating system choose a free port, which Port reads back after Start.
		/// </summary>
		readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
		readonly bool m_Refuse;
		public readonly List<string> Commands = new List<string>();
		/// <summary>
		/// Login stays null until an AUTH command arrives, and Data stays empty until a DATA block
		/// is received.
		/// </summary>
		public string Login, Data = "";

		public SmtpServer(bool refuse)
		{
			m_Refuse = refuse;
			m_Listener.Start();
			// Serve runs on the thread pool, so the constructor returns while it waits for the
			// client.
			Task.Run(Serve);
		}

		public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

		/// <summary>The message text after the headers (the client sends its UTF-8 body in base64).</summary>
		public string Body
		{
			// Skips the headers up to the first blank line (+4 steps past "\r\n\r\n"), joins the
			// base64 lines by removing their breaks, and decodes the result as UTF-8.
			get { return Encoding.UTF8.GetString(Convert.FromBase64String(Data.Substring(Data.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4).Replace("\r\n", ""))); }
		}

		async Task Serve()
		{
			try
			{
				using TcpClient client = await m_Listener.AcceptTcpClientAsync();
				using NetworkStream stream = client.GetStream();
				var reader = new StreamReader(stream, Encoding.ASCII);
				// SMTP lines end in CRLF, and AutoFlush sends each reply at once; otherwise the
				// client would wait for a reply still held in the buffer.
				var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
				writer.WriteLine("220 localhost ESMTP");
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					// The command list is filled on this thread under a lock on the list while the
					// test reads it from its own thread.
					lock (Commands) Commands.Add(line);
					string[] words = line.Split(' ');
					switch (words[0].ToUpperInvariant())
					{
						// "250-" marks a continued line, and the final "250 " line advertises AUTH
						// LOGIN.
						case "EHLO": writer.Write("250-localhost\r\n250 AUTH LOGIN\r\n"); break;
						case "AUTH":
							// The user name may come as the third word of the AUTH command; if it
							// does not, the server prompts for it and reads it from the next line.
							string user = words.Length > 2 ? words[2] : null;
							if (user == null) { writer.WriteLine("334 VXNlcm5hbWU6"); user = reader.ReadLine(); }
							writer.WriteLine("334 UGFzc3dvcmQ6");
							string password = reader.ReadLine();
							Login = Encoding.UTF8.GetString(Convert.FromBase64String(user)) + "\0" + Encoding.UTF8.GetString(Convert.FromBase64String(password));
							writer.WriteLine("235 Authenticated");
							break;
						// With refuse set, the recipient is rejected with 550, which the form
						// reports through its error event.
						case "RCPT": writer.WriteLine(m_Refuse ? "550 Recipient refused" : "250 OK"); break;
						case "DATA":
							writer.WriteLine("354 Go ahead");
							var data = new StringBuilder();
							while ((line = reader.ReadLine()) != null && line != ".") data.Append(line).Append("\r\n");
							Data = data.ToString();
							writer.WriteLine("250 Queued");
							break;
						// Returning after QUIT disposes the client and its stream, ending the
						// session.
						case "QUIT": writer.WriteLine("221 Bye"); return;
						// Every other command, such as MAIL FROM, gets a plain 250.
						default: writer.WriteLine("250 OK"); break;
					}
				}
			}
			catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
		}

		public void Dispose() { m_Listener.Stop(); }
	}
}

/// <summary>
/// The Android start: the app booted on Android without its expansion file, with the splash scene's
/// warning popups and OBB downloader (BhvSplashscreen, GooglePlayDownloadObb).
/// </summary>
public class AndroidStartTests : IDisposable
{
	/// <summary>
	/// Each test instance gets its own temporary data directory, which Dispose deletes.
	/// </summary>
	readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "educ04-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// Restores the engine and every Android double to its default state.
	/// </summary>
	public void Dispose()
	{
		EngineLoop.Reset();
		Application.platform = RuntimePlatform.LinuxPlayer;
		GooglePlayDownloader.expansionFilePresent = false;
		GooglePlayDownloader.fetchCount = 0;
		GooglePlayDownloader.publicKey = null;
		NoodlePermissionGranter.grantAnswer = true;
		NoodlePermissionGranter.grantedPermissions.Clear();
		NoodlePermissionGranter.refusedPermissions.Clear();
		NoodlePermissionGranter.writeSettingsPackage = null;
		if (Directory.Exists(m_DataPath)) Directory.Delete(m_DataPath, true);
	}

	[Fact]
	public void WithoutItsExpansionFileTheAppWarnsAsksAgainAfterARefusalDownloadsThenShowsTheSplash()
	{
		Application.persistentDataPath = m_DataPath;
		Application.platform = RuntimePlatform.Android;
		GooglePlayDownloader.expansionFilePresent = false;
		// No expansion file and a refused permission make the first start fail.
		NoodlePermissionGranter.grantAnswer = false;
		AppControllerEduc04 app = Program.Boot();
		// The key is set after Boot, and the assertions at the end show that the downloader
		// received it.
		app.googlePlayBase64EncodedRSAPublicKey = "public-key";
		// The Android splash scene also holds the two warning popups and the downloader.
		BhvSplashscreen splash = UnityEngine.Object.FindObjectOfType<BhvSplashscreen>();
		// The splash is turned off while its popups and downloader are attached, so it starts
		// again with them in place.
		splash.gameObject.SetActive(false);
		splash.popupWarning = Popup(splash, "PopupWarning");
		splash.popupWarningRetry = Popup(splash, "PopupWarningRetry");
		GameObject obb = new GameObject("GooglePlayDownloadObb");
		obb.transform.SetParent(splash.transform);
		splash.googlePlayDownloadObb = obb.AddComponent<GooglePlayDownloadObb>();
		splash.gameObject.SetActive(true);

		EngineLoop.Run(1f);
		// The first refusal opens the warning, and localization is still not loaded.
		Assert.True(splash.popupWarning.isOpen);
		Assert.False(SmartLocalization.LanguageManager.HasInstance);
		splash.popupWarning.Close();
		EngineLoop.Run(1f);
		Assert.True(splash.popupWarningRetry.isOpen);
		// After the first warning closes, the retry popup opens and nothing has been downloaded
		// yet.
		Assert.Equal(0, GooglePlayDownloader.fetchCount);

		// Once permission is granted, closing the retry popup leads on to exactly one download and
		// then the menu.
		NoodlePermissionGranter.grantAnswer = true;
		splash.popupWarningRetry.Close();
		Assert.True(EngineLoop.RunUntil(Program.IsInMenu));
		Assert.Equal(1, GooglePlayDownloader.fetchCount);
		Assert.Equal("public-key", GooglePlayDownloader.publicKey);
		Assert.True(SmartLocalization.LanguageManager.HasInstance);
	}

	static UIPopup Popup(BhvSplashscreen splash, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(splash.transform);
		go.SetActive(false);
		return go.AddComponent<UIPopup>();
	}
}
