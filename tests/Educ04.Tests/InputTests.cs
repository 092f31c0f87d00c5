/*
 * Sends simulated touches, device tilt and the Escape key through the engine loop, then checks
 * what the game's input components do with them. Finger turns a world point into screen x and y,
 * sets a single touch and runs one 1/30 s frame, so each phase gets a frame of its own. Tap chains
 * Began and Ended. The constructor runs 0.1 s before every test, and Dispose clears the gyroscope
 * flag that the tilt test sets on the static SystemInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Touches through ManagerInput to the object under the finger, the accelerometer, and the Android back key.</summary>
public class InputTests : GameTest
{
	// The scene manager leaves the fade into the menu, and its pause, in the first frame: ManagerInput takes touches once time runs.
	public InputTests() { Frames(0.1f); }

	/// <summary>
	/// Clears the static gyroscope flag before the base teardown, so the next test starts without
	/// gyroscope support.
	/// </summary>
	public override void Dispose()
	{
		SystemInfo.supportsGyroscope = false;
		base.Dispose();
	}

	static void Finger(Vector3 world, TouchPhase phase)
	{
		// The z of the result is depth, and it is dropped; only x and y reach the touch.
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		// Every call uses fingerId 2, so the Began and Ended of a Tap read as one finger.
		Input.SetTouches(new Touch { fingerId = 2, position = new Vector2(screen.x, screen.y), phase = phase });
		EngineLoop.Frame(1f / 30f);
	}

	static void Tap(Vector3 world) { Finger(world, TouchPhase.Began); Finger(world, TouchPhase.Ended); }

	[Fact]
	public void ATouchButtonClicksOnReleaseWhenInteractiveAndARaycastLockInFrontTakesTheTouch()
	{
		int clicks = 0;
		GameObject go = new GameObject("TouchButton");
		// The lock added below shares this x and y, at z 12 against this 10.
		go.transform.position = new Vector3(1f, 1f, 10f);
		ButtonWithRenderer button = go.AddComponent<ButtonWithRenderer>();
		button.OnClick.AddListener(() => clicks++);

		Tap(go.transform.position);
		Assert.Equal(1, clicks);
		// While the button is not interactive, a tap leaves the count at 1.
		button.SetInteractive(false);
		Tap(go.transform.position);
		Assert.Equal(1, clicks);

		button.SetInteractive(true);
		GameObject shield = new GameObject("Lock");
		shield.transform.position = new Vector3(1f, 1f, 12f);
		// The 4×4 box covers the button's x and y. The count stays at 1 afterwards, so the lock
		// takes the touch.
		shield.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
		shield.AddComponent<UILockRayscast>();
		Tap(go.transform.position);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void AFingerLiftedDuringThePauseIsReleasedSoItsNextTapReachesTheButtonUnderIt()
	{
		GameObject held = new GameObject("Held"), next = new GameObject("Next");
		held.transform.position = new Vector3(1f, 1f, 10f);
		next.transform.position = new Vector3(-2f, -2f, 10f);
		held.AddComponent<ButtonWithRenderer>();
		int clicks = 0;
		next.AddComponent<ButtonWithRenderer>().OnClick.AddListener(() => clicks++);

		Finger(held.transform.position, TouchPhase.Began);
		// The finger goes down on Held, is lifted while time is paused, and is then released. Next
		// must still get its click, so the lift seen during the pause has to free that finger.
		app.managerTime.DoPause();
		Finger(held.transform.position, TouchPhase.Ended);
		app.managerTime.UnPause();
		Tap(next.transform.position);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void TiltingTheDeviceMovesTheAccelerometerMoverAndBlendsItsAnimationByTheSetMaxSpeed()
	{
		SystemInfo.supportsGyroscope = true;
		Input.acceleration = new Vector3(1f, 0f, -1f); // tilted right and forward
		GameObject go = new GameObject("Mover");
		// Built inactive so that the mover's fields are set before it is activated.
		go.SetActive(false);
		go.transform.position = new Vector3(0f, 0f, 10f);
		BhvMoveAccelerometer mover = go.AddComponent<BhvMoveAccelerometer>();
		mover.m_FirstPosition = new GameObject("Min");
		// The bounds run from −10 to 10 in x and y and from 0 to 20 in z. The mover starts at (0,
		// 0, 10), inside them.
		mover.m_FirstPosition.transform.position = new Vector3(-10f, -10f, 0f);
		mover.m_SecondPosition = new GameObject("Max");
		mover.m_SecondPosition.transform.position = new Vector3(10f, 10f, 20f);
		mover.m_b2DMovement = true;
		mover.animator = go.AddComponent<Animator>();
		mover.animBlendMaxSpeed = new Vector3(4f, -1f, 4f);
		go.SetActive(true);

		Frames(2f);
		// After 2 s of tilt the mover must have gone past x 1 and z 11, both up from its start of
		// 0 and 10.
		Assert.True(go.transform.position.x > 1f && go.transform.position.z > 11f);
		// At full speed (linearSpeed 2, diagonal) each axis moves at 1.414, over the set maximum of 4.
		Assert.Equal(0.354f, mover.animator.GetFloat("velocityX"), 3);
		Assert.Equal(0.354f, mover.animator.GetFloat("velocityZ"), 3);
	}

	[Fact]
	public void TheBackKeyClicksTheLastShownBackCommandAndQuitsWhenNoneIsInteractive()
	{
		var clicks = new System.Collections.Generic.List<string>();
		// Both the Button's onClick and the command's OnBackButton record into clicks, so the
		// order in which they fire can be checked.
		UIAndroidBackCommand Command(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<Button>().onClick.AddListener(() => clicks.Add(name + ".button"));
			UIAndroidBackCommand command = go.AddComponent<UIAndroidBackCommand>();
			command.OnBackButton.AddListener(() => clicks.Add(name));
			return command;
		}
		void Back() { Input.PressKey(KeyCode.Escape); EngineLoop.Frame(1f / 30f); }

		// Popup is created after Page, and it is the one the first Back answers.
		UIAndroidBackCommand page = Command("Page"), popup = Command("Popup");
		Back();
		// The command's own event is recorded before its button's click.
		Assert.Equal(new[] { "Popup", "Popup.button" }, clicks);
		// With Popup inactive, Page becomes the last shown command.
		popup.gameObject.SetActive(false);
		Back();
		Assert.Equal(new[] { "Popup", "Popup.button", "Page", "Page.button" }, clicks);
		Assert.False(Application.quitRequested);

		page.button.interactable = false;
		// One frame runs between the interactable change and the key press.
		EngineLoop.Frame(1f / 30f);
		Back();
		// No new entries appear, and a quit is requested instead.
		Assert.Equal(4, clicks.Count);
		Assert.True(Application.quitRequested);
	}
}
