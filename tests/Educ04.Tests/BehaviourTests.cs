/*
 * Each test resets EngineLoop when it is made and again when it is disposed, so no object or time
 * carries over to the next test. Off makes inactive objects, optionally parented, so a test can
 * add components and set fields before activating them. Fade does the same for a BhvInOutValue
 * with 0.5 s durations. The tests then call the behaviour's methods and step EngineLoop.Frame by
 * chosen deltas. Near and Close compare the results, within a tolerance, with values worked out
 * from ease curves, kinematics or grid layouts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The animation, movement and effect behaviours on their own objects, built as a scene holds them
/// (inactive, components and inspector values, then active), driven by the engine's frames and the
/// GoKit tweens.
/// </summary>
public class BehaviourTests : IDisposable
{
	public BehaviourTests() { EngineLoop.Reset(); }

	public void Dispose() { EngineLoop.Reset(); }

	/// <summary>
	/// The object is returned inactive, so components added to it run their enable and start only
	/// when the test activates it, as a loaded scene would; it is parented only when a parent is
	/// given.
	/// </summary>
	static GameObject Off(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent.transform);
		return go;
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		// Compares the length of the difference against the tolerance, 1e-3 by default, and prints
		// the actual components one by one in the failure message.
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got (" + actual.x + ", " + actual.y + ", " + actual.z + ")");
	}

	static void Close(float expected, float actual, string what)
	{
		// Uses a fixed 1e-3 tolerance; what names the value in the failure message.
		Assert.True(Math.Abs(expected - actual) < 1e-3f, what + ": expected " + expected + ", got " + actual);
	}

	static T Fade<T>(GameObject go, bool relative, Action<T> setup = null) where T : BhvInOutValue
	{
		// Setup runs before the durations and the relative flag are set, so it cannot change them,
		// and activation comes last so enable sees the final values.
		T fade = go.AddComponent<T>();
		if (setup != null) setup(fade);
		fade.durationGoingIn = fade.durationGoingOut = 0.5f;
		fade.relativeToDefaultValue = relative;
		go.SetActive(true);
		return fade;
	}

	[Fact]
	public void ValueFadesTweenInAndOutWithTheirEaseAndApplyTheirValue()
	{
		GameObject alphaGo = Off("Alpha");
		CanvasGroup group = alphaGo.AddComponent<CanvasGroup>();
		GameObject scaleGo = Off("Scale");
		scaleGo.transform.localScale = new Vector3(2f, 2f, 2f);
		GameObject lightGo = Off("Light");
		Light light = lightGo.AddComponent<Light>();
		light.intensity = 4f;
		GameObject shaderGo = Off("Shader");
		MeshRenderer renderer = shaderGo.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material((Shader)null) { name = "Glow" };
		renderer.sharedMaterial.SetFloat("_Cutoff", 0.3f);
		GameObject meshGo = Off("Mesh"); // a mesh without vertex colours, its material without _Color
		meshGo.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		MeshFilter filter = meshGo.AddComponent<MeshFilter>();
		// With three vertices, colors32[2] read below is the last vertex colour the alpha fade
		// writes.
		filter.sharedMesh = new Mesh { vertices = new Vector3[3] };
		GameObject shadowGo = Off("Shadow");
		Shadow shadow = shadowGo.AddComponent<Shadow>();
		// One block is reused to read the renderer's property block, which is where the test
		// expects the shader fade's value, not on the shared material.
		MaterialPropertyBlock block = new MaterialPropertyBlock();

		// Each fade with what it renders, relative to the object's own value (scale 2, intensity 4, shadow alpha 0.5) where set.
		var fades = new (BhvInOutValue Key, Func<float> Value)[]
		{
			(Fade<BhvInOutAlpha>(alphaGo, false), () => group.alpha),
			(Fade<BhvInOutScale>(scaleGo, true), () => scaleGo.transform.localScale.y / 2f),
			(Fade<BhvInOutLight>(lightGo, true), () => light.intensity / 4f),
			(Fade<BhvInOutShaderValueFloat>(shaderGo, false, f => f.nameShaderValue = "_Cutoff"), () => { renderer.GetPropertyBlock(block); return block.GetFloat("_Cutoff"); }),
			(Fade<BhvInOutAlpha>(meshGo, false), () => filter.mesh.colors32[2].a / 255f),
			(Fade<BhvInOutUIShadow>(shadowGo, true), () => shadow.effectColor.a / 0.5f),
		};

		// All six fades go in during the same frame, so each half-time and end check below applies
		// to every fade at once.
		foreach (var fade in fades)
		{
			Close(0f, fade.Value(), fade.Key.name); // the default OUT value, applied on enable
			fade.Key.GoingIn();
		}
		// This is half of the 0.5 s duration, and CubicOut gives 1 − (1 − 0.5)³ = 0.875.
		EngineLoop.Frame(0.25f);
		foreach (var fade in fades)
		{
			Assert.True(fade.Key.IsGoingIn(), fade.Key.name);
			Close(0.875f, fade.Value(), fade.Key.name); // CubicOut at half time
		}
		EngineLoop.Frame(0.25f);
		foreach (var fade in fades)
		{
			Assert.True(fade.Key.IsIn(), fade.Key.name);
			Close(1f, fade.Value(), fade.Key.name);
			fade.Key.GoingOut();
		}
		Assert.Equal(10f, light.range, 4); // the range follows with the light's own range
		// Going out from 1, CubicIn at half time leaves 1 − 0.5³ = 0.875.
		EngineLoop.Frame(0.25f);
		foreach (var fade in fades)
			Close(0.875f, fade.Value(), fade.Key.name); // CubicIn from 1 at half time
		EngineLoop.Frame(0.25f);
		foreach (var fade in fades)
		{
			Assert.True(fade.Key.IsOut(), fade.Key.name);
			Close(0f, fade.Value(), fade.Key.name);
		}
	}

	[Fact]
	public void InOutWaitsItsDelayPlaysItsParticlesSnapsAtZeroDurationAndDeactivatesOnOut()
	{
		GameObject go = Off("InOut");
		ParticleSystem fxIn = Off("FxIn", go).AddComponent<ParticleSystem>();
		ParticleSystem fxOut = Off("FxOut", go).AddComponent<ParticleSystem>();
		BhvInOut inOut = go.AddComponent<BhvInOut>();
		inOut.particleSystemIn = fxIn;
		inOut.particleSystemOut = fxOut;
		// The object waits 0.5 s before going in, and inactiveOnOut makes the OUT state deactivate
		// it.
		inOut.durationToDelayIn = 0.5f;
		inOut.inactiveOnOut = true;
		go.SetActive(true);

		inOut.GoingIn();
		EngineLoop.Frame(0.5f);
		EngineLoop.Frame(0.5f);
		Assert.False(fxIn.gameObject.activeSelf); // elapsed 0.5 is not past the 0.5 delay
		// 0.1 s more takes the counted time past the delay, so the IN particles activate and play
		// while the state is going in.
		EngineLoop.Frame(0.1f);
		Assert.True(inOut.IsGoingIn());
		Assert.True(fxIn.isPlaying);
		// The test ends going in and going out by hand, checking that going out stops the IN
		// particles and plays the OUT ones.
		inOut.GoingInFinished();
		Assert.True(inOut.IsIn());
		inOut.GoingOut();
		Assert.True(inOut.IsGoingOut());
		Assert.False(fxIn.isPlaying);
		Assert.True(fxOut.isPlaying);
		inOut.GoingOutFinished(); // OUT deactivates the object, whose OnDisable leaves the state machine
		Assert.False(go.activeSelf);

		// A zero duration jumps to IN and shows a hidden image again.
		GameObject imageGo = Off("Image");
		Image image = imageGo.AddComponent<Image>();
		// The image starts disabled, and the zero-duration fade must turn it on with full alpha.
		image.enabled = false;
		BhvInOutAlpha alpha = imageGo.AddComponent<BhvInOutAlpha>();
		alpha.durationGoingIn = 0f;
		imageGo.SetActive(true);
		alpha.GoingIn();
		Assert.True(alpha.IsIn());
		Assert.Equal(1f, image.color.a);
		Assert.True(image.enabled);

		// The relay on a root hands a message to each object below it once: a fade two levels down goes out.
		GameObject relay = new GameObject("Relay");
		relay.AddComponent<BroadcastMessage>();
		// Both the child and the fade object start inactive under the active relay; the child is
		// activated here and Fade activates the fade object.
		GameObject fadeGo = Off("Fade", Off("Child", relay));
		fadeGo.transform.parent.gameObject.SetActive(true);
		CanvasGroup group = fadeGo.AddComponent<CanvasGroup>();
		BhvInOutAlpha fade = Fade<BhvInOutAlpha>(fadeGo, false);
		// A zero duration puts the fade IN at once, so the relayed message has an IN state to
		// leave.
		fade.GoingInDuration(0f);
		relay.SendMessage("GoingOutDuration", 0.5f);
		// One 0.5 s frame covers the relayed 0.5 s duration, so the fade ends OUT at alpha 0.
		EngineLoop.Frame(0.5f);
		Assert.True(fade.IsOut());
		Assert.Equal(0f, group.alpha);
	}

	[Fact]
	public void LerpToTargetReachesTheTargetPoseAndGoesBackToDefault()
	{
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(4f, 2f, 0f);
		target.transform.localRotation = Quaternion.AngleAxis(90f, Vector3.up);
		target.transform.localScale = new Vector3(2f, 2f, 2f);
		GameObject go = Off("Lerp");
		BhvLerpToTarget lerp = go.AddComponent<BhvLerpToTarget>();
		lerp.target = target.transform;
		// A linear ease keeps the ratio and the pose in proportion, and a ratio of 0.5 after 0.5 s
		// shows a 1 s duration.
		lerp.easeType = GoEaseType.Linear;
		go.SetActive(true);

		lerp.LerpToTarget();
		EngineLoop.Frame(0.5f);
		Assert.False(lerp.IsFinished());
		Assert.Equal(0.5f, lerp.GetRatio(), 4);
		// The position is halfway between the origin and (4, 2, 0), and the rotation is half of
		// the 90° turn about y.
		Near(new Vector3(2f, 1f, 0f), go.transform.position);
		Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, go.transform.localRotation), 2);
		EngineLoop.Frame(0.5f);
		Assert.True(lerp.IsFinished());
		Near(target.transform.position, go.transform.position);
		Near(new Vector3(2f, 2f, 2f), go.transform.localScale);

		// The default is the pose the object started from: the origin and unit scale.
		lerp.LerpToDefault();
		EngineLoop.Frame(1f);
		Assert.True(lerp.IsFinished());
		Near(Vector3.zero, go.transform.position);
		Near(Vector3.one, go.transform.localScale);

		// A zero duration snaps at once.
		lerp.LerpToTargetDuration(0f);
		Assert.True(lerp.IsFinished());
		Near(target.transform.position, go.transform.position);
	}

	[Fact]
	public void MoveToTargetBrakesToAStopOnItsTarget()
	{
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(10f, 0f, 0f);
		GameObject go = Off("Mover");
		BhvMoveToTarget move = go.AddComponent<BhvMoveToTarget>();
		move.targetPosition = target.transform;
		move.linearSpeed = 4f;
		move.linearAcceleration = 2f;
		move.autoStart = true;
		go.SetActive(true);

		// 2 s to reach speed 4 (4 units), 0.5 s at speed 4, then braking from 4 units away (v²/2a) takes 2 s:
		// 4.5 s. Without the braking it would arrive after 3.5 s, at full speed.
		float time = 0f, lastStep = 0f;
		// The loop is capped at 20 s, so a mover that never finishes ends it and fails the time
		// check instead of hanging.
		while (!move.IsFinished() && time < 20f)
		{
			float x = go.transform.position.x;
			EngineLoop.Frame(1f / 30f);
			time += 1f / 30f;
			// Only steps taken while still moving count; under 0.05 per 1/30 s frame means under
			// 1.5 units/s, against 0.133 per frame at the full speed of 4.
			if (!move.IsFinished()) lastStep = go.transform.position.x - x;
		}
		Near(target.transform.position, go.transform.position);
		Assert.InRange(time, 4.3f, 4.7f);
		Assert.InRange(lastStep, 0f, 0.05f);
	}

	[Fact]
	public void MoveToRandomPositionStopsOnItsTargetWithoutTurningUnderATurnedParent()
	{
		GameObject parent = new GameObject("Parent");
		parent.transform.rotation = Quaternion.AngleAxis(90f, Vector3.up);
		GameObject go = Off("Mover", parent);
		BhvMoveToRandomPosition move = go.AddComponent<BhvMoveToRandomPosition>();
		// One object serving as both spawn positions and the direction leaves a single possible
		// target, which the check puts at (0, 0, 2) in world space although the parent is turned
		// 90° about y.
		move.spawnPosition1 = move.spawnPosition2 = move.spawnDirection = new GameObject("Spawn");
		move.spawnDistance = 2f;
		Quaternion rotation = go.transform.rotation;
		go.SetActive(true);

		EngineLoop.Run(4f);
		Near(new Vector3(0f, 0f, 2f), go.transform.position);
		Assert.Equal(0f, Quaternion.Angle(rotation, go.transform.rotation), 2);
	}

	[Fact]
	public void MoveOnCurveFollowsTheArcOfVectorDyn()
	{
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(4f, 0f, 0f);
		GameObject go = Off("Curve");
		BhvMoveOnCurve curve = go.AddComponent<BhvMoveOnCurve>();
		curve.target = target.transform;
		curve.amplitude = 5f;
		curve.duration = 1f;
		curve.updateRotation = false;
		go.SetActive(true);

		curve.Move();
		// Ten 0.05 s frames make half of the 1 s duration.
		for (int i = 0; i < 10; i++) EngineLoop.Frame(0.05f);
		Assert.Equal(0.5f, curve.GetCurveRatio(), 3);
		Near(new Vector3(2f, 5f, 0f), go.transform.position); // the summit, halfway and amplitude high
		// Twelve more frames bring the total to 1.1 s, past the end.
		for (int i = 0; i < 12; i++) EngineLoop.Frame(0.05f);
		Assert.True(curve.IsFinished());
		Near(target.transform.position, go.transform.position);
		// A second Move goes from there to the target's new place, turning to its rotation.
		target.transform.position = new Vector3(8f, 0f, 0f);
		target.transform.rotation = Quaternion.AngleAxis(90f, Vector3.up);
		curve.updateRotation = true;
		curve.Move();
		EngineLoop.Frame(0.05f);
		Assert.False(curve.IsFinished());
		// Together with the first frame, 22 frames again give 1.1 s.
		for (int i = 0; i < 21; i++) EngineLoop.Frame(0.05f);
		Assert.True(curve.IsFinished());
		Near(target.transform.position, go.transform.position);
		Assert.Equal(0f, Quaternion.Angle(target.transform.rotation, go.transform.rotation), 2);

		// a = (0,-10,0), d = (4,0,0), h = 5 take T = 2 with v = (2,10,0); fTime 1 doubles v.
		VectorDyn dyn = new VectorDyn();
		dyn.BuildFromAccelDistAmplitudeTime(new Vector3(0f, -10f, 0f), new Vector3(4f, 0f, 0f), 5f, 0f);
		Assert.Equal(2f, dyn.m_fFinalTotalTime, 4);
		// A tiny step makes the velocity read here the starting one: h = 5 under an acceleration
		// of 10 means √(2·5/10) = 1 s up and 1 s down, a vertical speed of 10, and 4 units covered
		// in 2 s horizontally.
		dyn.Integrate(1e-4f);
		Near(new Vector3(2f, 10f, 0f), dyn.m_vCurrentVelocity, 0.01f);
		dyn.BuildFromAccelDistAmplitudeTime(new Vector3(0f, -10f, 0f), new Vector3(4f, 0f, 0f), 5f, 1f);
		dyn.Integrate(1e-4f);
		Assert.Equal(1f, dyn.m_fFinalTotalTime, 4);
		Near(new Vector3(4f, 20f, 0f), dyn.m_vCurrentVelocity, 0.01f);
		// A higher target: the arc rises h above it, T ≈ 1.3416, v ≈ (2.981, 8.944, 0), and ends on it.
		dyn.BuildFromAccelDistAmplitudeTime(new Vector3(0f, -10f, 0f), new Vector3(4f, 3f, 0f), 1f, 0f);
		// The apex at y 4 needs a vertical speed of √(2·10·4) ≈ 8.944, taking 0.894 s up, then
		// √(2·1/10) ≈ 0.447 s down to y 3; 4 units over 1.3416 s gives 2.981.
		Assert.Equal(1.3416f, dyn.m_fFinalTotalTime, 3);
		Vector3 total = Vector3.zero;
		float top = 0f;
		for (int i = 0; i < 200; i++)
		{
			dyn.Integrate(0.01f);
			if (dyn.IsFinished()) break;
			// This is read after the first 0.01 s step; the vertical acceleration does not change
			// the horizontal speed.
			if (i == 0) Assert.Equal(2.981f, dyn.m_vCurrentVelocity.x, 2);
			// Summing each step's move rebuilds the path, and its highest y is the apex.
			total += dyn.GetCurrentMove();
			top = Mathf.Max(top, total.y);
		}
		Near(new Vector3(4f, 3f, 0f), total);
		Assert.Equal(4f, top, 2);
		Near(Vector3.zero, dyn.GetCurrentMove()); // the step after the last one moves no more
		// A tilted acceleration, a = (6,-8,0): the arc rises h = 1 against it and ends on the target.
		dyn.BuildFromAccelDistAmplitudeTime(new Vector3(6f, -8f, 0f), new Vector3(4f, 0f, 0f), 1f, 0f);
		total = Vector3.zero;
		top = 0f;
		// The loop integrates once before testing IsFinished and stops before adding the step that
		// finishes, as the earlier loop does.
		for (dyn.Integrate(0.01f); !dyn.IsFinished(); dyn.Integrate(0.01f))
		{
			total += dyn.GetCurrentMove();
			// (−0.6, 0.8) is the unit vector against a = (6, −8, 0), whose length is 10, so this
			// measures the height gained against the acceleration.
			top = Mathf.Max(top, Vector3.Dot(total, new Vector3(-0.6f, 0.8f, 0f)));
		}
		Near(new Vector3(4f, 0f, 0f), total);
		Assert.Equal(1f, top, 2);
	}

	[Fact]
	public void BezierSolversGivePointsOnTheirCurves()
	{
		var cubic = new GoSplineCubicBezierSolver(new List<Vector3> { Vector3.zero, new Vector3(0f, 1f, 0f), new Vector3(1f, 1f, 0f), new Vector3(1f, 0f, 0f) });
		// The cubic weights at 0.5 are 1/8, 3/8, 3/8 and 1/8, so 3/8·(0,1) + 3/8·(1,1) + 1/8·(1,0)
		// = (0.5, 0.75).
		Near(new Vector3(0.5f, 0.75f, 0f), cubic.getPoint(0.5f), 1e-5f);
		Near(new Vector3(1f, 0f, 0f), cubic.getPoint(1f), 1e-5f);
		var quadratic = new QuadraticLength(new List<Vector3> { Vector3.zero, new Vector3(1f, 1f, 0f), new Vector3(2f, 0f, 0f) });
		// The quadratic weights at 0.5 are 1/4, 1/2 and 1/4, so (1,1)/2 + (2,0)/4 = (1, 0.5);
		// collinear control points give a straight length of 2.
		Near(new Vector3(1f, 0.5f, 0f), quadratic.getPoint(0.5f), 1e-5f);
		Assert.Equal(2f, quadratic.Length(Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f)), 4);
		// The closed form of a bent curve against the sum of its chords.
		float chords = 0f;
		// A thousand chords come close to the bent curve's arc length, to three decimals.
		for (int i = 0; i < 1000; i++) chords += (quadratic.getPoint((i + 1) / 1000f) - quadratic.getPoint(i / 1000f)).magnitude;
		Assert.Equal(chords, quadratic.Length(Vector3.zero, new Vector3(1f, 1f, 0f), new Vector3(2f, 0f, 0f)), 3);
	}

	class QuadraticLength : GoSplineQuadraticBezierSolver
	{
		/// <summary>
		/// Exposes quadBezierLength, which is reached only through inheritance, to the test.
		/// </summary>
		public QuadraticLength(List<Vector3> nodes) : base(nodes) { }
		public float Length(Vector3 a, Vector3 b, Vector3 c) { return quadBezierLength(a, b, c); }
	}

	[Fact]
	public void EffectsPlayAndStopAndTheRatioPicksItsThreshold()
	{
		GameObject root = Off("Fx");
		PlayFxParticle[] particles = new PlayFxParticle[4];
		for (int i = 0; i < particles.Length; i++)
		{
			GameObject go = Off("Particle" + i, root);
			particles[i] = go.AddComponent<PlayFxParticle>();
			particles[i].m_ParticleSystem = go.AddComponent<ParticleSystem>();
			// Autoplay is off and each rate is 20, so only launches play the systems and the rate
			// scaling below starts from 20.
			var main = particles[i].m_ParticleSystem.main;
			main.playOnAwake = false;
			var emission = particles[i].m_ParticleSystem.emission;
			emission.rateOverTimeMultiplier = 20f;
		}
		ParticleSystem raw = Off("Raw", root).AddComponent<ParticleSystem>();
		PlayFxComposite composite = Off("Composite", root).AddComponent<PlayFxComposite>();
		composite.arrayPlayFx = new PlayFx[] { particles[0] };
		composite.arrayParticleSystem = new[] { raw };
		PlayFxRandom random = Off("Random", root).AddComponent<PlayFxRandom>();
		random.arrayPlayFx = new PlayFx[] { particles[1], particles[2] };
		BhvPlayFxWithRatio withRatio = root.AddComponent<BhvPlayFxWithRatio>();
		// The thresholds are listed out of order; the checks below show that the highest threshold
		// not above the ratio is chosen: 1 for 1, 0.5 for 0.7, 0 for 0.2, and none for −1.
		withRatio.arrayRatioPlayFx = new[]
		{
			new BhvPlayFxWithRatio.RatioAndPlayFx { ratio = 0f, playFx = composite },
			new BhvPlayFxWithRatio.RatioAndPlayFx { ratio = 1f, playFx = particles[3] },
			new BhvPlayFxWithRatio.RatioAndPlayFx { ratio = 0.5f, playFx = random },
		};
		root.SetActive(true);
		// The root is activated first, then the children, since each child was made inactive.
		composite.gameObject.SetActive(true);
		random.gameObject.SetActive(true);
		particles[3].gameObject.SetActive(true);

		// The rate scales from the one captured at the first init, which the next Play restores.
		particles[3].SetRateOverTimeMultiplier(0.5f);
		// 0.5 times the captured 20 gives 10.
		Assert.Equal(10f, particles[3].m_ParticleSystem.emission.rateOverTimeMultiplier);
		withRatio.Launch(1f);
		Assert.Equal(20f, particles[3].m_ParticleSystem.emission.rateOverTimeMultiplier);
		Assert.True(particles[3].IsPlaying());

		withRatio.Launch(0.7f); // the 0.5 threshold: the random one plays one child, the previous stops
		Assert.False(particles[3].IsPlaying());
		Assert.True(random.IsPlaying());
		Assert.Equal(1, Array.FindAll(random.arrayPlayFx, fx => fx.IsPlaying()).Length);

		withRatio.Launch(0.2f); // the 0 threshold: the composite activates and plays its children
		Assert.False(random.IsPlaying());
		Assert.True(particles[0].IsPlaying() && raw.isPlaying);
		Assert.True(composite.IsPlaying() && composite.IsEmitting());
		composite.Stop();
		Assert.False(composite.IsPlaying() || raw.isPlaying);

		withRatio.Launch(-1f); // below every threshold: nothing plays
		Assert.False(withRatio.IsPlaying());
	}

	[Fact]
	public void UvAndSpriteAnimationsShowTheirFrames()
	{
		GameObject face = Off("Face");
		MeshRenderer renderer = face.AddComponent<MeshRenderer>();
		renderer.sharedMaterials = new[] { new Material((Shader)null) { name = "Mouth" }, new Material((Shader)null) { name = "Eyes" } };
		BhvFacialUV facial = face.AddComponent<BhvFacialUV>();
		facial.matMouth = renderer.sharedMaterials[0];
		facial.iDMouthFirst = 1;
		facial.iDMouthLast = 2;
		facial.minTimeBetweenTalkingMouth = facial.maxTimeBetweenTalkingMouth = 0.125f;
		BhvEyesBlinkUV blink = face.AddComponent<BhvEyesBlinkUV>();
		blink.matBlink = renderer.sharedMaterials[1];
		blink.durationBetweenBlinkMin = blink.durationBetweenBlinkMax = 0.5f;
		blink.blinkDuration = 0.25f;
		face.SetActive(true);
		Material mouth = renderer.materials[0], eyes = renderer.materials[1];

		facial.SetPostureMouth(6); // column 2, row 1 of the 4x4 grid
		EngineLoop.Frame(0.125f);
		// 6 mod 4 = 2 gives x = 2/4 = 0.5, and 6 / 4 = 1 gives y = −1/4.
		Assert.Equal(new Vector2(0.5f, -0.25f), mouth.GetTextureOffset("_MainTex"));
		Assert.Equal(Vector2.zero, eyes.GetTextureOffset("_MainTex"));
		facial.SetLipSync(true);
		facial.SetLipSync(true);
		facial.SetLipSync(false); // still one speaker
		var ids = new List<float>();
		for (int i = 0; i < 3; i++)
		{
			EngineLoop.Frame(0.125f);
			// Multiplying by 4 turns the x offset back into the column, which here is the mouth
			// id.
			ids.Add(mouth.GetTextureOffset("_MainTex").x * 4f);
		}
		Assert.Equal(new List<float> { 2f, 1f, 2f }, ids); // cycles first..last
		Assert.Equal(new Vector2(0.5f, -1f), eyes.GetTextureOffset("_MainTex")); // closed after 0.5 s
		EngineLoop.Frame(0.25f);
		Assert.Equal(Vector2.zero, eyes.GetTextureOffset("_MainTex")); // open after blinkDuration
		// The last speaker stops, and the mouth returns to posture 6 on the next frame.
		facial.SetLipSync(false);
		EngineLoop.Frame(0.125f);
		Assert.Equal(new Vector2(0.5f, -0.25f), mouth.GetTextureOffset("_MainTex"));

		// A 512x256 sheet of 128x128 frames: 8 frames, numbered from the top row.
		GameObject sheetGo = Off("Sheet");
		Image image = sheetGo.AddComponent<Image>();
		Texture2D texture = new Texture2D(512, 256);
		// This is the first frame of the sheet, top-left, since frames are numbered from the top
		// row.
		Sprite first = Sprite.Create(texture, new Rect(0f, 128f, 128f, 128f), Vector2.zero);
		image.sprite = first;
		BhvPlayUVAnim uvAnim = sheetGo.AddComponent<BhvPlayUVAnim>();
		Sprite other = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
		BhvSwitchSprite switchSprite = sheetGo.AddComponent<BhvSwitchSprite>();
		switchSprite.spriteToWitch = other;
		sheetGo.SetActive(true);
		EngineLoop.Frame(0.1f);
		uvAnim.SetSpriteAnimation(0.3f);
		// 0.3 × 8 frames = 2.4 gives frame 2, the third column of the top row.
		Assert.Equal(new Rect(256f, 128f, 128f, 128f), image.sprite.rect); // frame 2
		uvAnim.SetSpriteAnimation(0.5f);
		// 0.5 × 8 = 4 starts the bottom row.
		Assert.Equal(new Rect(0f, 0f, 128f, 128f), image.sprite.rect); // frame 4
		uvAnim.SetSpriteAnimation(1f);
		// 1 × 8 = 8 is held at 7, the fourth column of the bottom row.
		Assert.Equal(new Rect(384f, 0f, 128f, 128f), image.sprite.rect); // the last frame, not 0
		switchSprite.SwitchSprite();
		Assert.Same(other, image.sprite);
		switchSprite.RestoreDefaultSprite();
		Assert.Same(first, image.sprite);
		switchSprite.SwitchSprite();
		// Deactivating the object puts the default sprite back.
		sheetGo.SetActive(false);
		Assert.Same(first, image.sprite);

		// One object of the array active, the index wrapping.
		GameObject loopGo = Off("Loop");
		LoopGameObjectArray loop = loopGo.AddComponent<LoopGameObjectArray>();
		loop.arrayGameObject = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
		loopGo.SetActive(true);
		Assert.Equal(new[] { true, false, false }, Array.ConvertAll(loop.arrayGameObject, g => g.activeSelf));
		// 5 wraps to 2 over three objects.
		loop.SetIndex(5);
		Assert.Equal(2, loop.IndexCurActive);
		// From 2, the next index wraps to 0.
		loop.ButtonActiveNext();
		Assert.Equal(0, loop.IndexCurActive);
		Assert.Equal(new[] { true, false, false }, Array.ConvertAll(loop.arrayGameObject, g => g.activeSelf));
		loop.ButtonActiveNext();
		Assert.Equal(new[] { false, true, false }, Array.ConvertAll(loop.arrayGameObject, g => g.activeSelf));
	}
}
